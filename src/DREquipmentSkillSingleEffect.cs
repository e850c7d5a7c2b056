/*
 * Holds one unit's combined equipment-skill effects as a value type.
 * DREquipmentSkillManager.IsEnabledSkill fills it by reference and treats buffs and damage
 * increase as active above 1, gauge amounts above 0 and the wait-time factor below 1.
 */
using UnityEngine;

/// <summary>
/// As a struct, new() leaves every field at zero, not at the neutral 1 used by the multipliers.
/// </summary>
public struct DREquipmentSkillSingleEffect
{
  public float BuffPartyAttack { get; set; }            // パーティユニットの攻撃力バフ
  public float BuffPartyHp { get; set; }                // パーティユニットのHPバフ
  public float BuffPartyRecover { get; set; }           // パーティユニットの回復力バフ

  public float BuffAttack { get; set; }                 // 攻撃力バフ.
  public float BuffHp { get; set; }                     // HPバフ.
  public float BuffRecover { get; set; }                // 回復量バフ.

  public int SkillGaugeCharge { get; set; }             // スキルゲージを増減させる
  public int SkillRequireReduction { get; set; }        // スキル所要ゲージを減少させる
  public float SkillSuperRiseProbability { get; set; }  // クリティカル率を増減させる
  public float SkillDamageIncrease { get; set; }        // 与ダメージ増加
  public float GainSpByHeartResource { get; set; }      // 回復量に応じてスキルゲージ増加
  public float WaitTimeReduction { get; set; }          // スキルターン短縮
}
