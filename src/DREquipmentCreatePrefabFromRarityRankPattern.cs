/// <summary>
/// On each equipment update, calls the base Create with rarity minus one, so rarity 1 gives 0.
/// </summary>
public class DREquipmentCreatePrefabFromRarityRankPattern : DRCreatePrefabRankPatternBase
{
	//装備
	private void OnModifiedEquipment(DRData.DRDataEquipment data)
	{
		Create(data.Rarity - 1);
	}
}
