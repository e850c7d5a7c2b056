/*
 * Equipment skill that exposes a fixed attack-skill damage multiplier from its data.
 * DRSkillUtility.CalculateIncreaseAttackSkillDamage multiplies it into a factor starting at 1 for
 * each unit in the target list, so skills of 1.2 and 1.5 give 1.8.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

public class DREquipmentSkillIncreaseAttackSkillDamage : DREquipmentSkillBase, IDRSkillIncreaseAttackSkillDamage
{
  public DREquipmentSkillIncreaseAttackSkillDamage(
    DRDataPlayerUnitInstance    equipmentUnit,
    List<DRDataPlayerUnitInstance>  allUnits,
    DRDataEquipmentSkill    skillData,
    bool isFriend)
    : base(equipmentUnit, allUnits, skillData, isFriend)
	{
    // 何もしない
	}

  /// <summary>
  /// 攻撃スキルダメージ増加効果取得
  /// </summary>
  /// <returns></returns>
  public float GetAttackSkillMagnification()
  {
    return GetData().AttackSkillMagnification;
  }

  private DRDataEquipmentSkillIncreaseAttackSkillDamage GetData()
  {
    return SkillData as DRDataEquipmentSkillIncreaseAttackSkillDamage;
  }

  bool IDRSkillIncreaseAttackSkillDamage.IsTarget(DRData.DRDataPlayerUnitInstance unit)
  {
    return IsTarget(unit);
  }
}
