using UnityEngine;



/// <summary>
/// A value type: copies are separate, so a changed copy must be stored back to take effect.
/// </summary>
public struct DRSkillSingleEffect
{

	/// <summary>
	/// 編成味方加算増減値
	/// </summary>
	public float BuffPartyAttack { get; set; }

	/// <summary>
	/// 編成味方体増減値
	/// </summary>
	public float BuffPartyHp { get; set; }

	/// <summary>
	/// 編成味方回復素増減値
	/// </summary>
	public float BuffPartyRecover { get; set; }
	/// <summary>
	/// プレイヤー本体、味方の加算増減値
	/// </summary>
	public float BuffAttack { get; set; }
	/// <summary>
	/// プレイヤー本体、味方の体増減値
	/// </summary>
	public float BuffHp { get; set; }
	/// <summary>
	/// プレイヤー本体、味方の素増減値
	/// </summary>
	public float BuffRecover { get; set; }

	/// <summary>
	/// スキルゲージチャージ増減値
	/// </summary>
	public int SkillGaugeCharge { get; set; }
	/// <summary>
	/// スキル発動に必要なチャージ減少値
	/// </summary>
	public int SkillRequireReduction { get; set; }
	/// <summary>
	/// 超スキル発生率増減値
	/// </summary>
	public float SkillSuperRiseProbability { get; set; }
	/// <summary>
	/// プレイヤーのスキルによる与ダメージ増減値
	/// </summary>
	public float SkillDamageIncrease { get; set; }

	/// <summary>
	/// 効果範囲外の敵を倒したら魂リソースに置き換えて獲得できる数パーセント指定
	/// </summary>
	public float GainSpByHeartResource{ get; set; }

	/// <summary>
	/// ハートガチャ等のウェイトタイムの減少値
	/// </summary>
	public float WaitTimeReduction { get; set; }
}
