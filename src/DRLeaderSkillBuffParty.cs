/*
 * Leader skill that returns its HP, attack and recover factors directly from
 * DRDataLeaderSkillBuffParty data. Unlike the leader buff, the factors are not scaled by target
 * count. The inherited target test is exposed through IDRSkillBuff.
 */
using System.Collections.Generic;

using DRData;

public class DRLeaderSkillBuffParty : DRLeaderSkillBase, IDRSkillBuff
{
	public DRLeaderSkillBuffParty(
			DRDataPlayerUnitInstance leaderUnit,
			List<DRDataPlayerUnitInstance> allUnits,
			DRDataLeaderSkill skillData,
			bool isFriend )
			: base( leaderUnit, allUnits, skillData, isFriend )
	{
	}

	public float GetFactorHP()
	{
		return ( GetData().FactorHP );
	}

	public float GetFactorAttack()
	{
		return ( GetData().FactorAttack );
	}

	public float GetFactorRecover()
	{
		return ( GetData().FactorRecover );
	}

	private DRDataLeaderSkillBuffParty GetData()
	{
		return ( SkillData as DRDataLeaderSkillBuffParty );
	}

	bool IDRSkillBuff.IsTarget( DRDataPlayerUnitInstance unit )
	{
		return ( IsTarget( unit ) );
	}
}
