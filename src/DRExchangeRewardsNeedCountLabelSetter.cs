/// <summary>
/// Shows the ring cost of an exchange entry after passing NeedConsume through the common utility's
/// ring count check.
/// </summary>
public class DRExchangeRewardsNeedCountLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	//交換物
	private void OnModifiedExchangeData(DRGachaTopExchangeDataListCreator.ExchangeData content)
	{
		refContent.text = DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.Ring, content.NeedConsume).ToString();
	}
}
