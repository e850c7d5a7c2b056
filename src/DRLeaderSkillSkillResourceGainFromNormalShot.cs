using System.Collections.Generic;

using DRData;

/// <summary>
/// Leader skill that exposes a Variable amount and two flags from
/// DRDataLeaderSkillSkillGaugeChargeFromNormalShot data. IsEffectiveLeader and IsEffectiveMember
/// return those flags as stored, and every accessor casts SkillData on each call.
/// </summary>
public class DRLeaderSkillSkillResourceGainFromNormalShot : DRLeaderSkillBase
{
	public DRLeaderSkillSkillResourceGainFromNormalShot(
			DRDataPlayerUnitInstance leaderUnit,
			List< DRDataPlayerUnitInstance > allUnits,
			DRDataLeaderSkill skillData,
			bool isFriend )
			: base( leaderUnit, allUnits, skillData, isFriend )
	{
	}

	public float GetAmount()
	{
		return ( GetData().Variable );
	}

    public bool IsEffectiveLeader()
    {
        return( GetData().IsEffectiveLeader );
    }
    public bool IsEffectiveMember()
    {
        return( GetData().IsEffectiveMember );
    }

	private DRDataLeaderSkillSkillGaugeChargeFromNormalShot GetData()
	{
		return ( SkillData as DRDataLeaderSkillSkillGaugeChargeFromNormalShot );
	}
}
