/// <summary>
/// Broadcasts equipment updates to OnModifiedEquipment receivers on this object and its children.
/// </summary>
public class DREquipmentObserver : DRObserverBase<DRData.DRDataEquipment>
{
	protected override string ModifiedMessageMethod { get { return "OnModifiedEquipment"; } }
}
