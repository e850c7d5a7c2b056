/*
 * Leader skill that returns the attack-skill damage magnification from its data. It exposes the
 * inherited target test through IDRSkillIncreaseAttackSkillDamage.
 */
using System.Collections.Generic;

using DRData;

public class DRLeaderSkillIncreaseAttackSkillDamage : DRLeaderSkillBase, IDRSkillIncreaseAttackSkillDamage
{
	public DRLeaderSkillIncreaseAttackSkillDamage(
			DRDataPlayerUnitInstance leaderUnit,
			List<DRDataPlayerUnitInstance> allUnits,
			DRDataLeaderSkill skillData,
			bool isFriend )
			: base( leaderUnit, allUnits, skillData, isFriend )
	{ }

	public float GetAttackSkillMagnification()
	{
		return ( GetData().AttackSkillMagnification );
	}

	private DRDataLeaderSkillIncreaseAttackSkillDamage GetData()
	{
		return ( SkillData as DRDataLeaderSkillIncreaseAttackSkillDamage );
	}

	/// <summary>
	/// Forwarding keeps interface callers on the same target list that was built at construction.
	/// </summary>
	bool IDRSkillIncreaseAttackSkillDamage.IsTarget( DRDataPlayerUnitInstance unit )
	{
		return ( IsTarget( unit ) );
	}
}
