/*
 * Computes the integer damage, recovery and shield amounts used in battle. Player attacks (shots,
 * combo shots and damage skills) on enemies, enemy special shots and barriers each build a base
 * damage, collect correction factors and a defense figure, then pass them to
 * CalculateFinalEnemyDamageFromPlayer. That method applies the element match, the multipliers, a
 * random 0–2 bonus, the defense subtraction, break handling and the minimum clamps. Damage to the
 * player mostly passes through the player's protection shield and the leader-skill reduction and
 * is floored at 1. Some paths have side effects, since each matching shield check reports its use
 * to DRShieldSkillManager. Random rolls come from UnityEngine.Random, so the same inputs can give
 * different results.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class DRDamageUtility
{
	/// <summary>
	/// Truncates the value to int, applies the player's shield for element None, then the
	/// leader-skill reduction. For example, 100 with no shield and a reduction factor of 0.8 gives
	/// 80. Any result of 0 or less becomes 1.
	/// </summary>
	public static int DeadlineDamage(float damageValue)
	{
		int damage = CalculateProtectionShieldCorrection((int)damageValue, DRData.EElement.None);
		damage = (int)((float)damage * DRLeaderSkillUtility.CalculateSkillDamageReduction(DRData.EElement.None));
		if (damage <= 0)
		{
			return 1;
		}
		return damage;
	}

	/// <summary>
	/// Collects the corrections that depend on this enemy and writes the result through the ref
	/// parameters by way of CalculateFinalEnemyDamageFromPlayer. isMinimumDamage is only ever set
	/// to true there and never reset, so the caller's starting value carries through.
	/// </summary>
	public static void PlayerShotDamage(ref int damageResult, ref bool isMinimumDamage, float damageValue, DRData.EElement shotElement, int shotDamageResistanceKind, bool isDefenseIgnoring, DRPlayerCtrl playerCtrl, DREnemyCtrlBase enemyCtrl, int minimumDamage, float damageFluctuationAmount, bool isCleanHit, bool isDamageAmplifyEnable, float fixedDamageAmount = 0f)
	{
		DRConstant.AttributeRelativeMeritsType attributeRelativeMeritsType = DRUtility.AttributeCheck(shotElement, enemyCtrl.Element);
		// Fluctuation scales the base damage before the fixed amount is added. For example, 200 ×
		// 1.1 + 5 gives 225.
		int baseDamage = (int)((float)GetPlayerShotBaseDamage(playerCtrl, damageValue, attributeRelativeMeritsType) * damageFluctuationAmount + fixedDamageAmount);
		float shieldRatio = 1f;
		// The check also reports shield use to DRShieldSkillManager before the ratio is read. A
		// reduce ratio of 0.3 leaves 0.7 of the damage.
		if (enemyCtrl.GetIsShieldAttribute(shotElement))
		{
			DRShieldSkillManager.Inst.EnemyUseShield(shotElement, enemyCtrl);
			shieldRatio = 1f - enemyCtrl.GetShieldReduceRatio(shotElement);
		}
		float killerRatio = 1f;
		// The killer bonus applies only when both equipment objects exist and the enemy's unit ID
		// is in the list. A KillerDamageRate of 0.5 gives 1.5.
		if (playerCtrl.UnitData.UserEquipment != null && playerCtrl.UnitData.UserEquipment.MasterEquipMent != null)
		{
			DRData.DRDataEquipment masterEquipment = playerCtrl.UnitData.UserEquipment.MasterEquipMent;
			if (masterEquipment.KillerTargetUnitIDList.Contains(enemyCtrl.EnemyUnitData.UnitBase.ID))
			{
				killerRatio = 1f + masterEquipment.KillerDamageRate;
			}
		}
		float cleanHitRatio = 1f;
		// The magnification applies only for a clean hit by a unit whose utmost skill is the
		// clean-hit type.
		if (isCleanHit && playerCtrl.UnitData.UtmostSkill is DRData.DRDataUtmostSkillCleanHit)
		{
			cleanHitRatio = ((DRData.DRDataUtmostSkillCleanHit)playerCtrl.UnitData.UtmostSkill).DamageMagnification;
		}
		DRData.DRDataEnemyResistanceValues resistanceValues = enemyCtrl.EnemyUnitData.ResistanceValues.Find((DRData.DRDataEnemyResistanceValues data) => data.Kind == shotDamageResistanceKind);
		float amplifyAlpha = 1f;
		float amplifyBeta = 1f;
		// Alpha scales the outgoing damage and beta scales the enemy's defense, but only while the
		// amplify field is enabled for this shot.
		if (isDamageAmplifyEnable)
		{
			amplifyAlpha = enemyCtrl.DamageAmplifyFieldCoefficientAlpha;
			amplifyBeta = enemyCtrl.DamageAmplifyFieldCoefficientBeta;
		}
		int damage = (int)((float)baseDamage * cleanHitRatio * amplifyAlpha);
		// When defense is not ignored, it is halved if the shot element has the advantage, then
		// scaled by beta and reduced by the enemy's DefenceDownRatio inside GetEnemyDefense.
		int targetDefense = isDefenseIgnoring ? 0 : GetEnemyDefense(enemyCtrl, GetEnemyAttributeDefenseCorrection(enemyCtrl.Element, shotElement) * amplifyBeta);
		float shieldCorrection = shieldRatio;
		// The support bonus is looked up by the enemy's element and added to 1, so 0.2 gives 1.2.
		float supportCorrection = 1f + playerCtrl.SupportSkillCtrl.GetDamageBonusValue(enemyCtrl.Element);
		float killerEquipmentCorrection = killerRatio;
		float damageResistanceCorrection = (resistanceValues != null) ? resistanceValues.ResistanceRate : 1f;
		int minimumDamageValue = minimumDamage;
		DRData.EElement attackElement = shotElement;
		DRData.EElement targetElement = enemyCtrl.Element;
		// Passing enemyCtrl turns on break handling. The special-shot and barrier paths leave it
		// null.
		CalculateFinalEnemyDamageFromPlayer(ref damageResult, ref isMinimumDamage, damage, targetDefense, shieldCorrection, supportCorrection, killerEquipmentCorrection, damageResistanceCorrection, minimumDamageValue, attackElement, targetElement, enemyCtrl);
	}

	/// <summary>
	/// Follows the enemy path, but with no shield, support or killer corrections.
	/// breakableShotDamageRatio also scales the damage, and defense comes from the shot without any
	/// DefenceDownRatio.
	/// </summary>
	public static void PlayerShotDamageEnemySpecialShot(ref int damageResult, ref bool isMinimumDamage, float damageValue, float breakableShotDamageRatio, DRData.EElement shotElement, int shotDamageResistanceKind, bool isDefenseIgnoring, DRPlayerCtrl playerCtrl, DREnemySpecialShot enemyShot, int minimumDamage, float damageFluctuationAmount, bool isCleanHit, bool isDamageAmplifyEnable, float fixedDamageAmount = 0f)
	{
		DRConstant.AttributeRelativeMeritsType attributeRelativeMeritsType = DRUtility.AttributeCheck(shotElement, enemyShot.Element);
		int baseDamage = (int)((float)GetPlayerShotBaseDamage(playerCtrl, damageValue, attributeRelativeMeritsType) * damageFluctuationAmount + fixedDamageAmount);
		float cleanHitRatio = 1f;
		if (isCleanHit && playerCtrl.UnitData.UtmostSkill is DRData.DRDataUtmostSkillCleanHit)
		{
			cleanHitRatio = ((DRData.DRDataUtmostSkillCleanHit)playerCtrl.UnitData.UtmostSkill).DamageMagnification;
		}
		DRData.DRDataEnemyResistanceValues resistanceValues = enemyShot.GetResistanceValues().Find((DRData.DRDataEnemyResistanceValues data) => data.Kind == shotDamageResistanceKind);
		float amplifyAlpha = 1f;
		float amplifyBeta = 1f;
		if (isDamageAmplifyEnable)
		{
			amplifyAlpha = enemyShot.DamageAmplifyFieldCoefficientAlpha;
			amplifyBeta = enemyShot.DamageAmplifyFieldCoefficientBeta;
		}
		// Example: base 200, clean hit 1.5, alpha 1, ratio 0.5 gives 150.
		int damage = (int)((float)baseDamage * cleanHitRatio * amplifyAlpha * breakableShotDamageRatio);
		int targetDefense = isDefenseIgnoring ? 0 : GetEnemySpecialShotDefense(enemyShot, GetEnemyAttributeDefenseCorrection(enemyShot.Element, shotElement) * amplifyBeta);
		float shieldCorrection = 1f;
		float supportCorrection = 1f;
		float killerEquipmentCorrection = 1f;
		float damageResistanceCorrection = (resistanceValues != null) ? resistanceValues.ResistanceRate : 1f;
		int minimumDamageValue = minimumDamage;
		DRData.EElement attackElement = shotElement;
		DRData.EElement targetElement = enemyShot.Element;
		CalculateFinalEnemyDamageFromPlayer(ref damageResult, ref isMinimumDamage, damage, targetDefense, shieldCorrection, supportCorrection, killerEquipmentCorrection, damageResistanceCorrection, minimumDamageValue, attackElement, targetElement);
	}

	/// <summary>
	/// The base damage uses merits None, and both elements passed on are the same value. The
	/// minimum-damage flag is discarded, and only the damage is returned.
	/// </summary>
	public static int PlayerShotDamageEnemyBarrier(float damageValue, float barrierDamageRatio, bool isDefenseIgnoring, DRPlayerCtrl playerCtrl, int minimumDamage, DREnemyBarrierManager.BarrierObject barrier, float damageFluctuationAmount, bool isCleanHit, bool isDamageAmplifyEnable, float fixedDamageAmount = 0f)
	{
		int baseDamage = (int)((float)GetPlayerShotBaseDamage(playerCtrl, damageValue, DRConstant.AttributeRelativeMeritsType.None) * damageFluctuationAmount + fixedDamageAmount);
		float cleanHitRatio = 1f;
		if (isCleanHit && playerCtrl.UnitData.UtmostSkill is DRData.DRDataUtmostSkillCleanHit)
		{
			cleanHitRatio = ((DRData.DRDataUtmostSkillCleanHit)playerCtrl.UnitData.UtmostSkill).DamageMagnification;
		}
		float amplifyAlpha = 1f;
		float amplifyBeta = 1f;
		// Barriers without a collision controller keep both amplify factors at 1.
		if (isDamageAmplifyEnable && barrier.CollisionCtrl != null)
		{
			amplifyAlpha = barrier.CollisionCtrl.DamageAmplifyFieldCoefficientAlpha;
			amplifyBeta = barrier.CollisionCtrl.DamageAmplifyFieldCoefficientBeta;
		}
		int damage = (int)((float)baseDamage * cleanHitRatio * amplifyAlpha * barrierDamageRatio);
		// The barrier's raw defense is scaled by beta and truncated. No element halving applies
		// here.
		int targetDefense = isDefenseIgnoring ? 0 : ((int)((float)barrier.Defense * amplifyBeta));
		float shieldCorrection = 1f;
		float supportCorrection = 1f;
		float killerEquipmentCorrection = 1f;
		float damageResistanceCorrection = 1f;
		int minimumDamageValue = minimumDamage;
		DRData.EElement shotElement = DRData.EElement.Fire;
		DRData.EElement targetElement = DRData.EElement.Fire;
		int damageResult = 0;
		bool isMinimumDamage = false;
		CalculateFinalEnemyDamageFromPlayer(ref damageResult, ref isMinimumDamage, damage, targetDefense, shieldCorrection, supportCorrection, killerEquipmentCorrection, damageResistanceCorrection, minimumDamageValue, shotElement, targetElement);
		return damageResult;
	}

	/// <summary>
	/// The three combo variants differ only in where the defense comes from. This one goes through
	/// GetEnemyDefense, so the enemy's DefenceDownRatio applies. The special-shot and barrier
	/// variants use their raw Defense.
	/// </summary>
	public static int PlayerComboShotDamage(float damageValue, DREnemyCtrlBase enemyCtrl, int firePlayerRank, int minimumDamage)
	{
		return GetPlayerComboShotDamage(damageValue, firePlayerRank, GetEnemyDefense(enemyCtrl), minimumDamage);
	}

	public static int PlayerComboShotDamageEnemySpecialShot(float damageValue, DREnemySpecialShot enemyShot, int firePlayerRank, int minimumDamage)
	{
		return GetPlayerComboShotDamage(damageValue, firePlayerRank, enemyShot.Defense, minimumDamage);
	}

	public static int PlayerComboShotDamageEnemyBarrier(float damageValue, DREnemyBarrierManager.BarrierObject barrier, int firePlayerRank, int minimumDamage)
	{
		return GetPlayerComboShotDamage(damageValue, firePlayerRank, barrier.Defense, minimumDamage);
	}

	/// <summary>
	/// The base comes from attack and the skill master. Defense is halved on element advantage and
	/// then may be rewritten by the modifier flags. The shield still applies to battle-item skills,
	/// but the killer and support bonuses do not. The minimum comes from skillMaster.DamageMin.
	/// </summary>
	public static int PlayerSkillDamage(DRPlayerCtrl playerCtrl, DRData.DRDataActiveSkillActionPlayerDamage skillMaster, float baseDamageBonusCorrection, DREnemyCtrlBase enemyCtrl, bool isBattleItemSkill)
	{
		int playerDamageSkillBaseDamage = GetPlayerDamageSkillBaseDamage(playerCtrl, skillMaster, baseDamageBonusCorrection);
		int baseDefense = GetEnemyDefense(enemyCtrl, GetEnemyAttributeDefenseCorrection(enemyCtrl.Element, skillMaster.Element));
		int defense = 0;
		// The defense is computed before this call so that modifier flag 0 can override it to 0.
		// Flags 1 and 2 replace the damage outright.
		playerDamageSkillBaseDamage = CheckPlayerDamageSkillModifier(playerCtrl, skillMaster, playerDamageSkillBaseDamage, baseDefense, out defense);
		float shieldRatio = 1f;
		if (enemyCtrl.GetIsShieldAttribute(skillMaster.Element))
		{
			DRShieldSkillManager.Inst.EnemyUseShield(skillMaster.Element, enemyCtrl);
			shieldRatio = 1f - enemyCtrl.GetShieldReduceRatio(skillMaster.Element);
		}
		float killerRatio = 1f;
		float supportRatio = 1f;
		if (!isBattleItemSkill)
		{
			if (playerCtrl.UnitData.UserEquipment != null && playerCtrl.UnitData.UserEquipment.MasterEquipMent != null)
			{
				DRData.DRDataEquipment masterEquipment = playerCtrl.UnitData.UserEquipment.MasterEquipMent;
				if (masterEquipment.KillerTargetUnitIDList.Contains(enemyCtrl.EnemyUnitData.UnitBase.ID))
				{
					killerRatio = 1f + masterEquipment.KillerDamageRate;
				}
			}
			supportRatio = 1f + playerCtrl.SupportSkillCtrl.GetDamageBonusValue(enemyCtrl.Element);
		}
		DRData.DRDataEnemyResistanceValues resistanceValues = enemyCtrl.EnemyUnitData.ResistanceValues.Find((DRData.DRDataEnemyResistanceValues data) => data.Kind == skillMaster.DamageResistanceKind);
		int damage = playerDamageSkillBaseDamage;
		int targetDefense = defense;
		float shieldCorrection = shieldRatio;
		float supportCorrection = supportRatio;
		float killerEquipmentCorrection = killerRatio;
		float damageResistanceCorrection = (resistanceValues != null) ? resistanceValues.ResistanceRate : 1f;
		int minimumDamage = skillMaster.DamageMin;
		DRData.EElement attackElement = skillMaster.Element;
		DRData.EElement targetElement = enemyCtrl.Element;
		int damageResult = 0;
		bool isMinimumDamage = false;
		CalculateFinalEnemyDamageFromPlayer(ref damageResult, ref isMinimumDamage, damage, targetDefense, shieldCorrection, supportCorrection, killerEquipmentCorrection, damageResistanceCorrection, minimumDamage, attackElement, targetElement, enemyCtrl);
		return damageResult;
	}

	/// <summary>
	/// Same skill pipeline as PlayerSkillDamage, aimed at a special shot, with shield, support and
	/// killer fixed at 1 and no break handling.
	/// </summary>
	public static int PlayerSkillDamageSpecialShot(DRPlayerCtrl playerCtrl, DRData.DRDataActiveSkillActionPlayerDamage skillMaster, float baseDamageBonusCorrection, DREnemySpecialShot targetEnemyShot)
	{
		int playerDamageSkillBaseDamage = GetPlayerDamageSkillBaseDamage(playerCtrl, skillMaster, baseDamageBonusCorrection);
		int baseDefense = GetEnemySpecialShotDefense(targetEnemyShot, GetEnemyAttributeDefenseCorrection(targetEnemyShot.Element, skillMaster.Element));
		int defense = 0;
		playerDamageSkillBaseDamage = CheckPlayerDamageSkillModifier(playerCtrl, skillMaster, playerDamageSkillBaseDamage, baseDefense, out defense);
		DRData.DRDataEnemyResistanceValues resistanceValues = targetEnemyShot.GetResistanceValues().Find((DRData.DRDataEnemyResistanceValues data) => data.Kind == skillMaster.DamageResistanceKind);
		int damage = playerDamageSkillBaseDamage;
		int targetDefense = defense;
		float shieldCorrection = 1f;
		float supportCorrection = 1f;
		float killerEquipmentCorrection = 1f;
		float damageResistanceCorrection = (resistanceValues != null) ? resistanceValues.ResistanceRate : 1f;
		int minimumDamage = skillMaster.DamageMin;
		DRData.EElement attackElement = skillMaster.Element;
		DRData.EElement targetElement = targetEnemyShot.Element;
		int damageResult = 0;
		bool isMinimumDamage = false;
		CalculateFinalEnemyDamageFromPlayer(ref damageResult, ref isMinimumDamage, damage, targetDefense, shieldCorrection, supportCorrection, killerEquipmentCorrection, damageResistanceCorrection, minimumDamage, attackElement, targetElement);
		return damageResult;
	}

	/// <summary>
	/// Uses the barrier's raw defense (flag 0 can still zero it), leaves every multiplier at 1 and
	/// passes the same element for both sides.
	/// </summary>
	public static int PlayerSkillDamageEnemyBarrier(DRPlayerCtrl playerCtrl, DRData.DRDataActiveSkillActionPlayerDamage skillMaster, float baseDamageBonusCorrection, DREnemyBarrierManager.BarrierObject barrier)
	{
		int playerDamageSkillBaseDamage = GetPlayerDamageSkillBaseDamage(playerCtrl, skillMaster, baseDamageBonusCorrection);
		int defense = 0;
		playerDamageSkillBaseDamage = CheckPlayerDamageSkillModifier(playerCtrl, skillMaster, playerDamageSkillBaseDamage, barrier.Defense, out defense);
		int damageResult = 0;
		bool isMinimumDamage = false;
		CalculateFinalEnemyDamageFromPlayer(ref damageResult, ref isMinimumDamage, playerDamageSkillBaseDamage, defense, 1f, 1f, 1f, 1f, skillMaster.DamageMin, DRData.EElement.Fire, DRData.EElement.Fire);
		return damageResult;
	}

	/// <summary>
	/// Accepts either a damage skill or a decrease skill. Any other type keeps element None and
	/// zero amounts, so the damage is 0 and comes out as 1.
	/// </summary>
	public static int EnemySkillDamage(DRData.DRDataActiveSkillActionEnemy skillMaster, DRData.DREnemyBattleInfo userEnemyBattleInfo)
	{
		DRData.DRDataActiveSkillActionEnemyDamage damageSkill = skillMaster as DRData.DRDataActiveSkillActionEnemyDamage;
		DRData.DRDataActiveSkillActionEnemyDecreaseSkill decreaseSkill = skillMaster as DRData.DRDataActiveSkillActionEnemyDecreaseSkill;
		DRData.EElement element = DRData.EElement.None;
		float amount = 0f;
		float amountFactor = 0f;
		if (damageSkill != null)
		{
			element = damageSkill.Element;
			amount = damageSkill.AmountChainless;
			amountFactor = damageSkill.AmountChainlessFactor;
		}
		else if (decreaseSkill != null)
		{
			element = decreaseSkill.Element;
			amount = decreaseSkill.AmountChainless;
			amountFactor = decreaseSkill.AmountChainlessFactor;
		}
		// The factor scales the enemy's attack and the flat amount is added. For example, 1.5 ×
		// 100 + 20 gives 170 before the shield.
		int damage = CalculateProtectionShieldCorrection((int)(amountFactor * (float)userEnemyBattleInfo.Attack + amount), element);
		damage = (int)((float)damage * DRLeaderSkillUtility.CalculateSkillDamageReduction(element));
		if (damage <= 0)
		{
			damage = 1;
		}
		return damage;
	}

	public static int EnemyCoopSkillDamage(int coopNum, DRData.DRDataActiveSkillActionEnemyDamage skillMaster, DRData.DREnemyBattleInfo userEnemyBattleInfo)
	{
		// The whole expression is nullable and unwrapped with .Value, so a null operand throws
		// InvalidOperationException. Example: base 1.0, attack 100, coopNum 3, factor 0.2 gives
		// 100 + 60 = 160.
		int baseDamage = (int)(skillMaster.AmountChainBase * (float)userEnemyBattleInfo.Attack + ((float)coopNum * (float)userEnemyBattleInfo.Attack * skillMaster.AmountChainFactor)).Value;
		int damage = CalculateProtectionShieldCorrection(baseDamage, skillMaster.Element);
		damage = (int)((float)damage * DRLeaderSkillUtility.CalculateSkillDamageReduction(skillMaster.Element));
		if (damage <= 0)
		{
			damage = 1;
		}
		return damage;
	}

	/// <summary>
	/// A null shotMaster leaves the amounts at 0, which ends at 1. When isEnabledElement is false,
	/// both the shield and the leader-skill reduction are skipped.
	/// </summary>
	public static int EnemyShotDamage(DRData.DRDataShot shotMaster, DRData.DREnemyBattleInfo userEnemyBattleInfo, bool isEnabledElement = true)
	{
		DRData.EElement element = DRData.EElement.None;
		float amount = 0f;
		float levelRatio = 0f;
		if (shotMaster != null)
		{
			element = shotMaster.Element;
			amount = shotMaster.Damage;
			levelRatio = shotMaster.DamageLevelRatio;
		}
		int damage = 0;
		int correctedDamage = 0;
		if (isEnabledElement)
		{
			// The level scales the shot. For example, damage 50 with a level ratio of 2 at level
			// 10 gives 70.
			correctedDamage = CalculateProtectionShieldCorrection((int)(amount + levelRatio * (float)userEnemyBattleInfo.Level), element);
			damage = (int)((float)correctedDamage * DRLeaderSkillUtility.CalculateSkillDamageReduction(element));
		}
		else
		{
			correctedDamage = (int)(amount + levelRatio * (float)userEnemyBattleInfo.Level);
			damage = correctedDamage;
		}
		if (damage <= 0)
		{
			damage = 1;
		}
		return damage;
	}

	/// <summary>
	/// Ratio mode returns maxHp × percentage. Otherwise: percentage × Recovery × (1 + support
	/// ratio) × leader ratio + flat. For example, 0.5 × 200 × 1.1 × 1.2 + 10 gives 142.
	/// </summary>
	public static int PlayerSkillRecovery(DRPlayerCtrl playerCtrl, DRData.DRDataActiveSkillActionPlayerHeal skillMaster, int maxHp, float leaderSkillRatio)
	{
		if (skillMaster.AmountType == DRData.EAmountType.Ratio)
		{
			return (int)((float)maxHp * skillMaster.RecoverPercentage);
		}
		return (int)(skillMaster.RecoverPercentage * ((float)playerCtrl.UnitData.Recovery * (1f + playerCtrl.SupportSkillCtrl.UnitCorrectionSumRatio)) * leaderSkillRatio + skillMaster.Recover);
	}

	/// <summary>
	/// Same formula as the heal overload, read from a shield skill master.
	/// </summary>
	public static int PlayerSkillRecovery(DRPlayerCtrl playerCtrl, DRData.DRDataActiveSkillActionPlayerShield skillMaster, int maxHp, float leaderSkillRatio)
	{
		if (skillMaster.AmountType == DRData.EAmountType.Ratio)
		{
			return (int)((float)maxHp * skillMaster.RecoverPercentage);
		}
		return (int)(skillMaster.RecoverPercentage * ((float)playerCtrl.UnitData.Recovery * (1f + playerCtrl.SupportSkillCtrl.UnitCorrectionSumRatio)) * leaderSkillRatio + skillMaster.Recover);
	}

	/// <summary>
	/// Same formula again, read from a damage skill master, so a damage skill can carry a recovery
	/// amount.
	/// </summary>
	public static int PlayerSkillRecovery(DRPlayerCtrl playerCtrl, DRData.DRDataActiveSkillActionPlayerDamage skillMaster, int maxHp, float leaderSkillRatio)
	{
		if (skillMaster.AmountType == DRData.EAmountType.Ratio)
		{
			return (int)((float)maxHp * skillMaster.RecoverPercentage);
		}
		return (int)(skillMaster.RecoverPercentage * ((float)playerCtrl.UnitData.Recovery * (1f + playerCtrl.SupportSkillCtrl.UnitCorrectionSumRatio)) * leaderSkillRatio + skillMaster.Recover);
	}

	/// <summary>
	/// Ratio mode takes a fraction of maxHp. Otherwise AmountChainless is a flat amount, truncated.
	/// </summary>
	public static int EnemySkillRecovery(DRData.DRDataActiveSkillActionEnemyHeal skillMaster, int maxHp)
	{
		if (skillMaster.AmountType == DRData.EAmountType.Ratio)
		{
			return (int)((float)maxHp * skillMaster.AmountChainless);
		}
		return (int)skillMaster.AmountChainless;
	}

	public static int EnemyCoopSkillRecovery(DRData.DRDataActiveSkillActionEnemyHeal skillMaster, int maxHp, int coopNum)
	{
		// Base and factor are each truncated before use, so a factor of 0.5 adds nothing. Example:
		// base 2, factor 3, coopNum 4 gives 14.
		int amount = (int)skillMaster.AmountChainBase.Value + (int)skillMaster.AmountChainFactor.Value * coopNum;
		if (skillMaster.AmountType == DRData.EAmountType.Ratio)
		{
			// In ratio mode the amount is capped at 10 and used as a whole multiplier of maxHp.
			// The 14 above becomes 10, giving 10 × maxHp.
			amount = ((amount > 10) ? 10 : amount);
			return maxHp * amount;
		}
		return amount;
	}

	public static int EnemyCoopSkillShield(DRData.DRDataActiveSkillActionEnemyShield skillMaster, int coopNum)
	{
		int baseAmount = (int)skillMaster.AmountChainBase.Value;
		// If AmountChainFactor is null, the product is null and .Value throws. The factor product
		// is truncated only after multiplying, unlike in EnemyCoopSkillRecovery.
		float? factorAmount = skillMaster.AmountChainFactor * (float)coopNum;
		return baseAmount + (int)factorAmount.Value;
	}

	/// <summary>
	/// Party ratio = party buff × leader attack ratio × friend attack ratio, and attack = unit
	/// Attack × ratio + flat buff. Example: 100 × (1.2 × 1.1 × 1.0) + 10 = 142, then × bullet power
	/// 1.5 = 213, plus 0–2.
	/// </summary>
	private static int GetPlayerShotBaseDamage(DRPlayerCtrl playerCtrl, float bulletPower, DRConstant.AttributeRelativeMeritsType advantage)
	{
		float partyAttackRatio = playerCtrl.ReceivedSkillEffect.BuffPartyAttack;
		float buffAttack = playerCtrl.ReceivedSkillEffect.BuffAttack;
		partyAttackRatio *= playerCtrl.ReceivedLeaderSkillEffect.LeaderBuffPartyHpRatio.Attack;
		partyAttackRatio *= playerCtrl.ReceivedLeaderSkillEffect.FriendBuffPartyHpRatio.Attack;
		float attack = (float)playerCtrl.UnitData.Attack * partyAttackRatio + buffAttack;
		int damage = (int)(attack * bulletPower) + GetRandomDamageCorrection();
		// The weakness array is indexed by the unit's sort order. The reinforce bonus is withheld
		// only when that slot is flagged and the shot lacks element advantage.
		bool isWeaknessWithoutAdvantage = DRReinforceAttackManager.Inst.GetWeakness()[playerCtrl.NowSortOrder] && !(advantage == DRConstant.AttributeRelativeMeritsType.Advantage);
		if (!isWeaknessWithoutAdvantage)
		{
			damage = CalculateReinforceAttackCorrecion(damage, playerCtrl.NowSortOrder);
		}
		return damage;
	}

	/// <summary>
	/// Uses every unit in RefPlayerCtrls. Their average level times damageValue is scaled by the
	/// firing unit's rank ratio, then a rank bonus summed over all units is added and the defense
	/// is subtracted. No random roll or element match applies.
	/// </summary>
	private static int GetPlayerComboShotDamage(float damageValue, int firePlayerRank, int defense, int minimumDamage)
	{
		List<DRData.DRDataPlayerUnitInstance> units = new List<DRData.DRDataPlayerUnitInstance>();
		foreach (DRPlayerCtrl refPlayerCtrl in DRPlayerManager.Inst.RefPlayerCtrls)
		{
			units.Add(refPlayerCtrl.UnitData);
		}
		int levelSum = 0;
		int rankBonus = 0;
		for (int i = 0; i < units.Count; i++)
		{
			levelSum += units[i].Level;
			// Ranks outside 1–5 add no bonus, and a firePlayerRank outside 1–5 keeps the ratio at
			// 1.
			switch (units[i].Rank)
			{
			case 1:
				rankBonus += 3;
				break;
			case 2:
				rankBonus += 7;
				break;
			case 3:
				rankBonus += 12;
				break;
			case 4:
				rankBonus += 18;
				break;
			case 5:
				rankBonus += 25;
				break;
			}
		}
		// Example: levels 10, 20, 30 average 20, × 2 = 40. Fire rank 3 gives 44. Ranks 1, 2, 3 add
		// 22 for 66, and defense 16 leaves 50.
		float damage = (float)levelSum / (float)units.Count * damageValue;
		float rankRatio = 1f;
		switch (firePlayerRank)
		{
		case 1:
			rankRatio = 1f;
			break;
		case 2:
			rankRatio = 1.05f;
			break;
		case 3:
			rankRatio = 1.1f;
			break;
		case 4:
			rankRatio = 1.15f;
			break;
		case 5:
			rankRatio = 1.2f;
			break;
		}
		damage = damage * rankRatio + (float)rankBonus;
		damage -= (float)defense;
		int result = (int)damage;
		// A result at or below the minimum becomes the minimum, and a minimum of 0 or less becomes
		// 1. A negative result above a negative minimum is left unchanged.
		if (result <= minimumDamage)
		{
			result = minimumDamage;
			result = ((result <= 0) ? 1 : result);
		}
		return result;
	}

	/// <summary>
	/// Uses the same attack build as shot damage, without the random bonus. (AmountFactor × attack
	/// + AmountFixed) × rate, truncated.
	/// </summary>
	private static int GetPlayerDamageSkillBaseDamage(DRPlayerCtrl playerCtrl, DRData.DRDataActiveSkillActionPlayerDamage skillMaster, float rate)
	{
		float partyAttackRatio = playerCtrl.ReceivedSkillEffect.BuffPartyAttack;
		float buffAttack = playerCtrl.ReceivedSkillEffect.BuffAttack;
		partyAttackRatio *= playerCtrl.ReceivedLeaderSkillEffect.LeaderBuffPartyHpRatio.Attack;
		partyAttackRatio *= playerCtrl.ReceivedLeaderSkillEffect.FriendBuffPartyHpRatio.Attack;
		float attack = (float)playerCtrl.UnitData.Attack * partyAttackRatio + buffAttack;
		return (int)((skillMaster.AmountFactor * attack + skillMaster.AmountFixed) * rate);
	}

	/// <summary>
	/// Flag 0 zeroes the defense. Flag 1 scales by the current HP ratio and returns before flag 2
	/// is checked, and flag 2 scales by the lost HP ratio. Both add the unit's raw Attack. Indexes
	/// 0 to 2 are read.
	/// </summary>
	private static int CheckPlayerDamageSkillModifier(DRPlayerCtrl playerCtrl, DRData.DRDataActiveSkillActionPlayerDamage skillMaster, int totalDamage, int baseDefense, out int defense)
	{
		defense = baseDefense;
		if (skillMaster.ModifierFlags != null)
		{
			if (skillMaster.ModifierFlags[0])
			{
				defense = 0;
			}
			if (skillMaster.ModifierFlags[1])
			{
				DRPlayerManager playerManager = DRPlayerManager.Inst;
				float playerHP = playerManager.PlayerHP;
				// Example: HP 600 of 1000, factor 2, damage 500, Attack 100 gives 0.6 × 2 × 500 +
				// 100 = 700. A missing factor counts as 1.
				float hpRatio = ((playerHP != 0f) ? (playerHP / playerManager.PlayerHPMax) : 0f);
				float factor = (skillMaster.FactorHPHigh.HasValue ? skillMaster.FactorHPHigh.Value : 1f);
				return (int)(hpRatio * factor * (float)totalDamage + (float)playerCtrl.UnitData.Attack);
			}
			if (skillMaster.ModifierFlags[2])
			{
				DRPlayerManager playerManager = DRPlayerManager.Inst;
				float lostHp = playerManager.PlayerHPMax - playerManager.PlayerHP;
				// Example: HP 250 of 1000 gives a lost ratio of 0.75, so low HP strengthens this
				// variant.
				float lostHpRatio = ((lostHp != 0f) ? (lostHp / playerManager.PlayerHPMax) : 0f);
				float factor = (skillMaster.FactorHPLow.HasValue ? skillMaster.FactorHPLow.Value : 1f);
				return (int)(lostHpRatio * factor * (float)totalDamage + (float)playerCtrl.UnitData.Attack);
			}
		}
		return totalDamage;
	}

	private static int GetRandomDamageCorrection()
	{
		// The integer overload excludes the upper bound, so this returns 0, 1 or 2.
		return UnityEngine.Random.Range(0, 3);
	}

	/// <summary>
	/// Defense is halved when the attack element has the advantage and is otherwise unchanged.
	/// </summary>
	private static float GetEnemyAttributeDefenseCorrection(DRData.EElement targetElement, DRData.EElement attackElement)
	{
		DRConstant.AttributeRelativeMeritsType merits = DRUtility.AttributeCheck(attackElement, targetElement);
		if (merits == DRConstant.AttributeRelativeMeritsType.Advantage)
		{
			return 0.5f;
		}
		return 1f;
	}

	private static int GetEnemyDefense(DREnemyCtrlBase enemy, float otherFactorDefenceRatio = 1f)
	{
		// Example: defense 100, advantage 0.5, DefenceDownRatio 0.2 gives 40.
		return (int)((float)enemy.EnemyBattleInfo.Defense * otherFactorDefenceRatio * (1f - enemy.DefenceDownRatio));
	}

	private static int GetEnemySpecialShotDefense(DREnemySpecialShot shot, float otherFactorDefenceRatio = 1f)
	{
		return (int)((float)shot.Defense * otherFactorDefenceRatio);
	}

	/// <summary>
	/// Advantage multiplies by AttributeCriticalRate. Disadvantage multiplies by
	/// AttributeReduceRate unless a leader skill ignores it. Any other match leaves the damage
	/// unchanged.
	/// </summary>
	private static int CalculateAttributeDamageCorrection(int damage, DRData.EElement shotElement, DRData.EElement targetElement)
	{
		DRConstant.AttributeRelativeMeritsType merits = DRUtility.AttributeCheck(shotElement, targetElement);
		switch (merits)
		{
		case DRConstant.AttributeRelativeMeritsType.Advantage:
			damage = (int)((float)damage * DRConstant.AttributeCriticalRate);
			break;
		case DRConstant.AttributeRelativeMeritsType.Disadvantage:
			damage = (DRPlayerManager.Inst.HasLeaderSkillIgnoreDamageDisadvantage ? damage : (int)((float)damage * DRConstant.AttributeReduceRate));
			break;
		}
		return damage;
	}

	private static int CalculateProtectionShieldCorrection(int damage, DRData.EElement attackElement)
	{
		// Each matching check reports shield use to DRShieldSkillManager, so calling this counts
		// as a use.
		bool isShieldAttribute = DRPlayerManager.Inst.GetIsShieldAttribute(attackElement);
		if (isShieldAttribute)
		{
			DRShieldSkillManager.Inst.PlayerUseShield(attackElement);
			float reduceRatio = 1f - DRPlayerManager.Inst.GetShieldReduceRatio(attackElement);
			return (int)((float)damage * reduceRatio);
		}
		return damage;
	}

	private static int CalculateReinforceAttackCorrecion(int damage, int playerIdx)
	{
		// Only a positive rate applies, and it replaces the multiplier rather than adding to it.
		// For example, 1.3 turns 200 into 260.
		bool hasReinforceAttack = DRPlayerManager.Inst.GetReinforceAttackRate(playerIdx) > 0f;
		if (hasReinforceAttack)
		{
			return (int)((float)damage * DRPlayerManager.Inst.GetReinforceAttackRate(playerIdx));
		}
		return damage;
	}

	/// <summary>
	/// Order matters here. The multipliers come before the random bonus and the defense
	/// subtraction, so defense is never scaled. Break handling sees the damage after defense.
	/// Example, neutral element: 100 × 0.7 × 1.2 = 84, +1 = 85, −30 defense = 55.
	/// </summary>
	public static void CalculateFinalEnemyDamageFromPlayer(ref int damageResult, ref bool isMinimumDamage, int baseDamage, int targetDefense, float shieldCorrection, float supportCorrection, float killerEquipmentCorrection, float damageResistanceCorrection, int minimumDamage, DRData.EElement shotElement, DRData.EElement targetElement, DREnemyCtrlBase enemy = null)
	{
		int damage = CalculateAttributeDamageCorrection(baseDamage, shotElement, targetElement);
		damage = (int)((float)damage * shieldCorrection * supportCorrection * killerEquipmentCorrection * damageResistanceCorrection);
		damage += GetRandomDamageCorrection();
		damage -= targetDefense;
		if (enemy != null)
		{
			damage = enemy.CalcDamageAtBreak(damage);
		}
		// A value at or below the minimum is replaced by the minimum after its own element
		// correction, so advantage can lift the floor. Either clamp sets the flag.
		if (damage <= minimumDamage)
		{
			isMinimumDamage = true;
			damage = CalculateAttributeDamageCorrection(minimumDamage, shotElement, targetElement);
		}
		if (damage <= 0)
		{
			isMinimumDamage = true;
			damage = 1;
		}
		damageResult = damage;
	}
}
