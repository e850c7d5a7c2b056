/*
 * Collects the equipment skills active for one skill unit through a Begin, AddUnit, End sequence.
 * End builds skill instances from the skill unit's equipment skills whose conditions hold against
 * the added units, with those units plus the skill unit as possible targets. Begin resets only the
 * unit list, so skills pile up in EquipmentSkills until Clear.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

public class DREquipmentSkillManager
{
    #region 状態

    // スキル使用ユニット
    private DRDataPlayerUnitInstance skillUnit;

    // 現在登録されているエンチャントされたユニット
    private List<DRDataPlayerUnitInstance> units;

    // 全てのスキルインスタンス
    public List<DREquipmentSkillBase> EquipmentSkills { get; private set; }

    #endregion

    #region interface

    // コンストラクタ
    public DREquipmentSkillManager()
    {
        this.EquipmentSkills = new List<DREquipmentSkillBase>();
        this.units = new List<DRDataPlayerUnitInstance>();
    }

    /// <summary>
    /// 何らかの効果が現在発動しているのかどうか
    /// </summary>
    /// <returns></returns>
    public bool IsEnabledSkill(DRDataPlayerUnitInstance unit)
    {
      DREquipmentSkillSingleEffect effect;
      effect = new DREquipmentSkillSingleEffect();

      // The struct starts with every field zero before DRPlayerManager updates it by reference
      // from the stored skills.
      DRPlayerManager.UpdateEquipmentSkillSingleEffect(ref effect, unit, EquipmentSkills);

      // Multipliers count as active above 1 and the wait-time factor below 1; the two float
      // amounts use a 0.0001 threshold instead of plain zero.
      if( effect.BuffPartyAttack > 1.0f ||
          effect.BuffPartyHp > 1.0f ||
          effect.BuffPartyRecover > 1.0f ||

          effect.BuffAttack > 1.0f ||
          effect.BuffHp > 1.0f ||
          effect.BuffRecover > 1.0f ||

          effect.SkillGaugeCharge > 0 ||
          effect.SkillRequireReduction > 0 ||
          effect.SkillSuperRiseProbability > 0.0001f ||
          effect.SkillDamageIncrease > 1.0f ||

          effect.GainSpByHeartResource > 0.0001f ||
          effect.WaitTimeReduction < 1.0f )
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// 現在設定されているスキルをクリア
    /// </summary>
    public void Clear()
    {
      this.EquipmentSkills.Clear();
    }

    /// <summary>
    /// 装備スキルの再計算
    /// </summary>
    /// <param name="skillUnit"></param>
    public void Begin(DRDataPlayerUnitInstance skillUnit)
    {
      // 現在の状態をリセット
      this.skillUnit = skillUnit;
      // EquipmentSkills is left untouched; skills from an earlier End remain until Clear is
      // called.
      this.units.Clear();
    }

    /// <summary>
    /// 計算ユニットを登録する
    /// </summary>
    /// <param name="unit"></param>
    public void AddUnit(DRDataPlayerUnitInstance unit)
    {
      // Null units are dropped, so they never reach the condition check or the target lists.
      if (unit != null)
      {
        this.units.Add(unit);
      }
    }

    public void End()
    {
      // 全ユニットリストを作る.
      var allUnits = new List<DRDataPlayerUnitInstance>(this.units);

      if( this.skillUnit != null )
      {
        allUnits.Add(this.skillUnit);
        foreach (var skill in this.skillUnit.EquipmentSkills)
        {
          // スキルが発動条件を満たしているかどうか
          if( ! DRPlayerManager.IsMetEquipmentSkillCondition(this.units, skill.Conditions) )
          {
            continue;
          }

          var item = DRPlayerManager.SetEquipmentSkill(
            this.skillUnit,
            allUnits,
            skill,
            false);

          // SetEquipmentSkill may return null, and such skills are skipped.
          if( item != null )
          {
            this.EquipmentSkills.Add(item);
          }
        }
      }

      // 発動不可能スキルIDをチェック
      DRPlayerManager.CheckDisableEquipmentSkill(this.EquipmentSkills);
    }

    #endregion
}
