/*
 * Leader skill that turns a reduction percentage, which grows with the target count, into a damage
 * multiplier for the elements flagged in its data.
 */
using System.Collections.Generic;

using DRData;

public class DRLeaderSkillDamageReduction : DRLeaderSkillBase
{
	public DRLeaderSkillDamageReduction(
			DRDataPlayerUnitInstance leaderUnit,
			List< DRDataPlayerUnitInstance > allUnits,
			DRDataLeaderSkill skillData,
			bool isFriend )
			: base( leaderUnit, allUnits, skillData, isFriend )
	{
	}

	public float CalculationReduction( EElement element )
	{
		var skill = GetData();
		if ( !skill.ReductionElementFlags[ ( int )element - 1 ] )
		{
			return ( 1f );
		}
		// ReductionMin 10, ReductionFactor 5 and 4 targets give 30 percent, so the multiplier is
		// (100 - 30) / 100 = 0.7. An element whose flag is not set returns 1, meaning no
		// reduction.
		float reduction = skill.ReductionMin + skill.ReductionFactor * TargetCount;
		reduction = ( 100f - reduction ) / 100f;
		// A reduction over 100% is clamped to 0, the full reduction.
		reduction = reduction < 0f ? 0f : reduction;
		return ( reduction );
	}

	private DRDataLeaderSkillDamageReduction GetData()
	{
		return ( SkillData as DRDataLeaderSkillDamageReduction );
	}
}
