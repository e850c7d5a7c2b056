/*
 * Eases a scroll bar toward the uncharged share of the friend point maximum.
 */
using UnityEngine;

public class DRFriendPointChargeScrollBarSizeSetter : DRObserverSyncComponentBase<UIScrollBar>
{
	//[現在のチャージ済みふれんどポイント]エリアの表示設定

	[SerializeField,Range(0.01f, 1)]
	private float velocity;
	/// <summary>
	/// Stays 0 until the first update arrives, which aims at a full bar.
	/// </summary>
	private float target;

	private void Update()
	{
		var curPercent = target / DRData.DRDataManager.Instance.ParameterManager.EconomyParameters.MaxFriendPoints;
		// Each frame closes velocity times the gap to 1 - charged/max, scaled by deltaTime times
		// the target frame rate; 30 of 100 points targets 0.7.
		refContent.barSize = refContent.barSize + ((1 - curPercent - refContent.barSize) * velocity * (UnityEngine.Time.deltaTime * UnityEngine.Application.targetFrameRate));
	}

	private void OnModifiedFriendPointChargeData(DRFriendPointChargeObserver.Data data)
	{
		target = data.ChargedPoint;
	}
}
