/*
 * Formats the table's per-draw cost amount into the label using the inspector-set localize key.
 */
using UnityEngine;

public class DRGachaTableCostLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	[SerializeField]
	private string localizeKey;

	private void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
		refContent.text = Localization.Format(localizeKey, data.CostPerDraw.Amount);
	}
}
