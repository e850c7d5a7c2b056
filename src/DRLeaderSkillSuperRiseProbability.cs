using System.Collections.Generic;

using DRData;

/// <summary>
/// Leader skill whose rise probability grows with the number of target units, exposed with the
/// inherited target test through IDRSkillRiseProbability.
/// </summary>
public class DRLeaderSkillSuperRiseProbability : DRLeaderSkillBase, IDRSkillRiseProbability
{
	public DRLeaderSkillSuperRiseProbability(
			DRDataPlayerUnitInstance leaderUnit,
			List< DRDataPlayerUnitInstance > allUnits,
			DRDataLeaderSkill skillData,
			bool isFriend )
			: base( leaderUnit, allUnits, skillData, isFriend )
	{
	}

	public float RiseProbability
	{
		get
		{
			var skillData = GetData();
			if ( skillData == null )
			{
				return 0.0f;
			}
			// RiseProbabilityMin 0.1 and RiseProbabilityFactor 0.05 with 4 targets give 0.1 + 0.2
			// = 0.3. Data of another type makes the cast null, which yields 0.
			return skillData.RiseProbabilityMin + skillData.RiseProbabilityFactor * TargetCount;
		}
	}

	private DRDataLeaderSkillSuperRiseProbability GetData()
	{
		return ( SkillData as DRDataLeaderSkillSuperRiseProbability );
	}

	bool IDRSkillRiseProbability.IsTarget( DRDataPlayerUnitInstance unit )
	{
		return ( IsTarget( unit ) );
	}
}
