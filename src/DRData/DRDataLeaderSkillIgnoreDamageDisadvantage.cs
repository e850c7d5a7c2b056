/*
 * Declares a leader skill with no columns of its own; its initialization only runs the base
 * class's loading.
 */
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataLeaderSkillIgnoreDamageDisadvantage : DRDataLeaderSkill
	{
		public DRDataLeaderSkillIgnoreDamageDisadvantage(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

		}
	}
}
