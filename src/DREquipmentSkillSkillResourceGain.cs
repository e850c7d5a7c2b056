/*
 * Equipment skill whose amount is the Variable field of its recovery-based gauge-charge data,
 * reached through a cast that yields null for any other data type.
 * DRSkillUtility.CalculateSkillResourceGain sums these amounts for targeted units and caps the
 * total at skillResourceGainLimit.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

/// <summary>
/// 回復力に応じて、ターン毎のスキルゲージ獲得率増加
/// </summary>
public class DREquipmentSkillSkillResourceGain : DREquipmentSkillBase, IDRSkillSkillResourceGain
{
    public DREquipmentSkillSkillResourceGain(
      DRDataPlayerUnitInstance        equipmentUnit,
      List<DRDataPlayerUnitInstance>  allUnits,
      DRDataEquipmentSkill            skillData,
      bool isFriend)
      : base(equipmentUnit, allUnits, skillData, isFriend)
    {
      // 何もしない
    }

    public float GetAmount()
    {
      return GetData().Variable;
    }

    private DRDataEquipmentSkillSkillGaugeChargeFromRecover GetData()
    {
      return SkillData as DRDataEquipmentSkillSkillGaugeChargeFromRecover;
    }

    bool IDRSkillSkillResourceGain.IsTarget(DRData.DRDataPlayerUnitInstance unit)
    {
      return this.IsTarget(unit);
    }
}
