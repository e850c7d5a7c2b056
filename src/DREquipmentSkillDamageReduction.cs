using UnityEngine;
using System.Collections.Generic;
using DRData;

public class DREquipmentSkillDamageReduction : DREquipmentSkillBase
{
  public DREquipmentSkillDamageReduction(
      DRDataPlayerUnitInstance  equipmentUnit,
      List<DRDataPlayerUnitInstance>  allUnits,
      DRDataEquipmentSkill  skillData,
      bool isFriend)
    : base(equipmentUnit, allUnits, skillData, isFriend)
	{
    // 何もしない
	}

  /// <summary>
  /// 与ダメージ軽減効果を取得
  /// </summary>
  /// <returns></returns>
  public float CalculationReduction(EElement element)
  {
    var skillData = GetData();
    // Elements the skill does not cover return 1, meaning damage is unchanged.
    if( !skillData.ReductionElementFlags[( int )element - 1] )
    {
      return 1.0f;
    }

    // The reduction is a percentage. Example: min 10 plus factor 5 with 2 targets gives 20, which
    // returns 0.8. Going past 100 yields 0, meaning all damage is removed.
    var reduction = skillData.ReductionMin + skillData.ReductionFactor * this.TargetCount;
    reduction = ( 100f - reduction ) / 100f;
    reduction = (reduction < 0 ) ? 0f : reduction;

    return reduction;
  }

  private DRDataEquipmentSkillDamageReduction GetData()
  {
    return this.SkillData as DRDataEquipmentSkillDamageReduction;
  }
}
