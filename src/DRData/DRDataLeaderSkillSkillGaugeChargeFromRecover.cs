/*
 * Loads Variable for gauge charging from recovery. It reads correction_addsub from this skill's
 * unit_leader_skills row after the base initialization and converts it with
 * DRUtility.Data.DBIntegerToFloat.
 */
using Mono.Data.Sqlite;
using System;

namespace DRData
{
	public class DRDataLeaderSkillSkillGaugeChargeFromRecover : DRDataLeaderSkill
	{
		public float Variable { get; private set; }

		public DRDataLeaderSkillSkillGaugeChargeFromRecover(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            try
			{
				DRDataLeaderSkillSkillGaugeChargeFromRecover.CommandStatementBuilder.Length = 0;
				DRDataLeaderSkillSkillGaugeChargeFromRecover.CommandStatementBuilder.Append("SELECT correction_addsub FROM unit_leader_skills WHERE id = ");
				DRDataLeaderSkillSkillGaugeChargeFromRecover.CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = databaseManager.ExecuteQuery(DRDataLeaderSkillSkillGaugeChargeFromRecover.CommandStatementBuilder.ToString());

				if ( reader.HasRows )
				{
					reader.Read();

					// Only the first row's first column is read; with no row, Variable keeps its
					// prior value.
					Variable = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(0));
				}
				else
				{

				}
				reader.Dispose();
			}
			catch ( Exception e )
			{

			}
		}
	}
}
