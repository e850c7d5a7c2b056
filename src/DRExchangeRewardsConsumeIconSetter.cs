/// <summary>
/// Picks the fragment icon when only soul fragment data is set and the ring icon when only ring
/// data is set; with both or neither set, the sprite stays as it was.
/// </summary>
public class DRExchangeRewardsConsumeIconSetter : DRObserverSyncComponentBase<UISprite>
{
	//交換物
	private void OnModifiedExchangeData(DRGachaTopExchangeDataListCreator.ExchangeData content)
	{
		if (content.FragmentSoulData != null && content.RingData == null)
		{
			refContent.spriteName = "Cmn_Icon_fragment";
		}
		else if (content.FragmentSoulData == null && content.RingData != null)
		{
			refContent.spriteName = "Cmn_Icon_Ring";
		}
	}
}
