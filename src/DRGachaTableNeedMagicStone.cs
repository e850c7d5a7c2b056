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
		var isMagicStoneOnly = false;
		var num = 0;
		var isDailyLimit = false;
		var be_complimentary = false;

		// Tables without a stone cost clear the label before any calculation.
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
						out isMagicStoneOnly, out num, out isDailyLimit, out be_complimentary);

				// A complimentary single draw uses the daily-reset text instead of the plain
				// amount.
				var baseKey = be_complimentary ? "Gacha_Rare_DailyReset" : "Common_Item_Value";
				refContent.text = Localization.Format(baseKey, num);
				break;
			case DrawType.Continuation:

				// Continuation asks for MaxDrawCount draws, and no complimentary text is used.
				DRData.DRDataManager.Instance.EconomyManager.CalculateGachaConsumptionAmount(
						data.ID,
						DRData.EGachaConsumptionAmountConsumeType.MagicStone,
						data.MaxDrawCount,
						out isMagicStoneOnly, out num, out isDailyLimit, out be_complimentary);

				refContent.text = Localization.Format("Common_Item_Value", num);
				break;
		}
	}
}
