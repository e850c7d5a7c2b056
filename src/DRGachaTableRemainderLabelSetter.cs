using UnityEngine;

public class DRGachaTableRemainderLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	[SerializeField]
	private string summonLocalizeKey;
	[SerializeField]
	private string continuationSummonLocalizeKey;
	[SerializeField]
	private int maxCount = 999;

	private void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
		var curPoccibleCount = data.PossibleCount;

		// Counts above maxCount show as maxCount, 999 by default.
		curPoccibleCount = curPoccibleCount > maxCount ? maxCount : curPoccibleCount;

		// Counts of 1 or less use the single summon text.
		refContent.text = curPoccibleCount > 1 ? Localization.Format(continuationSummonLocalizeKey, curPoccibleCount) : Localization.Get(summonLocalizeKey);
	}
}
