/*
 * Skill contract: a unit filter plus HP, attack and recover factors.
 */
namespace DRData
{
	public interface IDRSkillBuff
	{
		bool IsTarget(DRDataPlayerUnitInstance unit);

		float GetFactorHP();

		float GetFactorAttack();

		float GetFactorRecover();
	}
}
