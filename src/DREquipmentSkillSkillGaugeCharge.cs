/*
 * Equipment skill that gives a flat skill-gauge charge amount read from its data.
 * DRSkillUtility.CalculateSkillGaugeCharge sums these over skills that target the unit, then caps
 * the total by the charge limit and by the combined charge-plus-extension limit.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

/// <summary>
/// スキルゲージ増加を行う
/// </summary>
public class DREquipmentSkillSkillGaugeCharge : DREquipmentSkillBase, IDRSkillSkillGaugeCharge
{
    public DREquipmentSkillSkillGaugeCharge(
      DRDataPlayerUnitInstance        equipmentUnit,
      List<DRDataPlayerUnitInstance>  allUnits,
      DRDataEquipmentSkill      skillData,
      bool isFriend)
      : base(equipmentUnit, allUnits, skillData, isFriend)
    {
      // 何もしない
    }

    public int GetAmount()
    {
      return GetData().Amount;
    }

    private DRDataEquipmentSkillSkillGaugeCharge GetData()
    {
      return SkillData as DRDataEquipmentSkillSkillGaugeCharge;
    }

    bool IDRSkillSkillGaugeCharge.IsTarget(DRData.DRDataPlayerUnitInstance unit)
    {
      return this.IsTarget(unit);
    }
}
