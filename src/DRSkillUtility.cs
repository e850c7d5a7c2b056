/*
 * Static helpers that fold leader, equipment and passive skills into one value for a unit. Each
 * public calculation starts from a neutral value, walks leader skills, equipment skills and,
 * except for the party factors, the unit's passive skills. Each skill goes to a generic
 * single-skill helper that casts to one concrete type and returns false on a type mismatch or, in
 * most helpers, on a non-target. Party factors, wait reduction and attack-skill damage multiply
 * from 1. Battle factors, gauge amounts, resource gain and probability add from 0. Gauge and
 * resource totals are capped by battle parameters from DRDataManager.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

/// <summary>
/// ユーティリティクラス
/// </summary>
public static class DRSkillUtility
{
#region 係数計算: パーティ

  /// <summary>
  /// 攻撃力に関して全ての係数を計算する(パーティ編成)
  /// </summary>
  /// <param name="unit"></param>
  /// <param name="leaderSkills"></param>
  /// <param name="equipmentSkills"></param>
  /// <returns></returns>
  public static float CalculateFactorAttackForParty(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills, List<DREquipmentSkillBase> equipmentSkills)
  {
    // The attack, recovery and HP wrappers differ only in the EBuffType they pass on.
    return CalculateFactorForParty(unit, leaderSkills, equipmentSkills, EBuffType.Attack);
  }

  /// <summary>
  /// 回復力の係数を計算する(パーティ編成)
  /// </summary>
  /// <param name="unit"></param>
  /// <param name="leaderSkills"></param>
  /// <param name="equipmentSkills"></param>
  /// <returns></returns>
  public static float CalculateFactorRecoverForParty(DRData.DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills, List<DREquipmentSkillBase> equipmentSkills)
  {
    return CalculateFactorForParty(unit, leaderSkills, equipmentSkills, EBuffType.Recover);
  }

  /// <summary>
  /// HPの係数を計算する(パーティ編成)
  /// </summary>
  /// <param name="unit"></param>
  /// <param name="leaderSkills"></param>
  /// <param name="equipmentSkills"></param>
  /// <returns></returns>
  public static float CalculateFactorHPForParty(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills, List<DREquipmentSkillBase> equipmentSkills)
  {
    return CalculateFactorForParty(unit, leaderSkills, equipmentSkills, EBuffType.Hp);
  }

  /// <summary>
  /// 指定されたステータスに関して係数を計算する(パーティ編成)
  /// </summary>
  /// <param name="unit"></param>
  /// <param name="leaderSkills"></param>
  /// <param name="equipmentSkills"></param>
  /// <param name="buffType"></param>
  /// <returns></returns>
  private static float CalculateFactorForParty(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills, List<DREquipmentSkillBase> equipmentSkills, EBuffType buffType)
  {
    // Starts at 1 because each matching skill multiplies in; with no match the stat stays
    // unchanged. Example: leader 1.5 and equipment 1.2 on a targeted unit give 1.8.
    var factor = 1f;

    // リーダースキル
    foreach( var s in leaderSkills )
    {
      // Only DRLeaderSkillBuffParty instances that target the unit count; other leader skill types
      // return false and leave factor as it is.
      if( ! CalculateFactorSingleForParty<DRLeaderSkillBuffParty, DRLeaderSkillBase>(ref factor, unit, s, buffType) )
      {
        continue;
      }
    }

    // 装備スキル
    foreach( var s in equipmentSkills )
    {
      // Equipment skills count only as DREquipmentSkillBuffParty, whose factors are not scaled by
      // target count. Passive skills are not applied in party calculations.
      if( ! CalculateFactorSingleForParty<DREquipmentSkillBuffParty, DREquipmentSkillBase>(ref factor, unit, s, buffType) )
      {
        continue;
      }
    }

    return factor;
  }

#endregion

#region 係数計算: 戦闘

  /// <summary>
  /// 攻撃力に関して全ての係数を計算する(戦闘編成)
  /// </summary>
  /// <param name="unit"></param>
  /// <param name="leaderSkills"></param>
  /// <param name="equipmentSkills"></param>
  /// <returns></returns>
  public static float CalculateFactorAttack(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills, List<DREquipmentSkillBase> equipmentSkills)
  {
    // The battle wrappers pass the buff type to CalculateFactor, which sums bonuses instead of
    // multiplying them.
    return CalculateFactor(unit, leaderSkills, equipmentSkills, EBuffType.Attack);
  }

  /// <summary>
  /// 回復力に関して係数を計算する(戦闘編成)
  /// </summary>
  /// <param name="unit"></param>
  /// <param name="leaderSkills"></param>
  /// <param name="equipmentSkills"></param>
  /// <returns></returns>
  public static float CalculateFactorRecover(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills, List<DREquipmentSkillBase> equipmentSkills)
  {
    return CalculateFactor(unit, leaderSkills, equipmentSkills, EBuffType.Recover);
  }

  /// <summary>
  /// HPの係数を計算する(戦闘編成)
  /// </summary>
  /// <param name="unit"></param>
  /// <param name="leaderSkills"></param>
  /// <param name="equipmentSkills"></param>
  /// <returns></returns>
  public static float CalculateFactorHP(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills, List<DREquipmentSkillBase> equipmentSkills)
  {
    return CalculateFactor(unit, leaderSkills, equipmentSkills, EBuffType.Hp);
  }

  /// <summary>
  /// 指定されたステータスに関して係数を計算する(戦闘編成)
  /// </summary>
  /// <param name="unit"></param>
  /// <param name="leaderSkills"></param>
  /// <param name="equipmentSkills"></param>
  /// <param name="buffType"></param>
  /// <returns></returns>
  private static float CalculateFactor(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills, List<DREquipmentSkillBase> equipmentSkills, EBuffType buffType)
  {
    // Starts at 0 because battle factors are added, so the result is a sum of bonuses; with no
    // matching skill it returns 0.
    var factor = 0f;

    // リーダースキル
    foreach( var s in leaderSkills )
    {
      // Leader skills apply only when this unit is their leader; their target list is not
      // consulted on this path.
      if( ! s.IsLeader(unit) )
      {
        continue;
      }
      if( ! CalculateFactorSingle<DRLeaderSkillBuffLeader, DRLeaderSkillBase>(ref factor, s, buffType) )
      {
        continue;
      }
    }

    // 装備スキル
    foreach( var s in equipmentSkills )
    {
      // Equipment buffs apply only to their equipper, and their getters already multiply by the
      // target count. Example: FactorHP 0.05 with four targets adds 0.2.
      if( ! s.IsEquipmentUnit(unit) )
      {
        continue;
      }
      if( ! CalculateFactorSingle<DREquipmentSkillBuff, DREquipmentSkillBase>(ref factor, s, buffType) )
      {
        continue;
      }
    }

    // パッシブスキル
    foreach( var s in unit.PassiveSkills )
    {
      // Passive skills are the unit's own and get no leader or target check; only
      // DRLeaderSkillBuffLeader passives add anything.
      if( ! CalculateFactorSingle<DRLeaderSkillBuffLeader, DRLeaderSkillBase>(ref factor, s, buffType) )
      {
        continue;
      }
    }

    return factor;
  }

#endregion

  /// <summary>
  /// 戦闘スキルに関する係数の計算
  /// </summary>
  /// <typeparam name="T"></typeparam>
  /// <typeparam name="U"></typeparam>
  /// <param name="factor"></param>
  /// <param name="skill"></param>
  /// <param name="buffType"></param>
  /// <returns></returns>
  private static bool CalculateFactorSingle<T, U>(
    ref float factor,
    U               skill,
    EBuffType       buffType
    )
    where T : class, IDRSkillBuff
    where U : class
  {
    // A null result means the skill is null or of another type, and factor is left unchanged.
    var s = skill as T;
    if( s == null )
    {
      return false;
    }

    // 比率を元にパラメータを加算する
    switch( buffType )
    {
    case EBuffType.Attack:
      factor = factor + s.GetFactorAttack();
      break;
    case EBuffType.Hp:
      factor = factor + s.GetFactorHP();
      break;
    case EBuffType.Recover:
      factor = factor + s.GetFactorRecover();
      break;
    default:
      // Other buff types add nothing but still report the skill as matched.
      break;
    }

    return true;
  }

  /// <summary>
  /// 指定した係数効果だけを計算する
  /// </summary>
  /// <typeparam name="T"></typeparam>
  /// <typeparam name="U"></typeparam>
  /// <param name="factor"></param>
  /// <param name="unit"></param>
  /// <param name="skill"></param>
  /// <param name="buffType"></param>
  /// <returns></returns>
  private static bool CalculateFactorSingleForParty<T, U>(
    ref float factor,
    DRDataPlayerUnitInstance unit,
    U               skill,
    EBuffType       buffType
    )
    where T : class, IDRSkillBuff
    where U : class
  {
    var s = skill as T;
    if( s == null )    // タイプが違うので処理しない.
    {
      return false;
    }

    // Party effects use the skill's target list, whereas the battle path checks leader or equipper
    // instead.
    if( ! s.IsTarget(unit) )    // 対象ユニットでないので処理しない.
    {
      return false;
    }

    // 比率を元にパラメータを加算. 倍率指定なので乗算で計算する
    switch( buffType )
    {
    case EBuffType.Attack:
      // Because the factors multiply, a value below 1 lowers the stat, and a 0 keeps the result at
      // 0 whatever later skills give.
      factor = factor * s.GetFactorAttack();
      break;
    case EBuffType.Hp:
      factor = factor * s.GetFactorHP();
      break;
    case EBuffType.Recover:
      factor = factor * s.GetFactorRecover();
      break;
    default:
      break;
    }

    return true;
  }

  #region スキルゲージ伸長量計算

  /// <summary>
  /// スキルゲージの伸長量を計算する.
  /// 伸長量はリーダースキルと装備スキルの和集合
  /// </summary>
  /// <param name="unit"></param>
  /// <param name="leaderSkill"></param>
  /// <param name="equipmentSkill"></param>
  /// <returns></returns>
  public static int CalculateSkillGaugeExtension(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills, List<DREquipmentSkillBase> equipmentSkills)
  {
    var gaugeExtension = 0;
    // The cap comes from the global battle parameters and is read once per call.
    var gaugeExtensionLimit = DRDataManager.Instance.ParameterManager.BattleParameters.skillGaugeExtensionLimit;

    // リーダースキル
    foreach( var s in leaderSkills )
    {
      // Each source list is matched against one concrete type; a skill of any other type returns
      // false and leaves the sum unchanged.
      if( ! CalculateSkillGaugeExtensionSingle<DRLeaderSkillSkillGaugeExtension, DRLeaderSkillBase>(ref gaugeExtension, unit, s) )
      {
        continue;
      }
    }

    // 装備スキル
    foreach( var s in equipmentSkills )
    {
      if( ! CalculateSkillGaugeExtensionSingle<DREquipmentSkillSkillGaugeExtension, DREquipmentSkillBase>(ref gaugeExtension, unit, s) )
      {
        continue;
      }
    }

    // パッシブスキル
    foreach( var s in unit.PassiveSkills )
    {
      // Passive skills go through the same IsTarget check as leader skills, so a passive counts
      // only when its target list includes the unit.
      if( ! CalculateSkillGaugeExtensionSingle<DRLeaderSkillSkillGaugeExtension, DRLeaderSkillBase>(ref gaugeExtension, unit, s) )
      {
        continue;
      }
    }

    // The cap applies to the sum of all sources, not to each skill. Example: amounts 3 and 4 with
    // a limit of 5 give 5.
    if( gaugeExtension > gaugeExtensionLimit )
    {
      gaugeExtension = gaugeExtensionLimit;
    }

    // ゲージが0になるケースの調整
    if( unit != null && unit.ActiveSkill != null )
    {
      if( unit.ActiveSkill.GaugeRequired.HasValue )
      {
        // Required gauge drops by one per skill level above 1. Example: required 10 at level 3
        // gives requiredGauge = 8.
        var requiredGauge = unit.ActiveSkill.GaugeRequired.Value - ( unit.SkillLevel - 1);   // 必要ゲージ率
        // 減算後の必要ゲージ率が0以下だった場合の調整
        if((requiredGauge - gaugeExtension ) <= 0)
        {
          // Leaves exactly 1 gauge required after extension. Example: requiredGauge 8 and
          // extension 9 give 8 - 9 = -1, so extension becomes 7 and 8 - 7 = 1. If requiredGauge is
          // 1 or less, the extension becomes 0 or negative.
          gaugeExtension = ( requiredGauge - 1 );
        }	
      }
    }

    return gaugeExtension;
  }

  /// <summary>
  /// スキルゲージ伸長量を計算する(スキル一個分)
  /// </summary>
  /// <typeparam name="T"></typeparam>
  /// <param name="retGaugeExtension"></param>
  /// <param name="unit"></param>
  /// <param name="skill"></param>
  /// <returns></returns>
  private static bool CalculateSkillGaugeExtensionSingle<T, U>(
    ref int             retGaugeExtension,
    DRDataPlayerUnitInstance unit,
    U               skill
    )
    where T: class, IDRSkillSkillGaugeExtension
    where U: class
  {
    var s = skill as T;
    if( s == null )    // タイプが違うので処理しない.
    {
      return false;
    }

    if( ! s.IsTarget(unit) )    // 対象ユニットでないので処理しない.
    {
      return false;
    }

    // Each matching skill adds its full amount, and a negative amount lowers the total; the caller
    // applies the cap.
    retGaugeExtension = retGaugeExtension + s.GetAmount();
    return true;
  }

  #endregion

  #region ゲージ増加効果計算

  /// <summary>
  /// スキルゲージの追加効果を計算する.
  /// 伸長量はリーダースキルと装備スキルの和集合
  /// </summary>
  /// <param name="unit"></param>
  /// <param name="leaderSkill"></param>
  /// <param name="equipmentSkill"></param>
  /// <returns></returns>
  public static int CalculateSkillGaugeCharge(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills, List<DREquipmentSkillBase> equipmentSkills)
  {
    var amount = 0;
    // Two caps apply: one on the charge alone and one on charge plus extension.
    var gaugeChargePlusExtensionLimit = DRDataManager.Instance.ParameterManager.BattleParameters.gaugeChargePlusExtentionLimit;
    var gaugeChargeLimit = DRDataManager.Instance.ParameterManager.BattleParameters.gaugeChargeLimit;
    // Extension is computed first, with its own cap and required-gauge adjustment, because the
    // combined limit is checked against it.
    var extension = CalculateSkillGaugeExtension(unit, leaderSkills, equipmentSkills);


    // リーダースキル
    foreach( var s in leaderSkills )
    {
      if( ! CalculateSkillGaugeChargeSingle<DRLeaderSkillSkillGaugeCharge, DRLeaderSkillBase>(ref amount, unit, s) )
      {
        continue;
      }
    }

    // 装備スキル
    foreach( var s in equipmentSkills )
    {
      if( ! CalculateSkillGaugeChargeSingle<DREquipmentSkillSkillGaugeCharge, DREquipmentSkillBase>(ref amount, unit, s) )
      {
        continue;
      }
    }

    // パッシブスキル
    foreach( var s in unit.PassiveSkills )
    {
      if( ! CalculateSkillGaugeChargeSingle<DRLeaderSkillSkillGaugeCharge, DRLeaderSkillBase>(ref amount, unit, s) )
      {
        continue;
      }
    }

    // Example: charge limit 10, combined limit 15, extension 8 and a sum of 12. Amount is capped
    // to 10, then 8 + 10 exceeds 15, so amount becomes 15 - 8 = 7.
    if( amount > gaugeChargeLimit )
    {
      amount = gaugeChargeLimit;
    }

    if( extension + amount > gaugeChargePlusExtensionLimit )
    {
      amount = gaugeChargePlusExtensionLimit - extension;
      // If the extension alone exceeds the combined limit, the charge is floored at 0; the
      // extension itself is not reduced.
      if( amount < 0 )
      {
        amount = 0;
      }
    }

    return amount;
  }

  /// <summary>
  /// ゲージ増加量を計算する(スキル一個分)
  /// </summary>
  /// <typeparam name="T"></typeparam>
  /// <param name="retGaugeExtension"></param>
  /// <param name="unit"></param>
  /// <param name="skill"></param>
  /// <returns></returns>
  private static bool CalculateSkillGaugeChargeSingle<T, U>(
    ref int             retAmount,
    DRDataPlayerUnitInstance unit,
    U               skill
    )
    where T: class, IDRSkillSkillGaugeCharge
    where U: class
  {
    var s = skill as T;
    if( s == null )    // タイプが違うので処理しない.
    {
      return false;
    }

    if( ! s.IsTarget(unit) )    // 対象ユニットでないので処理しない.
    {
      return false;
    }

    // Summed like the extension amounts; the total is capped only in CalculateSkillGaugeCharge.
    retAmount = retAmount + s.GetAmount();
    return true;
  }

  #endregion
  
  #region スキルターン変更

  /// <summary>
  /// スキルターンの変更量を計算する.
  /// スキルターンはリーダースキルと装備スキルの和集合
  /// </summary>
  /// <param name="unit"></param>
  /// <param name="leaderSkill"></param>
  /// <param name="equipmentSkill"></param>
  /// <returns></returns>
  public static float CalculateWaitReduction(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills, List<DREquipmentSkillBase> equipmentSkills)
  {
    // Starts at 1 because wait-time factors multiply. Example: 0.9 and 0.8 give 0.72. No cap or
    // floor is applied.
    var amount = 1f;

    // リーダースキル
    foreach( var s in leaderSkills )
    {
      if( ! CalculateWaitReductionSingle<DRLeaderSkillWaitReduction, DRLeaderSkillBase>(ref amount, unit, s) )
      {
        continue;
      }
    }

    // 装備スキル
    foreach( var s in equipmentSkills )
    {
      if( ! CalculateWaitReductionSingle<DREquipmentSkillWaitReduction, DREquipmentSkillBase>(ref amount, unit, s) )
      {
        continue;
      }
    }

    // パッシブスキル
    foreach( var s in unit.PassiveSkills )
    {
      if( ! CalculateWaitReductionSingle<DRLeaderSkillWaitReduction, DRLeaderSkillBase>(ref amount, unit, s) )
      {
        continue;
      }
    }

    return amount;
  }

  /// <summary>
  /// 係数を計算する(スキル一個分)
  /// </summary>
  /// <typeparam name="T"></typeparam>
  /// <param name="retGaugeExtension"></param>
  /// <param name="unit"></param>
  /// <param name="skill"></param>
  /// <returns></returns>
  private static bool CalculateWaitReductionSingle<T, U>(
    ref float           retAmount,
    DRDataPlayerUnitInstance unit,
    U               skill
    )
    where T: class, IDRSkillWaitReduction
    where U: class
  {
    var s = skill as T;
    if( s == null )    // タイプが違うので処理しない.
    {
      return false;
    }

    if( ! s.IsTarget(unit) )    // 対象ユニットでないので処理しない.
    {
      return false;
    }

    // A 0 from any skill makes the product 0, whatever the other skills give.
    retAmount = retAmount * s.GetAmount();
    return true;
  }

  #endregion

#region スキル基礎効果量計算

  /// <summary>
  /// スキル基礎効果量の変更量を計算する.
  /// スキル基礎効果量はリーダースキルと装備スキルの和集合
  /// </summary>
  /// <param name="unit"></param>
  /// <param name="leaderSkill"></param>
  /// <param name="equipmentSkill"></param>
  /// <returns></returns>
  public static float CalculateSkillResourceGain(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills, List<DREquipmentSkillBase> equipmentSkills)
  {
    var amount = 0f;
    // The summed gain is capped at skillResourceGainLimit; there is no lower bound.
    var skillResourceGainLimit = DRDataManager.Instance.ParameterManager.BattleParameters.skillResourceGainLimit;

    // リーダースキル
    foreach( var s in leaderSkills )
    {
      // Only DRLeaderSkillSkillResourceGain leader skills add here; the cast skips every other
      // leader type.
      if( ! CalculateSkillResourceGainSingle<DRLeaderSkillSkillResourceGain, DRLeaderSkillBase>(ref amount, unit, s) )
      {
        continue;
      }
    }

    // 装備スキル
    foreach( var s in equipmentSkills )
    {
      if( ! CalculateSkillResourceGainSingle<DREquipmentSkillSkillResourceGain, DREquipmentSkillBase>(ref amount, unit, s) )
      {
        continue;
      }
    }

    // パッシブスキル
    foreach( var s in unit.PassiveSkills )
    {
      if( ! CalculateSkillResourceGainSingle<DRLeaderSkillSkillResourceGain, DRLeaderSkillBase>(ref amount, unit, s) )
      {
        continue;
      }
    }

    if( amount > skillResourceGainLimit )
    {
      amount = skillResourceGainLimit;
    }

    return amount;
  }

  /// <summary>
  /// スキル基礎効果量を計算する(スキル一個分)
  /// </summary>
  /// <typeparam name="T"></typeparam>
  /// <param name="retGaugeExtension"></param>
  /// <param name="unit"></param>
  /// <param name="skill"></param>
  /// <returns></returns>
  private static bool CalculateSkillResourceGainSingle<T, U>(
    ref float           retAmount,
    DRDataPlayerUnitInstance unit,
    U               skill
    )
    where T: class, IDRSkillSkillResourceGain
    where U: class
  {
    var s = skill as T;
    if( s == null )    // タイプが違うので処理しない.
    {
      return false;
    }

    if( ! s.IsTarget(unit) )    // 対象ユニットでないので処理しない.
    {
      return false;
    }

    retAmount = retAmount + s.GetAmount();
    return true;
  }

#endregion

  #region 確率上昇量計算

  /// <summary>
  /// 確率上昇量を計算する.
  /// 確率上昇量はリーダースキルと装備スキルの和集合
  /// </summary>
  /// <param name="unit"></param>
  /// <param name="leaderSkill"></param>
  /// <param name="equipmentSkill"></param>
  /// <returns></returns>
  public static float CalculateRiseProbability(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills, List<DREquipmentSkillBase> equipmentSkills)
  {
    // Starts at 0 and adds each targeting skill's RiseProbability; unlike the gauge and resource
    // totals, no cap is applied.
    var ret = 0f;

    // リーダースキル
    foreach( var s in leaderSkills )
    {
      if( ! CalculateRiseProbabilitySingle<DRLeaderSkillSuperRiseProbability, DRLeaderSkillBase>(ref ret, unit, s) )
      {
        continue;
      }
    }

    // 装備スキル
    foreach( var s in equipmentSkills )
    {
      // Equipment skills count only as DREquipmentSkillSuperRiseProbability and only for units in
      // their target list.
      if( ! CalculateRiseProbabilitySingle<DREquipmentSkillSuperRiseProbability, DREquipmentSkillBase>(ref ret, unit, s) )
      {
        continue;
      }
    }

    // パッシブスキル
    foreach( var s in unit.PassiveSkills)
    {
      if( ! CalculateRiseProbabilitySingle<DRLeaderSkillSuperRiseProbability, DRLeaderSkillBase>(ref ret, unit, s) )
      {
        continue;
      }
    }

    return ret;
  }

  /// <summary>
  /// 確率の上昇量を計算する(スキル一個分)
  /// </summary>
  /// <typeparam name="T"></typeparam>
  /// <param name="retGaugeExtension"></param>
  /// <param name="unit"></param>
  /// <param name="skill"></param>
  /// <returns></returns>
  private static bool CalculateRiseProbabilitySingle<T, U>(
    ref float           ret,
    DRDataPlayerUnitInstance unit,
    U               skill
    )
    where T: class, IDRSkillRiseProbability
    where U: class
  {
    var s = skill as T;
    if( s == null )    // タイプが違うので処理しない.
    {
      return false;
    }

    if( ! s.IsTarget(unit) )    // 対象ユニットでないので処理しない.
    {
      return false;
    }

    // For equipment skills this value already includes the per-target scaling inside
    // RiseProbability.
    ret = ret + s.RiseProbability;
    return true;
  }

  #endregion

  #region スキルダメージ増加効果計算

  /// <summary>
  /// スキルダメージ増加効果を計算する.
  /// スキルダメージ増加効果はリーダースキルと装備スキルの和集合
  /// </summary>
  /// <param name="unit"></param>
  /// <param name="leaderSkill"></param>
  /// <param name="equipmentSkill"></param>
  /// <returns></returns>
  public static float CalculateIncreaseAttackSkillDamage(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills, List<DREquipmentSkillBase> equipmentSkills)
  {
    // Starts at 1 because magnifications multiply. Example: a leader skill of 1.1 and an equipment
    // skill of 2.0 give 2.2.
    var factor = 1.0f;

    // リーダースキル
    foreach( var s in leaderSkills )
    {
      if( ! CalculateIncreaseAttackSkillDamageSingle<DRLeaderSkillIncreaseAttackSkillDamage, DRLeaderSkillBase>(ref factor, unit, s) )
      {
        continue;
      }
    }

    // 装備スキル
    foreach( var s in equipmentSkills )
    {
      // Equipment skills count only as DREquipmentSkillIncreaseAttackSkillDamage and only for
      // units in their target list.
      if( ! CalculateIncreaseAttackSkillDamageSingle<DREquipmentSkillIncreaseAttackSkillDamage, DREquipmentSkillBase>(ref factor, unit, s) )
      {
        continue;
      }
    }

    // パッシブスキル
    foreach( var s in unit.PassiveSkills)
    {
      if( ! CalculateIncreaseAttackSkillDamageSingle<DRLeaderSkillIncreaseAttackSkillDamage, DRLeaderSkillBase>(ref factor, unit, s) )
      {
        continue;
      }
    }

    return factor;
  }

  /// <summary>
  /// スキルダメージ増加効果を計算する(スキル一個分)
  /// </summary>
  /// <typeparam name="T"></typeparam>
  /// <param name="retFactor"></param>
  /// <param name="unit"></param>
  /// <param name="skill"></param>
  /// <returns></returns>
  private static bool CalculateIncreaseAttackSkillDamageSingle<T, U>(
    ref float           retFactor,
    DRDataPlayerUnitInstance unit,
    U               skill
    )
    where T: class, IDRSkillIncreaseAttackSkillDamage
    where U: class
  {
    var s = skill as T;
    if( s == null )    // タイプが違うので処理しない.
    {
      return false;
    }

    if( ! s.IsTarget(unit) )    // 対象ユニットでないので処理しない.
    {
      return false;
    }

    // Magnifications multiply rather than add, and no cap is applied.
    retFactor *= s.GetAttackSkillMagnification();
    return true;
  }

  #endregion

#region private

	/// <summary>
	/// Private to this class; it selects which factor getter the single-skill helpers call.
	/// </summary>
	private enum EBuffType
	{
		Attack,				// 攻撃力バフ
    Hp,           // HPバフ
		Recover,			// 回復力バフ
	}

#endregion
}
