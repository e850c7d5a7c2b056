/*
 * Shows the ring cost of one draw or of a full multi-draw, as picked in the inspector. Both cases
 * use the plain value key, so daily-reset pricing changes only the amount shown.
 */
using UnityEngine;

public class DRGachaTableNeedRing : DRObserverSyncComponentBase<UILabel>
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

		// The check is on RingCostPerDraw; a table without it blanks the label.
		if (data.RingCostPerDraw == null)
		{
			refContent.text = string.Empty;
			return;
		}

		switch (type)
		{
			case DrawType.Once:
				// Prices a single draw; outputs other than the amount are ignored.
				DRData.DRDataManager.Instance.EconomyManager.CalculateGachaConsumptionAmount(
						data.ID,
						DRData.EGachaConsumptionAmountConsumeType.Ring,
						1,
						out isVariable, out consumptionAmount, out isDiscount, out isDailyReset
					);
				refContent.text = Localization.Format("Common_Item_Value", consumptionAmount);
				break;
			case DrawType.Continuation:
				// Prices MaxDrawCount draws in one call, so any bulk price comes from the economy
				// manager.
				DRData.DRDataManager.Instance.EconomyManager.CalculateGachaConsumptionAmount(
						data.ID,
						DRData.EGachaConsumptionAmountConsumeType.Ring,
						data.MaxDrawCount,
						out isVariable, out consumptionAmount, out isDiscount, out isDailyReset
					);

				refContent.text = Localization.Format("Common_Item_Value", consumptionAmount);
				break;
		}
	}
}
