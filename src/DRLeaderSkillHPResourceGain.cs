/*
 * Leader skill whose amount is the Variable value of DRDataLeaderSkillRecoverFromSkillResouce
 * data, read by casting SkillData on each call. Target handling comes from the base.
 */
using DRData;

using System.Collections.Generic;

public class DRLeaderSkillHPResourceGain : DRLeaderSkillBase
{
	public DRLeaderSkillHPResourceGain( DRDataPlayerUnitInstance leaderUnit,
										List< DRDataPlayerUnitInstance > allUnits,
										DRDataLeaderSkill skillData,
										bool isFriend
	) : base( leaderUnit, allUnits, skillData, isFriend )
	{
	}

	public float GetAmount()
	{
		return ( GetData().Variable );
	}

	private DRDataLeaderSkillRecoverFromSkillResouce GetData()
	{
		return ( SkillData as DRDataLeaderSkillRecoverFromSkillResouce );
	}
}
