/// <summary>
/// Writes the per-draw cost's Name, not a table name, into the label.
/// </summary>
public class DRGachaTableNameLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	private void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
		refContent.text = data.CostPerDraw.Name;
	}
}
