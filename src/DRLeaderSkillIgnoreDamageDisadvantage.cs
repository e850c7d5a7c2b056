/*
 * Leader skill that adds no public members to the base. Target selection and the skill id come
 * from DRLeaderSkillBase, and its private accessor only casts SkillData to
 * DRDataLeaderSkillIgnoreDamageDisadvantage.
 */
using System.Collections.Generic;

using UnityEngine;

using DRData;

public class DRLeaderSkillIgnoreDamageDisadvantage : DRLeaderSkillBase
{
    public DRLeaderSkillIgnoreDamageDisadvantage(
            DRDataPlayerUnitInstance leaderUnit,
            List< DRDataPlayerUnitInstance > allUnits,
            DRDataLeaderSkill skillData,
            bool isFriend )
        : base( leaderUnit, allUnits, skillData, isFriend )
    {
    }
    private DRDataLeaderSkillIgnoreDamageDisadvantage GetData()
    {
        return( SkillData as DRDataLeaderSkillIgnoreDamageDisadvantage );
    }
}
