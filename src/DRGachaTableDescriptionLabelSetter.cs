/// <summary>
/// Before the tutorial is finished, shows the gacha tutorial table's description; after it, the
/// table's own description. Literal backslash-n sequences become newlines.
/// </summary>
public class DRGachaTableDescriptionLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	private void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
		refContent.text = DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial
			? data.Description.Replace("\\n", "\n")
			: DRData.DRDataManager.Instance.EconomyManager.GachaTutorialTable.Description.Replace("\\n", "\n");
	}
}
