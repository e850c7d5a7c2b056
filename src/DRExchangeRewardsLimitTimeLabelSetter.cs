/// <summary>
/// Builds a red period-limit label, hidden for always-held entries. Ring data is used when set,
/// otherwise soul fragment data. Daily, Weekly and Monthly pick a localized format, and a
/// PeriodCount above 1 is prefixed to the multiple-period text: Weekly with count 3 gives "3" plus
/// the Weekly_Multiple text. MaxExchangeCount then fills that format. Any other period type leaves
/// the format empty. A null MaxExchangeCount or the Forever period leaves only the empty color
/// tags.
/// </summary>
public class DRExchangeRewardsLimitTimeLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	//交換物
	private void OnModifiedExchangeData(DRGachaTopExchangeDataListCreator.ExchangeData content)
	{
		refContent.gameObject.SetActive(content.IsAlwaysHolding == false);

		var rewardData = content.RingData != null
			? content.RingData as IExchangeReward
			: content.FragmentSoulData as IExchangeReward;

		var baseText = string.Empty;
		var hasMultipleCount = rewardData.PeriodCount > 1;
		switch (rewardData.PeriodType)
		{
			case DRData.EExchangePeriodType.Daily:
				baseText = hasMultipleCount ? rewardData.PeriodCount.ToString() + Localization.Get("ExchangeReward_Daily_Multiple") : Localization.Get("ExchangeReward_Daily");
				break;
			case DRData.EExchangePeriodType.Weekly:
				baseText = hasMultipleCount ? rewardData.PeriodCount.ToString() + Localization.Get("ExchangeReward_Weekly_Multiple") : Localization.Get("ExchangeReward_Weekly");
				break;
			case DRData.EExchangePeriodType.Monthly:
				baseText = hasMultipleCount ? rewardData.PeriodCount.ToString() + Localization.Get("ExchangeReward_Monthly_Multiple") : Localization.Get("ExchangeReward_Monthly");
				break;
		}

		var labelText = string.Empty;
		if (rewardData.MaxExchangeCount != null)
		{
			labelText = rewardData.PeriodType == DRData.EExchangePeriodType.Forever ? string.Empty : string.Format(baseText, rewardData.MaxExchangeCount);
		}

		refContent.text = "[ff0000]" + labelText + "[-]";
	}
}
