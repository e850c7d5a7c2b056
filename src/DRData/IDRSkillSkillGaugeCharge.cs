/*
 * Skill contract: a unit filter plus an integer gauge charge amount.
 */
namespace DRData
{
	public interface IDRSkillSkillGaugeCharge
	{
		bool IsTarget(DRDataPlayerUnitInstance unit);
		int GetAmount();
	}
}
