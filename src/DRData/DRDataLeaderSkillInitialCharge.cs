/*
 * Declares a leader-skill type carrying a charge count, constructed from an id through the base
 * class.
 */
namespace DRData
{
	public class DRDataLeaderSkillInitialCharge : DRDataLeaderSkill
	{
		public int NumCharges { get; private set; }

		public DRDataLeaderSkillInitialCharge(long id) : base(id)
		{
		}
	}
}
