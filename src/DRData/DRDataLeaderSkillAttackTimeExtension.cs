/*
 * Loads one leader skill's extra attack time. After the base initialization, it queries the
 * unit_leader_skills row matching ID for correction_extra_time and converts that integer into
 * Amount through DRUtility.Data.DBIntegerToFloat.
 */
using Mono.Data.Sqlite;
using System;

namespace DRData
{
	public class DRDataLeaderSkillAttackTimeExtension : DRDataLeaderSkill
	{
		public float Amount { get; protected set; }

		public DRDataLeaderSkillAttackTimeExtension(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            try
			{
				// Resetting the static builder to length zero drops any earlier statement text
				// before this query is built.
				DRDataLeaderSkillAttackTimeExtension.CommandStatementBuilder.Length = 0;
				DRDataLeaderSkillAttackTimeExtension.CommandStatementBuilder.Append("SELECT correction_extra_time ");
				DRDataLeaderSkillAttackTimeExtension.CommandStatementBuilder.Append("FROM unit_leader_skills WHERE id = ");
				DRDataLeaderSkillAttackTimeExtension.CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = databaseManager.ExecuteQuery(DRDataLeaderSkillAttackTimeExtension.CommandStatementBuilder.ToString());

				// Only the first matching row is read; with no row, Amount keeps its prior value.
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
