/// <summary>
/// Broadcasts gacha table updates to OnModifiedGachaTableData receivers on this object and its
/// children.
/// </summary>
public class DRGachaTableObserver : DRObserverBase<DRData.DRDataGachaTable>
{
	protected override string ModifiedMessageMethod { get { return "OnModifiedGachaTableData"; } }
}
