public class DRGachaFeaturedUnitObserver : DRObserverBase<DRData.DRDataGachaFeaturedUnit>
{
	/// <summary>
	/// Broadcasts "OnModifiedGachaFeaturedUnitData" to its hierarchy.
	/// </summary>
	protected override string ModifiedMessageMethod { get { return "OnModifiedGachaFeaturedUnitData"; } }
}
