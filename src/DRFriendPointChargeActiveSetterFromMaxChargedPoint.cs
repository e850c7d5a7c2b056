/*
 * Toggles an object by whether charged friend points have reached the economy maximum.
 */
using UnityEngine;

public class DRFriendPointChargeActiveSetterFromMaxChargedPoint : DRObserverSyncComponentBase<GameObject>
{
	/// <summary>
	/// 最大チャージ済みふれんどポイントの場合のみアクティブするかどうか
	/// </summary>
	[SerializeField]
	private bool isMaxActive;

	private void OnModifiedFriendPointChargeData(DRFriendPointChargeObserver.Data data)
	{
		var isMax = data.ChargedPoint >= DRData.DRDataManager.Instance.ParameterManager.EconomyParameters.MaxFriendPoints;
		// True shows it only at max; false only below max.
		refContent.SetActive(isMaxActive ? isMax : !isMax);
	}
}
