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
		var isMagicStoneOnly = false;
		var num = 0;
		var isDailyLimit = false;
		var be_complimentary = false;

		// Tables without a ring cost clear the label.
		if (data.RingCostPerDraw == null)
		{
			refContent.text = string.Empty;
			return;
		}

		switch (type)
		{
			case DrawType.Once:
				DRData.DRDataManager.Instance.EconomyManager.CalculateGachaConsumptionAmount(
						data.ID,
						DRData.EGachaConsumptionAmountConsumeType.Ring,
						1,
						out isMagicStoneOnly, out num, out isDailyLimit, out be_complimentary
					);
				refContent.text = Localization.Format("Common_Item_Value", num);
				break;
			case DrawType.Continuation:
				DRData.DRDataManager.Instance.EconomyManager.CalculateGachaConsumptionAmount(
						data.ID,
						DRData.EGachaConsumptionAmountConsumeType.Ring,
						data.MaxDrawCount,
						out isMagicStoneOnly, out num, out isDailyLimit, out be_complimentary
					);

				refContent.text = Localization.Format("Common_Item_Value", num);
				break;
		}
	}
}
