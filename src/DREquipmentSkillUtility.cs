/*
 * Combines the equipment skills in a list into battle values for one unit: stat multipliers, skill
 * gauge extension and charge, wait reduction, skill resource gain, rise probability and
 * attack-skill damage. Each public method walks the whole list and keeps only the skill subclass
 * it handles. It then filters those skills by their target test for the unit and folds their
 * values together by product or by sum. Some sums are capped by limits read from DRDataManager's
 * battle parameters. CalculateGaugeCharge calls CalculateSkillGaugeExtension on the same list so
 * that the two results stay within a shared limit.
 */
using System.Collections.Generic;

using DRData;

public static class DREquipmentSkillUtility
{
	enum EBuffType
	{
		Attack,
		Hp,
		Recover,
	}

	public static float CalculateFactorAttackForParty( DRDataPlayerUnitInstance unit, List< DREquipmentSkillBase > equipmentSkills )
	{
		return CalculateFactorForParty( unit, equipmentSkills, EBuffType.Attack );
	}
	public static float CalculateFactorRecoverForParty( DRDataPlayerUnitInstance unit, List< DREquipmentSkillBase > equipmentSkills )
	{
		return CalculateFactorForParty( unit, equipmentSkills, EBuffType.Recover );
	}
	public static float CalculateFactorHPForParty( DRDataPlayerUnitInstance unit, List< DREquipmentSkillBase > equipmentSkills )
	{
		return CalculateFactorForParty( unit, equipmentSkills, EBuffType.Hp );
	}

	/// <summary>
	/// Multiplies the chosen factor of every DREquipmentSkillBuffParty whose target test accepts
	/// the unit and skips every other skill type. Because the product starts at 1.0, an empty list
	/// or no match leaves the stat unchanged. For example, two matching skills with attack factors
	/// 1.2 and 1.5 give 1.2 × 1.5 = 1.8.
	/// </summary>
	private static float CalculateFactorForParty(
		DRDataPlayerUnitInstance unit,
		List< DREquipmentSkillBase > equipmentSkills,
		EBuffType buffType )
	{
		float factor = 1.0f;
		foreach ( var skill in equipmentSkills )
		{
			if ( !( skill is DREquipmentSkillBuffParty ) )
			{
				continue;
			}
			var skillTyped = ( skill as DREquipmentSkillBuffParty );
			if ( !skillTyped.IsTarget( unit ) )
			{
				continue;
			}
			switch( buffType )
			{
			case EBuffType.Attack:
				factor *= skillTyped.GetFactorAttack();
				break;
			case EBuffType.Hp:
				factor *= skillTyped.GetFactorHP();
				break;
			case EBuffType.Recover:
				factor *= skillTyped.GetFactorRecover();
				break;
			default:
				break;
			}
		}
		return factor;
	}

	public static float CalculateFactorAttack( DRDataPlayerUnitInstance unit, List< DREquipmentSkillBase > equipmentSkills )
	{
		return CalculateFactor( unit, equipmentSkills, EBuffType.Attack );
	}
	public static float CalculateFactorRecover( DRDataPlayerUnitInstance unit, List< DREquipmentSkillBase > equipmentSkills )
	{
		return CalculateFactor( unit, equipmentSkills, EBuffType.Recover );
	}
	public static float CalculateFactorHP( DRDataPlayerUnitInstance unit, List< DREquipmentSkillBase > equipmentSkills )
	{
		return CalculateFactor( unit, equipmentSkills, EBuffType.Hp );
	}

	/// <summary>
	/// Unlike the party version, this sums the chosen factor from 0, so the result is a bonus to
	/// add rather than a multiplier. Factors 0.1 and 0.2 give 0.3, and no match gives 0. A skill
	/// counts only when the given unit is its equipping unit, and that check comes before the type
	/// test.
	/// </summary>
	private static float CalculateFactor(
		DRDataPlayerUnitInstance unit,
		List< DREquipmentSkillBase > equipmentSkills,
		EBuffType buffType )
	{
		float factor = 0f;
		foreach ( var skill in equipmentSkills )
		{
			if ( !skill.IsEquipmentUnit(unit) )
			{
				continue;
			}

			if ( !( skill is DREquipmentSkillBuff ) )
			{
				continue;
			}
			var skillBuff = ( skill as DREquipmentSkillBuff );
			switch( buffType )
			{
			case EBuffType.Attack:
				factor += skillBuff.GetFactorAttack();
				break;

			case EBuffType.Hp:
				factor += skillBuff.GetFactorHP();
				break;

			case EBuffType.Recover:
				factor += skillBuff.GetFactorRecover();
				break;

			default:
				break;
			}
		}
		return factor;
	}

	/// <summary>
	/// Sums the amounts of every targeted DREquipmentSkillSkillGaugeExtension and caps the total at
	/// skillGaugeExtensionLimit. It then trims the total so the unit's active skill still needs at
	/// least one gauge point.
	/// </summary>
	public static int CalculateSkillGaugeExtension( DRDataPlayerUnitInstance unit, List< DREquipmentSkillBase > equipmentSkills )
	{
		int amount = 0;
		int limit = DRDataManager.Instance.ParameterManager.BattleParameters.skillGaugeExtensionLimit;
		foreach ( var skill in equipmentSkills )
		{
			if ( !( skill is DREquipmentSkillSkillGaugeExtension ) )
			{
				continue;
			}
			var skillTyped = ( skill as DREquipmentSkillSkillGaugeExtension );
			if ( !skillTyped.IsTarget( unit ) )
			{
				continue;
			}
			amount += skillTyped.GetAmount();
		}
		if (amount > limit)
		{
			amount = limit;
		}
		// With a null unit, no active skill or no GaugeRequired value, only the limit cap applies.
		if ( unit != null && unit.ActiveSkill != null )
		{
			if ( unit.ActiveSkill.GaugeRequired.HasValue )
			{
				// The required gauge falls by one for each skill level above 1. For example,
				// GaugeRequired 10 at SkillLevel 3 gives require 8. An amount of 9 then makes
				// require - amount ≤ 0, so amount becomes 7 and one point is still needed.
				int require = unit.ActiveSkill.GaugeRequired.Value - ( unit.SkillLevel - 1 );
				if ( ( require - amount ) <= 0 )
				{
					amount = require - 1;
				}
			}
		}
		return amount;
	}

	/// <summary>
	/// Sums the amounts of every targeted DREquipmentSkillSkillGaugeCharge and caps them at
	/// gaugeChargeLimit. It then trims them so that charge plus extension stays within
	/// gaugeChargePlusExtentionLimit.
	/// </summary>
	public static int CalculateGaugeCharge( DRDataPlayerUnitInstance unit, List< DREquipmentSkillBase > equipmentSkills )
	{
		int amount = 0;
		int limitExtention = DRDataManager.Instance.ParameterManager.BattleParameters.gaugeChargePlusExtentionLimit;
		int limitSkillGauge = DRDataManager.Instance.ParameterManager.BattleParameters.gaugeChargeLimit;
		foreach ( var skill in equipmentSkills )
		{
			if ( !( skill is DREquipmentSkillSkillGaugeCharge ) )
			{
				continue;
			}
			var skillTyped = ( skill as DREquipmentSkillSkillGaugeCharge );
			if ( !skillTyped.IsTarget( unit ) )
			{
				continue;
			}
			amount += skillTyped.GetAmount();
		}
		int extention = CalculateSkillGaugeExtension( unit, equipmentSkills );
		if ( amount > limitSkillGauge )
		{
			amount = limitSkillGauge;
		}
		// Extension takes priority over charge. With gaugeChargeLimit 5, a combined limit of 6,
		// extension 3 and a summed charge of 4, the charge passes the first cap, but 3 + 4 = 7 is
		// over 6, so the charge becomes 6 - 3 = 3. An extension already over the combined limit
		// floors the charge at 0.
		if ( extention + amount > limitExtention )
		{
			amount = limitExtention - extention;
			if ( amount < 0 )
			{
				amount = 0;
			}
		}
		return amount;
	}

	/// <summary>
	/// Multiplies the amounts of every targeted wait-reduction skill, starting from 1.0. Amounts
	/// 0.9 and 0.8 give 0.72, and no match gives 1.0.
	/// </summary>
	public static float CalculateWaitReduction( DRDataPlayerUnitInstance unit, List< DREquipmentSkillBase > equipmentSkills )
	{
		float amount = 1.0f;
		foreach ( var skill in equipmentSkills )
		{
			if ( !( skill is DREquipmentSkillWaitReduction ) )
			{
				continue;
			}
			var skillTyped = ( skill as DREquipmentSkillWaitReduction );
			if ( !skillTyped.IsTarget( unit ) )
			{
				continue;
			}
			amount *= skillTyped.GetAmount();
		}
		return amount;
	}

	/// <summary>
	/// Sums every targeted resource gain and caps the float total at the integer
	/// skillResourceGainLimit. No match gives 0.
	/// </summary>
	public static float CalculateSkillResourceGain( DRDataPlayerUnitInstance unit, List< DREquipmentSkillBase > equipmentSkills )
	{
		float amount = 0;
		int limit = DRDataManager.Instance.ParameterManager.BattleParameters.skillResourceGainLimit;
		foreach ( var skill in equipmentSkills )
		{
			if ( !( skill is DREquipmentSkillSkillResourceGain ) )
			{
				continue;
			}
			var skillTyped = ( skill as DREquipmentSkillSkillResourceGain );
			if ( !skillTyped.IsTarget( unit ) )
			{
				continue;
			}
			amount += skillTyped.GetAmount();
		}
		if (amount > limit)
		{
			amount = limit;
		}
		return amount;
	}

	/// <summary>
	/// Sums RiseProbability over every targeted skill of this type, with no cap.
	/// </summary>
	public static float CalculateRiseProbability( DRDataPlayerUnitInstance unit, List< DREquipmentSkillBase > equipmentSkills )
	{
		float amount = 0;
		foreach ( var skill in equipmentSkills )
		{
			if ( !( skill is DREquipmentSkillSuperRiseProbability ) )
			{
				continue;
			}
			var skillTyped = ( skill as DREquipmentSkillSuperRiseProbability );
			if ( !skillTyped.IsTarget( unit ) )
			{
				continue;
			}
			amount += skillTyped.RiseProbability;
		}
		return amount;
	}

	/// <summary>
	/// Multiplies the magnification of every targeted skill, starting from 1.0, so no match leaves
	/// damage unchanged.
	/// </summary>
	public static float CalculateIncreaseAttackSkillDamage( DRDataPlayerUnitInstance unit, List< DREquipmentSkillBase > equipmentSkills )
	{
		float factor = 1.0f;
		foreach ( var skill in equipmentSkills )
		{
			if ( !( skill is DREquipmentSkillIncreaseAttackSkillDamage ) )
			{
				continue;
			}
			var skillTyped = ( skill as DREquipmentSkillIncreaseAttackSkillDamage );
			if ( !skillTyped.IsTarget( unit ) )
			{
				continue;
			}
			factor *= skillTyped.GetAttackSkillMagnification();
		}
		return factor;
	}
}
