/*
 * Leader skill that holds a group, a maximum count, an HP rate and a success rate, and decides
 * whether it triggers given the HP before the change and a use count.
 */
using System.Collections.Generic;

using DRData;

using UnityEngine;

public class DRLeaderSkillEndurance : DRLeaderSkillBase
{
	public DRLeaderSkillEndurance( DRDataPlayerUnitInstance leaderUnit,
								List< DRDataPlayerUnitInstance > allUnits,
								DRDataLeaderSkill skillData,
								bool isFriend
	)
		: base( leaderUnit, allUnits, skillData, isFriend )
	{
	}

    public int Group { get { return GetData().Group; } }

    public int MaxCount { get { return GetData().MaxCount; } }

    public float HpRate { get { return GetData().HpRate; } }

    public float SuccessRate { get { return GetData().SuccessRate; } }

	public bool CanInvoke( int prevHp, int maxHp, int count )
	{
        // All three checks must hold. The HP before the change must be at least HpRate times max
        // HP. A Random.value roll in [0,1] must be at or below SuccessRate. The data's limit must
        // not be reached for the count. Because && short-circuits, the roll is drawn only when the
        // HP check passes.
        return maxHp * HpRate <= prevHp && Random.value <= SuccessRate && !ReachLimit( count );
	}

    public bool ReachLimit( int count )
    {
        return GetData().ReachLimit( count );
    }

	private DRDataLeaderSkillEndurance GetData()
	{
		return ( SkillData as DRDataLeaderSkillEndurance );
	}
}
