/*
 * Leader skill that exposes a minimum and maximum HP ratio and a minimum and maximum attack from
 * DRDataLeaderSkillBuffPartyHpRatio data. It reads them by casting SkillData on each call, and
 * target selection comes entirely from the base.
 */
using System.Collections.Generic;

using DRData;

public class DRLeaderSkillBuffPartyHpRatio : DRLeaderSkillBase
{
	public DRLeaderSkillBuffPartyHpRatio(
			DRDataPlayerUnitInstance leaderUnit,
			List<DRDataPlayerUnitInstance> allUnits,
			DRDataLeaderSkill skillData,
			bool isFriend )
			: base( leaderUnit, allUnits, skillData, isFriend )
	{
	}

	public float GetMinHpRatio()
	{
		return ( GetData().MinHp );
	}

	public float GetMaxHpRatio()
	{
		return ( GetData().MaxHp );
	}

	public float GetMinAttack()
	{
		return ( GetData().MinAttack );
	}

	public float GetMaxAttack()
	{
		return ( GetData().MaxAttack );
	}

	private DRDataLeaderSkillBuffPartyHpRatio GetData()
	{
		return ( SkillData as DRDataLeaderSkillBuffPartyHpRatio );
	}
}
