/*
 * Loads the HP, attack and recovery correction factors for a leader-targeted buff from the
 * unit_leader_skills row with this skill's ID. The base class initializes first, then one query
 * fills all three factors in column order.
 */
using Mono.Data.Sqlite;
using System;

namespace DRData
{
	public class DRDataLeaderSkillBuffLeader : DRDataLeaderSkill
	{
		public float FactorHP { get; private set; }
		public float FactorAttack { get; private set; }
		public float FactorRecover { get; private set; }

		public DRDataLeaderSkillBuffLeader(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            try
			{
				DRDataLeaderSkillBuffLeader.CommandStatementBuilder.Length = 0;
				DRDataLeaderSkillBuffLeader.CommandStatementBuilder.Append("SELECT correction_hp , correction_attack , correction_recover ");
				DRDataLeaderSkillBuffLeader.CommandStatementBuilder.Append("FROM unit_leader_skills WHERE id = ");
				DRDataLeaderSkillBuffLeader.CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = databaseManager.ExecuteQuery(DRDataLeaderSkillBuffLeader.CommandStatementBuilder.ToString());

				// Columns are read by advancing reader_index, so the SELECT order correction_hp,
				// correction_attack, correction_recover must match the assignments below.
				if ( reader.HasRows )
				{
					int reader_index = 0;
					reader.Read();

					// Unlike the party buff, the raw integer is stored as a float without
					// DBIntegerToFloat, and a NULL column gives 0.
					FactorHP = reader.IsDBNull(reader_index) ? 0.0f : reader.GetInt32(reader_index);
					reader_index += 1;

					FactorAttack = reader.IsDBNull(reader_index) ? 0.0f : reader.GetInt32(reader_index);
					reader_index += 1;

					FactorRecover = reader.IsDBNull(reader_index) ? 0.0f : reader.GetInt32(reader_index);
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
