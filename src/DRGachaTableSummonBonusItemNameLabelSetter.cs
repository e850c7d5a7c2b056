/// <summary>
/// Shows the economy manager's next gacha bonus name, or blank for a null table or one with no
/// bonus steps. Literal backslash-n becomes a newline.
/// </summary>
public class DRGachaTableSummonBonusItemNameLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	private void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
		if (data == null || data.GachaBonusStepList.Count <= 0)
		{
			refContent.text = string.Empty;
			return;
		}

		var gachaBonusName = DRData.DRDataManager.Instance.EconomyManager.GetNextGachaBonusName(data.ID);
		refContent.text = gachaBonusName.Replace("\\n", "\n");
	}
}
