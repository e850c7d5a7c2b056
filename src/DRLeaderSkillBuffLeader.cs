/*
 * Leader skill whose attack, HP and recover factors grow with the number of target units, exposed
 * through IDRSkillBuff.
 */
using System;
using System.Collections.Generic;

using DRData;

public class DRLeaderSkillBuffLeader : DRLeaderSkillBase, IDRSkillBuff
{
	public DRLeaderSkillBuffLeader(
			DRDataPlayerUnitInstance leaderUnit,
			List<DRDataPlayerUnitInstance> allUnits,
			DRDataLeaderSkill skillData,
			bool isFriend )
			: base( leaderUnit, allUnits, skillData, isFriend )
	{ }

	public float GetFactorAttack()
	{
		// Each factor is the data value times the target count. A FactorAttack of 0.1 with 3
		// targets yields 0.3, and with no targets every factor is 0.
		return ( GetData().FactorAttack * TargetUnitList.Count );
	}

	public float GetFactorHP()
	{
		return ( GetData().FactorHP * TargetUnitList.Count );
	}

	public float GetFactorRecover()
	{
		return ( GetData().FactorRecover * TargetUnitList.Count );
	}

	private DRDataLeaderSkillBuffLeader GetData()
	{
		return ( SkillData as DRDataLeaderSkillBuffLeader );
	}

	bool IDRSkillBuff.IsTarget( DRDataPlayerUnitInstance unit )
	{
		return ( IsTarget( unit ) );
	}
}
