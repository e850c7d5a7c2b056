/*
 * Skill contract: a unit filter plus a float rise probability property.
 */
namespace DRData
{
	public interface IDRSkillRiseProbability
	{
		bool IsTarget(DRDataPlayerUnitInstance unit);
		float RiseProbability { get; }
	}
}
