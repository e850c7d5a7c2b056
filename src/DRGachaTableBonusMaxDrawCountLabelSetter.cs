/*
 * Shows the table's max draw count through a localize key.
 */
using UnityEngine;

public class DRGachaTableBonusMaxDrawCountLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	[SerializeField]
	private string localizeKey;

	private void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
		// Null data or no bonus steps blanks the label.
		if (data == null || data.GachaBonusStepList.Count <= 0)
		{
			refContent.text = string.Empty;
			return;
		}

		refContent.text = Localization.Format(localizeKey, data.MaxDrawCount);
	}
}
