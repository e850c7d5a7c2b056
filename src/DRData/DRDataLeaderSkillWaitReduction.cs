/*
 * Loads a wait reduction amount from correction_sub_time of this skill's unit_leader_skills row
 * after the base initialization, converting it with DRUtility.Data.DBIntegerToFloat.
 */
using Mono.Data.Sqlite;
using System;

namespace DRData
{
	public class DRDataLeaderSkillWaitReduction : DRDataLeaderSkill
	{
		public float Amount { get; protected set; }

		public DRDataLeaderSkillWaitReduction(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();
			
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            try
			{
				DRDataLeaderSkillWaitReduction.CommandStatementBuilder.Length = 0;
				DRDataLeaderSkillWaitReduction.CommandStatementBuilder.Append("SELECT correction_sub_time ");
				DRDataLeaderSkillWaitReduction.CommandStatementBuilder.Append("FROM unit_leader_skills WHERE id = ");
				DRDataLeaderSkillWaitReduction.CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = databaseManager.ExecuteQuery(DRDataLeaderSkillWaitReduction.CommandStatementBuilder.ToString());
				
				// Only the first matching row is read, and no NULL check guards the column. With
				// no row, Amount keeps its prior value.
				if ( reader.HasRows )
				{
					int reader_index = 0;
					reader.Read();
					
					Amount = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(reader_index));
					reader_index += 1;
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
