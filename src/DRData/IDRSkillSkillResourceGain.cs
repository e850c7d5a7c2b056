/*
 * Skill contract: a unit filter plus a float resource gain amount.
 */
namespace DRData
{
	public interface IDRSkillSkillResourceGain
	{
		bool IsTarget(DRDataPlayerUnitInstance unit);

		float GetAmount();
	}
}
