/*
 * Shows the table's single-draw text in green markup.
 */
using System.Text;
using UnityEngine;

public class DRGachaTableSingleDrawTextLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	[SerializeField]
	private TweenAlpha tweenAlpha;

	private void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
		var builder = new StringBuilder();
		// [c] makes the label ignore its tint, so the green code shows as written.
		builder.Append("[c][00FF00]");
		builder.Append(data.SingleDrawText);
		builder.Append("[-][/c]");
		refContent.text = builder.ToString();
	}

	private void Update()
	{
		// Copies the tween's alpha every frame.
		refContent.alpha = tweenAlpha.value;
	}
}
