/*
 * Shows how many draws remain on the table.
 */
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
		var curPossibleCount = data.PossibleCount;

		// Caps the count at maxCount, so 1500 shows as 999 with the default.
		curPossibleCount = curPossibleCount > maxCount ? maxCount : curPossibleCount;

		// A count of 1 or less, 0 included, uses the plain summon key.
		refContent.text = curPossibleCount > 1 ? Localization.Format(continuationSummonLocalizeKey, curPossibleCount) : Localization.Get(summonLocalizeKey);
	}
}
