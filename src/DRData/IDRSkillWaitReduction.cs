/*
 * Skill contract: a unit filter plus a float wait reduction amount.
 */
namespace DRData
{
	public interface IDRSkillWaitReduction
	{
		bool IsTarget(DRDataPlayerUnitInstance unit);
		float GetAmount();
	}
}
