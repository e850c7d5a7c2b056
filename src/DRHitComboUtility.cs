/*
 * Static combo state shared across the battle: the count, the remaining gauge seconds and the
 * gauge maximum. CountUpHitCombo and SetHitGaugeValue change the state, then ask
 * DRHitComboManager.Inst to redraw when an instance exists. DecreaseHitGauge is driven by that
 * manager's Update. SetComboBonus turns a support skill's per-element bonus into extra combo steps
 * and skill points.
 */
using UnityEngine;
using DRData;

/// <summary>
/// ヒットコンボ（ボッコ数）の共通処理。撃破やHP区切りの突破でコンボが増え、
/// コンボゲージ（残り時間）が切れるとコンボは0に戻る。
/// </summary>
public static class DRHitComboUtility
{
	/// <summary> 現在のコンボ数 </summary>
	public static int HitComboCount { get; set; }

	/// <summary> コンボゲージの残り時間（秒） </summary>
	public static float HitGauge { get; set; }

	/// <summary> コンボゲージの最大時間（秒） </summary>
	public static float HitGaugeMax { get; set; }

	/// <summary> フィーバー攻撃によるコンボボーナスを無視するか </summary>
	public static bool IsIgnoreFeverAttack { get; set; }

	static DRHitComboUtility()
	{
		HitGaugeMax = 3.0f;
	}

	/// <summary>
	/// コンボを一つ増やし、ゲージを指定割合まで満たす
	/// </summary>
	/// <param name="gaugeRate">ゲージを満たす割合（1で満タン）</param>
	public static void CountUpHitCombo(float gaugeRate = 1.0f)
	{
		// The count is capped one below ComboDisplayMaxCount. With a max of 100, the count stops
		// at 99.
		HitComboCount = Mathf.Min(HitComboCount + 1, DRConstant.ComboDisplayMaxCount - 1);
		// This never lowers the gauge. With a max of 3 and gaugeRate 0.5, a gauge of 1.0 rises to
		// 1.5, while a gauge of 2.0 stays at 2.0.
		HitGauge = Mathf.Max(HitGauge, HitGaugeMax * gaugeRate);
		if (DRHitComboManager.Inst != null)
		{
			DRHitComboManager.Inst.OnComboCountChanged();
		}
	}

	/// <summary>
	/// コンボ数は変えずにゲージだけ満タンにする
	/// </summary>
	public static void SetHitGaugeValue()
	{
		HitGauge = HitGaugeMax;
		if (DRHitComboManager.Inst != null)
		{
			DRHitComboManager.Inst.OnComboCountChanged();
		}
	}

	/// <summary>
	/// 撃破したユニットのサポートスキルによるボーナス。
	/// 撃破した敵の属性に応じてコンボ数とスキルゲージ(SC)を増やす。
	/// </summary>
	/// <param name="playerShot">撃破したショット（スキルならnull）</param>
	/// <param name="skillUser">撃破したスキルの使用者（ショットならnull）</param>
	/// <param name="element">撃破した敵の属性</param>
	/// <param name="isFever">フィーバー攻撃による撃破か</param>
	public static void SetComboBonus(DRPlayerShotBase playerShot, DRPlayerCtrl skillUser, EElement element, bool isFever)
	{
		if (isFever && IsIgnoreFeverAttack)
		{
			return;
		}

		// The shot's owner is used first. skillUser is used only when playerShot is null.
		DRPlayerCtrl playerCtrl = (playerShot != null) ? playerShot.Ctrl : skillUser;
		if (playerCtrl == null || playerCtrl.SupportSkillCtrl == null)
		{
			return;
		}

		int comboBonus = playerCtrl.SupportSkillCtrl.GetComboBonusValue(element);
		// Each bonus step is a full CountUpHitCombo, so each one refills the gauge and redraws the
		// UI. A bonus of zero or less adds nothing.
		for (int i = 0; i < comboBonus; i++)
		{
			CountUpHitCombo();
		}

		int skillResourceBonus = playerCtrl.SupportSkillCtrl.GetSkillResourceBonusValue(element);
		if (skillResourceBonus > 0)
		{
			playerCtrl.NowSPValue += skillResourceBonus;
		}
	}

	/// <summary>
	/// コンボゲージを時間で減らす。ゲージが切れたらコンボを0に戻す
	/// </summary>
	/// <returns>コンボが途切れたらtrue</returns>
	public static bool DecreaseHitGauge(float deltaTime)
	{
		// An already empty gauge does not count as a new break, so callers see true only on the
		// frame the gauge runs out.
		if (HitGauge <= 0.0f)
		{
			return false;
		}
		HitGauge -= deltaTime;
		if (HitGauge > 0.0f)
		{
			return false;
		}
		// Example: 0.1 left with a deltaTime of 0.25 goes to -0.15, which is clamped to 0 and
		// resets the count.
		HitGauge = 0.0f;
		HitComboCount = 0;
		return true;
	}
}
