/// <summary>
/// Shows the entry's end as "MM/dd HH:mm" plus a fixed suffix, hidden for always-held entries. One
/// tick is subtracted, so an end at 00:00 reads 23:59 the day before. Ends more than 365*5 days
/// past server time give blank text.
/// </summary>
public class DRExchangeRewardsLimitDateLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	private static readonly int FIVE_YEARS = 365 * 5;

	//交換物
	private void OnModifiedExchangeData(DRGachaTopExchangeDataListCreator.ExchangeData content)
	{
		refContent.gameObject.SetActive(content.IsAlwaysHolding == false);

		var timeSpan = content.EndDateTime - DRServerTime.Time;
		var baseText = timeSpan.Days > FIVE_YEARS
			? string.Empty
			: content.EndDateTime.AddTicks(-1).ToString("MM/dd HH:mm") + "まで";
		refContent.text = "[8F6407]" + baseText + "[-]";
	}
}
