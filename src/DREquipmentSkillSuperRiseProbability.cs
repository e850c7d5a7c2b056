/*
 * Equipment skill whose probability increase grows with its target count: RiseProbabilityMin plus
 * RiseProbabilityFactor times TargetCount. DRSkillUtility.CalculateRiseProbability adds the result
 * for each skill that targets the unit.
 */
using DRData;
using System.Collections.Generic;

public class DREquipmentSkillSuperRiseProbability : DREquipmentSkillBase, IDRSkillRiseProbability
{
  public DREquipmentSkillSuperRiseProbability(
    DRDataPlayerUnitInstance        equipmentUnit,
    List<DRDataPlayerUnitInstance>  allUnits,
    DRDataEquipmentSkill            skillData,
    bool isFriend)
    : base(equipmentUnit, allUnits, skillData, isFriend)
	{
    // 何もしない
	}

  /// <summary>
  /// クリティカル率増加を取得
  /// </summary>
  /// <returns></returns>
  public float RiseProbability
  {
    get
    {
      var skillData = GetData();
      if( skillData == null )
      {
        // Data of another type gives no increase instead of throwing.
        return 0f;
      }

      // Example: min 5, factor 2 and three targets give 5 + 2 * 3 = 11.
      return skillData.RiseProbabilityMin + ( skillData.RiseProbabilityFactor * TargetCount );
    }
  }

  private DRDataEquipmentSkillSuperRiseProbability GetData()
  {
    return SkillData as DRDataEquipmentSkillSuperRiseProbability;
  }

  bool IDRSkillRiseProbability.IsTarget(DRData.DRDataPlayerUnitInstance unit)
  {
    return IsTarget(unit);
  }
}
