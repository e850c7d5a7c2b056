/*
 * Skill contract: a unit filter plus the attack-skill damage magnification it grants.
 */
namespace DRData
{
	public interface IDRSkillIncreaseAttackSkillDamage
	{
		bool IsTarget(DRDataPlayerUnitInstance unit);

		float GetAttackSkillMagnification();
	}
}
