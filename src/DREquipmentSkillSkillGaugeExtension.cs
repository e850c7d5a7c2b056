/*
 * Equipment skill that gives a flat skill-gauge extension amount from its data.
 * DRSkillUtility.CalculateSkillGaugeExtension adds it for each targeted unit, caps the sum at the
 * configured limit and keeps the unit's required gauge above zero.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

/// <summary>
/// スキルゲージ伸長を行う
/// </summary>
public class DREquipmentSkillSkillGaugeExtension : DREquipmentSkillBase, IDRSkillSkillGaugeExtension
{
  public DREquipmentSkillSkillGaugeExtension(
    DRDataPlayerUnitInstance        equipmentUnit,
    List<DRDataPlayerUnitInstance>  allUnits,
    DRDataEquipmentSkill      skillData,
    bool isFriend)
    : base(equipmentUnit, allUnits, skillData, isFriend)
  {
  }

  public int GetAmount()
  {
    return GetData().Amount;
  }

  private DRDataEquipmentSkillSkillGaugeExtension GetData()
  {
    return SkillData as DRDataEquipmentSkillSkillGaugeExtension;
  }

  bool IDRSkillSkillGaugeExtension.IsTarget(DRData.DRDataPlayerUnitInstance unit)
  {
    return this.IsTarget(unit);
  }
}
