/*
 * Leader skill that exposes one time value from DRDataLeaderSkillCancelDecreaseShotChangeTime
 * data. Time() casts SkillData on each call, and everything else is inherited from the base.
 */
using System.Collections.Generic;

using DRData;

public class DRLeaderSkillCancelDecreaseShotChangeTime : DRLeaderSkillBase
{
	public DRLeaderSkillCancelDecreaseShotChangeTime( DRDataPlayerUnitInstance leaderUnit,
													List< DRDataPlayerUnitInstance > allUnits,
													DRDataLeaderSkill skillData,
													bool isFriend
	)
		: base( leaderUnit, allUnits, skillData, isFriend )
	{
	}

	public float Time()
	{
		return( GetData().Time );
	}

	private DRDataLeaderSkillCancelDecreaseShotChangeTime GetData()
	{
		return ( SkillData as DRDataLeaderSkillCancelDecreaseShotChangeTime );
	}

}
