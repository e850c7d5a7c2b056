/*
 * Party-wide equipment buff that returns its attack, HP and recovery factors straight from the
 * data, with no scaling by target count. DRSkillUtility.CalculateFactorForParty checks IsTarget
 * through IDRSkillBuff and multiplies these values into a factor that starts at 1, so 1.2 raises a
 * targeted unit's stat by 20 percent.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

public class DREquipmentSkillBuffParty : DREquipmentSkillBase, IDRSkillBuff
{
  public DREquipmentSkillBuffParty(
      DRDataPlayerUnitInstance    equipmentUnit,
      List<DRDataPlayerUnitInstance>  allUnits,
      DRDataEquipmentSkill    skillData,
      bool        isFriend)
    : base(equipmentUnit, allUnits, skillData, isFriend)
  {
    // 何もしない
	}

  /// <summary>
  /// HP係数を取得
  /// </summary>
  /// <returns></returns>
  public float GetFactorHP()
  {
    return GetData().FactorHP;
  }

  /// <summary>
  /// 攻撃力係数を取得
  /// </summary>
  /// <returns></returns>
  public float GetFactorAttack()
  {
    return GetData().FactorAttack;
  }

  /// <summary>
  /// 回復力係数を取得
  /// </summary>
  /// <returns></returns>
  public float GetFactorRecover()
  {
    return GetData().FactorRecover;
  }

  private DRDataEquipmentSkillBuffParty GetData()
  {
    return SkillData as DRDataEquipmentSkillBuffParty;
  }

  bool IDRSkillBuff.IsTarget(DRData.DRDataPlayerUnitInstance unit)
  {
    return IsTarget(unit);
  }
}
