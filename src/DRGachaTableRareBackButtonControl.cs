/*
 * Shows the back button on every table update; a click switches the tab manager to the rare list
 * footer button.
 */
using UnityEngine;

public class DRGachaTableRareBackButtonControl : DRObserverSyncComponentBase<UnityEngine.GameObject>
{
	[SerializeField]
	private DRGachaTopTabManager refTabManager;

	private void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
		refContent.SetActive(true);
	}

	public void OnRareGachaBackButtonClick()
	{
		// Without an assigned tab manager, the click does nothing.
		if (refTabManager != null)
		{
			refTabManager.ClickFutterButton(DRConstant.GachaFutterButtonType.RareList);
		}
	}
}
