/*
 * Shows the total bonus draws from the specifics that apply at the table's max draw count.
 */
using UnityEngine;

public class DRGachaTableAdditionalDrawCountLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	[SerializeField]
	private string localizeKey;
	[SerializeField]
	private TweenAlpha tweenAlpha;

	private void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
		var list = data.GetCanApplySpecificList(data.MaxDrawCount);
		var additionalDrawCount = 0;

		// Sums each AdditionalDrawCount: 1 and 2 give 3, and a total of 0 blanks the label.
		for (int i = 0; i < list.Count; i++)
		{
			additionalDrawCount += list[i].AdditionalDrawCount;
		}

		refContent.text = (additionalDrawCount > 0) ? Localization.Format(localizeKey, additionalDrawCount) : string.Empty;
	}

	private void Update()
	{
		// Copies the tween's alpha every frame, so tweenAlpha must be assigned.
		refContent.alpha = tweenAlpha.value;
	}
}
