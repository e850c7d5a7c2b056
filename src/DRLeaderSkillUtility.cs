/*
 * Turns a list of leader skill objects into numeric modifiers for one unit. Each calculation walks
 * the list and keeps only entries of one concrete leader skill subclass, found with an `as` cast.
 * Most then filter by IsTarget or IsLeader, and some also by the friend flag. Ratios are
 * multiplied starting from 1, and additive bonuses are summed starting from 0; some sums are
 * clamped to limits read from DRDataManager's BattleParameters. A few methods read the global
 * DRPlayerManager.Inst.LeaderSkillList instead of a passed list. CalculateGaugeCharge calls
 * CalculateSkillGaugeExtension so both share one combined cap, and InvokeNormalShotSkillCharge
 * applies values already stored on each controller's ReceivedLeaderSkillEffect.
 */
using System.Collections.Generic;
using DRData;


public static class DRLeaderSkillUtility
{
	/// <summary>
	/// Selects which getter the switch in CalculateFactor and CalculateFactorForLeader reads; the
	/// default branches leave the accumulator unchanged.
	/// </summary>
	private enum EBuffType
	{
		Attack = 0,
		Hp = 1,
		Recover = 2,
	}

	// 各ステータス上昇効果の倍率を取得
	public static float CalculateFactorAttack(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		return CalculateFactor(unit, leaderSkills, EBuffType.Attack);
	}
	public static float CalculateFactorRecover(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		return CalculateFactor(unit, leaderSkills, EBuffType.Recover);
	}
	public static float CalculateFactorHP(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		return CalculateFactor(unit, leaderSkills, EBuffType.Hp);
	}
	// 上昇効果倍率の算出共通処理
	private static float CalculateFactor(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills, DRLeaderSkillUtility.EBuffType buffType)
	{
		// Starts at 1 so factors multiply. For example, matching party buffs of 1.2 and 1.5 give
		// 1.8, and an empty list or no matching skills gives 1.0.
		float value = 1.0f;
 
		foreach (DRLeaderSkillBase ls in leaderSkills) {
			// Only DRLeaderSkillBuffParty entries contribute; every other skill type is skipped
			// before the target check.
			DRLeaderSkillBuffParty lsUpState = ls as DRLeaderSkillBuffParty;
			if (lsUpState == null)
				continue;

			if (!lsUpState.IsTarget(unit))
				continue;

			switch (buffType) {
			case DRLeaderSkillUtility.EBuffType.Attack:
				value *= lsUpState.GetFactorAttack();
				break;
			case DRLeaderSkillUtility.EBuffType.Hp:
				value *= lsUpState.GetFactorHP();
				break;
			case DRLeaderSkillUtility.EBuffType.Recover:
				value *= lsUpState.GetFactorRecover();
				break;
			default:
				break;
			}
		}

		return value;
	}

	public static float CalculateFactorAttackForLeader(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		return CalculateFactorForLeader(unit, leaderSkills, EBuffType.Attack);
	}
	public static float CalculateFactorRecoverForLeader(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		return CalculateFactorForLeader(unit, leaderSkills, EBuffType.Recover);
	}
	public static float CalculateFactorHPForLeader(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		return CalculateFactorForLeader(unit, leaderSkills, EBuffType.Hp);
	}
	private static float CalculateFactorForLeader(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills, DRLeaderSkillUtility.EBuffType buffType)
	{
		// Leader-only buffs are summed from 0 rather than multiplied. For example, matching values
		// of 0.1 and 0.2 give 0.3, and no matching skill gives 0.
		float value = 0;
		foreach (DRLeaderSkillBase ls in leaderSkills) {
			// Only skills whose leader is this unit count, and unlike the party version there is
			// no IsTarget check.
			if (!ls.IsLeader(unit))
				continue;

			DRLeaderSkillBuffLeader lsUpState = ls as DRLeaderSkillBuffLeader;
			if (lsUpState == null)
				continue;

			switch (buffType) {
			case DRLeaderSkillUtility.EBuffType.Attack:
				value += lsUpState.GetFactorAttack();
				break;
			case DRLeaderSkillUtility.EBuffType.Hp:
				value += lsUpState.GetFactorHP();
				break;
			case DRLeaderSkillUtility.EBuffType.Recover:
				value += lsUpState.GetFactorRecover();
				break;
			default:
				break;
			}
				
		}
		return value;
	}

	// ダメージ軽減を算出
	public static float CalculateSkillDamageReduction(DRData.EElement element)
	{
		// Every DRLeaderSkillDamageReduction in the global list multiplies in its per-element
		// reduction, with no unit or friend filtering; with none the result stays 1.0.
		float value = 1.0f;

		foreach (DRLeaderSkillBase ls in DRPlayerManager.Inst.LeaderSkillList) {
			DRLeaderSkillDamageReduction lsReduct = ls as DRLeaderSkillDamageReduction;
			if (lsReduct == null)
				continue;
			value *= lsReduct.CalculationReduction(element);
		}

		return (value);
	}

	/// <summary>
	/// 与えられた意思をもったユニットに対するスキルゲージ増加補助効果の値を取得する。
	/// </summary>
	public static int CalculateSkillGaugeExtension(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		int extension = 0;

		// The cap comes from shared battle parameters, so it is the same for every unit.
		int extensionLimit = DRDataManager.Instance.ParameterManager.BattleParameters.skillGaugeExtensionLimit;

		// スキルゲージ増加補助効果加算
		foreach (DRLeaderSkillBase ls in leaderSkills) {
			DRLeaderSkillSkillGaugeExtension lsGaugeExt = ls as DRLeaderSkillSkillGaugeExtension;
			if (lsGaugeExt == null)
				continue;

			if (!lsGaugeExt.IsTarget(unit))
				continue;

			extension += lsGaugeExt.GetAmount();
		}

		// 　リミットを超えていたら制限する
		if (extension > extensionLimit) {
			extension = extensionLimit;
		}
		// ゲージを使い切ってしまう場合はその最大値も制限する
		if (unit != null && unit.ActiveSkill != null) {
			if (unit.ActiveSkill.GaugeRequired.HasValue) {
				// The usable room is GaugeRequired minus skill levels above 1. For example,
				// GaugeRequired 10 at SkillLevel 3 gives 8, so an extension of 8 or more is cut to
				// 7, keeping it below that room.
				int extensionMax = unit.ActiveSkill.GaugeRequired.Value - (unit.SkillLevel - 1/* スキルレベルの最小値は1*/);
				if (extensionMax - extension <= 0) {
					extension = extensionMax - 1;
				}
			}
		}

		return extension;
	}

	/// <summary>
	/// 与えられた意思をもったユニットに対するゲージ上昇量を取得する。
	/// </summary>
	public static int CalculateGaugeCharge(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		int charge = 0;

		int increaseLimit = DRDataManager.Instance.ParameterManager.BattleParameters.gaugeChargePlusExtentionLimit;
		int chargeLimit = DRDataManager.Instance.ParameterManager.BattleParameters.gaugeChargeLimit;

		// スキルゲージ増加補助効果加算
		foreach (DRLeaderSkillBase ls in leaderSkills) {
			DRLeaderSkillSkillGaugeCharge lsGaugeCh = ls as DRLeaderSkillSkillGaugeCharge;
			if (lsGaugeCh == null)
				continue;

			if (!lsGaugeCh.IsTarget(unit))
				continue;

			charge += lsGaugeCh.GetAmount();
		}

		// ゲージ増加 + スキルレベルアップによるゲージ増加効果 が上昇量上限を超えないように
		int extension = DRLeaderSkillUtility.CalculateSkillGaugeExtension(unit, leaderSkills);

		// 　増加量リミットを超えていたら制限する
		if (charge > chargeLimit) {
			charge = chargeLimit;
		}
		// 上限を超えてたら制限する
		if (extension + charge > increaseLimit) {
			charge = increaseLimit - extension;
			if (charge < 0)
				charge = 0;
		}

		return charge;
	}

	/// <summary>
	/// 与えられた意思をもったユニットに対するCTの減少率を取得する。
	/// </summary>
	public static float CalculateWaitReduction(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		// Multiplier starting at 1, so two matching skills of 0.9 give 0.81.
		float reduction = 1.0f;

		// CT減少加算
		foreach (DRLeaderSkillBase ls in leaderSkills) {
			DRLeaderSkillWaitReduction lsWaitReduction = ls as DRLeaderSkillWaitReduction;
			if (lsWaitReduction == null)
				continue;

			if (!lsWaitReduction.IsTarget(unit))
				continue;

			reduction *= lsWaitReduction.GetAmount();
		}

		return reduction;
	}


	/// <summary>
	/// スキル習得スキル値加算倍率
	/// </summary>
	public static float CalculateSkillResourceGain(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		float skill_resource_gain = 0.0f;
		int skillResourceGainLimit = DRDataManager.Instance.ParameterManager.BattleParameters.skillResourceGainLimit;

		foreach (DRLeaderSkillBase leaderSkill in leaderSkills) {
			DRLeaderSkillSkillResourceGain LeaderSkillSkillResourceGain = leaderSkill as DRLeaderSkillSkillResourceGain;
			if (LeaderSkillSkillResourceGain == null)
				continue;

			if (!LeaderSkillSkillResourceGain.IsTarget(unit))
				continue;

			skill_resource_gain += LeaderSkillSkillResourceGain.GetAmount();
		}

		// The float sum is compared against an int limit from the battle parameters and clamped to
		// it.
		if (skill_resource_gain > skillResourceGainLimit) {
			skill_resource_gain = skillResourceGainLimit;
		}

		return (skill_resource_gain);
	}

	/// <summary>
	/// 体力回復スキル値加算計算
	/// </summary>
	public static float CalculateHPResourceGain(float Amount, DRPlayerCtrl[] playerCtrls, List<DRLeaderSkillBase> leaderSkills)
	{
		float now_hp_resource = 0.0f;
		float total_resource = 0.0f;
		// Sums the party's recovery over all controllers: base Recovery scaled by (1 + support
		// ratio) and the party recover factor, plus the flat leader bonus. For example, 100 × 1.2
		// × 1.5 + 10 gives 190.
		foreach (var playerCtrl in playerCtrls) {
			float unit_re_cover = playerCtrl.UnitData.Recovery * (1 + playerCtrl.SupportSkillCtrl.UnitCorrectionSumRatio);
			float part_buff_recover = playerCtrl.ReceivedLeaderSkillEffect.BuffPartyRecover;
			float leader_buff_recover = playerCtrl.ReceivedLeaderSkillEffect.BuffLeaderRecover;
			total_resource += (unit_re_cover * part_buff_recover) + leader_buff_recover;
		}

		// Every HP resource gain skill contributes, with no target or friend check. For example,
		// Amount 0.5, skill amount 0.1, TargetCount 2 and a party total of 190 add 19.
		foreach (var leaderSkill in leaderSkills) {
			float ApplyAmount = 1.0f;
			int target_count = 0;
			DRLeaderSkillHPResourceGain hp_resource_gain = leaderSkill as DRLeaderSkillHPResourceGain;
			if (hp_resource_gain == null)
				continue;
			ApplyAmount = hp_resource_gain.GetAmount();
			target_count = hp_resource_gain.TargetCount;
			float ResourceAmount = Amount * ApplyAmount * target_count * total_resource;
			now_hp_resource += ResourceAmount;
		}
		return now_hp_resource;
	}

	/// <summary>
	/// 必殺発生率確率加算
	/// </summary>
	public static float CalculateRiseProbability(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		// Matching rise probabilities are added with no cap; no match gives 0.
		float riseProbability = 0;
		foreach (DRLeaderSkillBase leaderSkill in leaderSkills) {

			DRLeaderSkillSuperRiseProbability leaderSkillSuperRiseProbability = leaderSkill as DRLeaderSkillSuperRiseProbability;
			if (leaderSkillSuperRiseProbability == null)
				continue;

			if (!leaderSkillSuperRiseProbability.IsTarget(unit))
				continue;

			riseProbability += leaderSkillSuperRiseProbability.RiseProbability;
		}

		return(riseProbability);
	}

	/// <summary>
	/// 攻撃タイプの必殺威力アップ
	/// </summary>
	public static float CalculateIncreaseAttackSkillDamage(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills)
	{
		// Matching attack-skill magnifications multiply from 1.
		float value = 1.0f;
		foreach (DRLeaderSkillBase leaderSkill in leaderSkills) {
			DRLeaderSkillIncreaseAttackSkillDamage increaseAttackSkillDamage = leaderSkill as DRLeaderSkillIncreaseAttackSkillDamage;
			if (increaseAttackSkillDamage == null)
				continue;

			if (!increaseAttackSkillDamage.IsTarget(unit))
				continue;

			value *= increaseAttackSkillDamage.GetAttackSkillMagnification();
		}

		return(value);
	}

	/// <summary>
	/// 通常ショットでゲージ上昇をうながすリーダースキルが存在するか
	/// </summary>
	public static bool CalculateNormalShotSkillChargePresenter(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills, bool IsFriendSkill)
	{
		bool IsNormalShotPresenter = false;
		foreach (DRLeaderSkillBase leaderSkill in leaderSkills) {
			// Own and friend leader skills are evaluated separately through this flag.
			if( leaderSkill.IsFriendSkill != IsFriendSkill )
				continue;

			DRLeaderSkillSkillResourceGainFromNormalShot ResourceGainFromNormalShot = leaderSkill as DRLeaderSkillSkillResourceGainFromNormalShot;
			if (ResourceGainFromNormalShot == null)
				continue;

			// No IsTarget check applies here; the result is true if any matching skill has this
			// unit as its leader.
			if (leaderSkill.IsLeader(unit)) {
				IsNormalShotPresenter = true;
			}
		}

		return(IsNormalShotPresenter);
	}

	/// <summary>
	/// 通常ショット時のゲージ上昇量
	/// </summary>
	public static float CalculateNormalShotSkillCharge(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills, bool IsFriendSkill)
	{
		float value = 0;
		foreach (DRLeaderSkillBase leaderSkill in leaderSkills) {
			if( leaderSkill.IsFriendSkill != IsFriendSkill )
				continue;

			DRLeaderSkillSkillResourceGainFromNormalShot ResourceGainFromNormalShot = leaderSkill as DRLeaderSkillSkillResourceGainFromNormalShot;
			if (ResourceGainFromNormalShot == null)
				continue;

			if (!ResourceGainFromNormalShot.IsTarget(unit))
				continue;

			// Whether the leader or the member effectiveness applies depends on IsLeader. The
			// value is overwritten, not summed, so the last qualifying skill in list order wins,
			// and a failed check keeps the earlier value.
			if (ResourceGainFromNormalShot.IsLeader(unit)) {
				if (ResourceGainFromNormalShot.IsEffectiveLeader()) {
					value = ResourceGainFromNormalShot.GetAmount();
				}
			} else {
				if (ResourceGainFromNormalShot.IsEffectiveMember()) {
					value = ResourceGainFromNormalShot.GetAmount();
				}
			}
		}

		return(value);
	}

	/// <summary>
	/// 通常ショット時にゲージ上昇を促す
	/// </summary>
	public static void InvokeNormalShotSkillCharge(DRPlayerCtrl leader, DRPlayerCtrl[] party, float delte_active_time)
	{
		// The own leader's charge takes precedence, and friend charge applies only when it is
		// absent, so both never apply in one call. The gain scales with elapsed time; for example,
		// a charge of 2 over 0.5 adds 1 to NowSPValue, and non-positive charges are skipped.
		if (leader.ReceivedLeaderSkillEffect.IsLeaderNormalShotSkillChargePresenter) {
			for (int i = 0; i < party.Length; i++) {
				if (0 < party[i].ReceivedLeaderSkillEffect.LeaderNormalShotSkillCharge) {
					party[i].NowSPValue += party[i].ReceivedLeaderSkillEffect.LeaderNormalShotSkillCharge * delte_active_time;
				}
			}
		} else {
			if (leader.ReceivedLeaderSkillEffect.IsFriendNormalShotSkillChargePresenter) {
				for (int i = 0; i < party.Length; i++) {
					if (0 < party[i].ReceivedLeaderSkillEffect.FriendNormalShotSkillCharge) {
						party[i].NowSPValue += party[i].ReceivedLeaderSkillEffect.FriendNormalShotSkillCharge * delte_active_time;
					}
				}
			}
		}
	}

	public static DRLeaderSkillSingleEffect.DRBuffPartyHpRatioEffect CalculateFactorForPartyHpRatio(DRDataPlayerUnitInstance unit, List<DRLeaderSkillBase> leaderSkills, bool IsFriendSkill)
	{
		// These defaults are returned unchanged, with Enable false, when no skill matches. Attack
		// is never changed below.
		DRLeaderSkillSingleEffect.DRBuffPartyHpRatioEffect effect = new DRLeaderSkillSingleEffect.DRBuffPartyHpRatioEffect();
		effect.Enable = false;
		effect.Attack = 1.0f;
		effect.MinHp = 1.0f;
		effect.MaxHp = 1.0f;
		effect.MinAtk = 1.0f;
		effect.MaxAtk = 1.0f;
		foreach (DRLeaderSkillBase ls in leaderSkills) {
			if (ls.IsFriendSkill != IsFriendSkill)
				continue;

			DRLeaderSkillBuffPartyHpRatio lsUpState = ls as DRLeaderSkillBuffPartyHpRatio;
			if (lsUpState == null)
				continue;

			if (!lsUpState.IsTarget(unit))
				continue;

			// Each matching skill overwrites all four ranges, so the last match in list order
			// decides the effect rather than any combination.
			effect.Enable = true;
			effect.MinHp = lsUpState.GetMinHpRatio();
			effect.MaxHp = lsUpState.GetMaxHpRatio();
			effect.MinAtk = lsUpState.GetMinAttack();
			effect.MaxAtk = lsUpState.GetMaxAttack();
		}
		return effect;
	}

	/// <summary>
	/// 有効時間の取得
	/// </summary>
	public static float EffectTimeForDecreaseShotChangeTime()
	{
		float time = 0;

		// Reads the global list and adds the times of every matching skill; with none the result
		// is 0.
		foreach (DRLeaderSkillBase leaderSkill in DRPlayerManager.Inst.LeaderSkillList) {
			DRLeaderSkillCancelDecreaseShotChangeTime ls = leaderSkill as DRLeaderSkillCancelDecreaseShotChangeTime;
			if (ls == null)
				continue;

			time += ls.Time();
		}

		return (time);
	}

	/// <summary>
	/// スキルゲージ増減の無効化
	/// </summary>
	public static bool HasLeaderSkillIgnoreDamageDisadvantage()
	{
		bool IsGaugeStabilization = false;

		// Returns true as soon as one skill of this type exists in the global list, with no unit
		// or friend filtering.
		foreach (DRLeaderSkillBase leaderSkill in DRPlayerManager.Inst.LeaderSkillList) {
			DRLeaderSkillIgnoreDamageDisadvantage lsGaugeStabilization = leaderSkill as DRLeaderSkillIgnoreDamageDisadvantage;
			if (lsGaugeStabilization == null)
				continue;

			IsGaugeStabilization = true;
			break;
		}

		return (IsGaugeStabilization);
	}
}
