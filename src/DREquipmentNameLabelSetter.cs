/// <summary>
/// Writes the equipment name into the label whenever an equipment update is broadcast.
/// </summary>
public class DREquipmentNameLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	//装備
	private void OnModifiedEquipment(DRData.DRDataEquipment data)
	{
		refContent.text = data.EquipmentName;
	}
}
