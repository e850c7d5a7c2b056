/*
 * Tints a widget with the inspector color while no draws are possible.
 */
using UnityEngine;

public class DRGachaTablePossibleCountColorSetter : DRObserverSyncComponentBase<UIWidget>
{
	[SerializeField]
	private Color disableColor;

	private Color defaultColor;

	private void Awake()
	{
		// Keeps the starting color so it can be restored once draws become possible again.
		defaultColor = refContent.color;
	}

	/// <summary>
	/// GachaTableの更新を通知
	/// </summary>
	private void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
		refContent.color = data.PossibleCount > 0 ? defaultColor : disableColor;
	}
}
