/// <summary>
/// 強化合成デモの初期化クラス
/// </summary>
public class DRIntensifyDemoInitializer : DRSyntheticDemoInitializer
{
	protected override void Init()
	{
		// Runs the base setup first, then reads the base and material units from the
		// reinforced-synthesis temporary data.
		base.Init();

		SetBaseUnitData(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData);
		SetMaterialUnitData(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList);
	}
}
