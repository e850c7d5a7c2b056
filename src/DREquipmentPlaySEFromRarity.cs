/// <summary>
/// On each equipment update, calls Play with rarity minus one, so rarity 3 plays index 2.
/// </summary>
public class DREquipmentPlaySEFromRarity : DRObserverSyncComponentBase<DRPlaySEFromId>
{
	//装備
	private void OnModifiedEquipment(DRData.DRDataEquipment data)
	{
		refContent.Play(data.Rarity - 1);
	}
}
