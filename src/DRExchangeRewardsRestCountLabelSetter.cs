/// <summary>
/// Shows how many exchanges remain. Soul fragment data is used if it has a max count, otherwise
/// ring data. No max, or a max below 1, blanks the label. Remaining is the full max when the
/// checker reports a reset, otherwise max minus used: max 5 with 2 used shows 3. A non-exchangeable
/// result blanks it.
/// </summary>
public class DRExchangeRewardsRestCountLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	//交換物
	private void OnModifiedExchangeData(DRGachaTopExchangeDataListCreator.ExchangeData content)
	{
		var restCountText = string.Empty;
		IExchangeReward data = null;
		if (
			content.FragmentSoulData != null &&
			content.FragmentSoulData.MaxExchangeCount != null
		)
		{
			data = content.FragmentSoulData;
		}
		else if (
			content.RingData != null &&
			content.RingData.MaxExchangeCount != null
		)
		{
			data = content.RingData;
		}

		if (data != null && data.MaxExchangeCount != null && data.MaxExchangeCount >= 1)
		{
			var resetCnt = false;
			var isExchangeable = ExchangeRewardChecker.IsExchangeable<IExchangeReward>(data, ref resetCnt);
			restCountText = Localization.Format("Common_Rest_Count", GetRestCount(data, resetCnt).ToString());

			if (isExchangeable == false)
			{
				restCountText = string.Empty;
			}
		}

		refContent.text = restCountText;
	}

	private int GetRestCount(IExchangeReward reward, bool resetCnt)
	{
		return resetCnt ? reward.MaxExchangeCount.Value : reward.MaxExchangeCount.Value - reward.ExchangeCount;
	}
}
