/// <summary>
/// Hands the equipment's rarity unchanged to the base Create on each equipment update.
/// </summary>
public class DREquipmentCreatePrefabFromRarityIntervalPattern : DRCreatePrefabIntervalPatternBase
{
	//装備
	private void OnModifiedEquipment(DRData.DRDataEquipment data)
	{
		Create(data.Rarity);
	}
}
