/*
 * Labels a gacha table by its max draw count.
 */
using UnityEngine;

public class DRGachaTableMaxDrawCountLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	[SerializeField]
	private string localizeKey;

	private void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
		// A max of 0 or 1 uses the plain summon text; a max of 10 formats 10 into localizeKey.
		if (data.MaxDrawCount <= 1)//だけ結果
		{
			refContent.text = Localization.Get("Gacha_Summon");//召喚
		}
		else
		{
			refContent.text = Localization.Format(localizeKey, data.MaxDrawCount);//○回召喚
		}
	}
}
