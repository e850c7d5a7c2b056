/// <summary>
/// Broadcasts exchange entry updates to OnModifiedExchangeData receivers on this object and its
/// children.
/// </summary>
public class DRExchangeRewardsObserver : DRObserverBase<DRGachaTopExchangeDataListCreator.ExchangeData>
{
	protected override string ModifiedMessageMethod { get { return "OnModifiedExchangeData"; } }
}
