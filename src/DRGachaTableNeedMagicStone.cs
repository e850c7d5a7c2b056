/*
 * Shows the magic stone cost of one draw or of a full multi-draw, as picked in the inspector. The
 * economy manager computes the price; only its amount and daily-reset outputs are used here.
 */
using UnityEngine;

public class DRGachaTableNeedMagicStone : DRObserverSyncComponentBase<UILabel>
{
	public enum DrawType
	{
		Once,
		Continuation,
	}

	[SerializeField]
	private DrawType type;

	private void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
		var isVariable = false;
		var consumptionAmount = 0;
		var isDiscount = false;
		var isDailyReset = false;

		// A table without a per-draw cost blanks the label before any calculation.
		if (data.CostPerDraw == null)
		{
			refContent.text = string.Empty;
			return;
		}

		switch (type)
		{
			case DrawType.Once:

				DRData.DRDataManager.Instance.EconomyManager.CalculateGachaConsumptionAmount(
						data.ID,
						DRData.EGachaConsumptionAmountConsumeType.MagicStone,
						1,
						out isVariable, out consumptionAmount, out isDiscount, out isDailyReset);

				// Only single draws with a daily-reset price use the daily-reset key.
				var baseKey = isDailyReset ? "Gacha_Rare_DailyReset" : "Common_Item_Value";
				refContent.text = Localization.Format(baseKey, consumptionAmount);
				break;
			case DrawType.Continuation:

				// Continuation prices MaxDrawCount draws in one call, such as 10 for a ten-draw
				// table.
				DRData.DRDataManager.Instance.EconomyManager.CalculateGachaConsumptionAmount(
						data.ID,
						DRData.EGachaConsumptionAmountConsumeType.MagicStone,
						data.MaxDrawCount,
						out isVariable, out consumptionAmount, out isDiscount, out isDailyReset);

				refContent.text = Localization.Format("Common_Item_Value", consumptionAmount);
				break;
		}
	}
}
