/*
 * Skill contract: a unit filter plus an integer gauge extension amount.
 */
namespace DRData
{
	public interface IDRSkillSkillGaugeExtension
	{
		bool IsTarget(DRDataPlayerUnitInstance unit);
		int GetAmount();
	}
}
