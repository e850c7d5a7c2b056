/*
 * Equipment buff whose attack, HP and recovery factors scale with its target count: each getter
 * multiplies the data value by TargetUnitList.Count, so a FactorAttack of 0.1 with three targets
 * returns 0.3. DRSkillUtility.CalculateFactor adds these values for the equipper in battle.
 */
using DRData;
using System.Collections.Generic;
using UnityEngine;

public class DREquipmentSkillBuff : DREquipmentSkillBase, IDRSkillBuff
{
  public DREquipmentSkillBuff(
      DRDataPlayerUnitInstance    equipmentUnit,
      List<DRDataPlayerUnitInstance>  allUnits,
      DRDataEquipmentSkill    skillData,
      bool        isFriend)
    : base(equipmentUnit, allUnits, skillData, isFriend)
  {
    // 何もしない
  }

  /// <summary>
  /// 攻撃力係数を取得
  /// </summary>
  /// <returns></returns>
  public float GetFactorAttack()
  {
    return GetData().FactorAttack * TargetUnitList.Count;
  }

  /// <summary>
  /// HP係数を取得
  /// </summary>
  /// <returns></returns>
  public float GetFactorHP()
  {
    return GetData().FactorHP * TargetUnitList.Count;
  }

  /// <summary>
  /// 回復力係数を取得
  /// </summary>
  /// <returns></returns>
  public float GetFactorRecover()
  {
    return GetData().FactorRecover * TargetUnitList.Count;
  }

  private DRDataEquipmentSkillBuff GetData()
  {
    return SkillData as DRDataEquipmentSkillBuff;
  }

  bool IDRSkillBuff.IsTarget(DRData.DRDataPlayerUnitInstance unit)
  {
    return IsTarget(unit);
  }


}
