/*
 * Prints the current charged friend points as the first argument of the inspector-set localize
 * key.
 */
using UnityEngine;

public class DRFriendPointChargeChargedPointLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	//[現在のチャージ済みふれんどポイント]エリアの表示設定
	[SerializeField]
	private string localizeKey;

	private void OnModifiedFriendPointChargeData(DRFriendPointChargeObserver.Data data)
	{
		refContent.text = Localization.Format(localizeKey, data.ChargedPoint);
	}
}
