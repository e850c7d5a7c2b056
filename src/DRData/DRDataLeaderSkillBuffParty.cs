/*
 * Loads the HP, attack and recovery correction factors for a party-wide buff from this skill's
 * unit_leader_skills row, after the base initialization. Each integer column passes through
 * DRUtility.Data.DBIntegerToFloat before it is stored, and the columns are read in SELECT order.
 */
using Mono.Data.Sqlite;
using System;

namespace DRData
{
	public class DRDataLeaderSkillBuffParty : DRDataLeaderSkill
	{
		public float FactorHP { get; private set; }
		public float FactorAttack { get; private set; }
		public float FactorRecover { get; private set; }

		public DRDataLeaderSkillBuffParty(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            try
			{
				DRDataLeaderSkillBuffParty.CommandStatementBuilder.Length = 0;
				DRDataLeaderSkillBuffParty.CommandStatementBuilder.Append("SELECT correction_hp , correction_attack , correction_recover ");
				DRDataLeaderSkillBuffParty.CommandStatementBuilder.Append("FROM unit_leader_skills WHERE id = ");
				DRDataLeaderSkillBuffParty.CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = databaseManager.ExecuteQuery(DRDataLeaderSkillBuffParty.CommandStatementBuilder.ToString());

				// No IsDBNull checks are made here. If reading a column throws, the catch ends
				// loading and the later factors keep their previous values.
				if ( reader.HasRows )
				{
					int reader_index = 0;
					reader.Read();

					FactorHP = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(reader_index));
					reader_index += 1;

					FactorAttack = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(reader_index));
					reader_index += 1;

					FactorRecover = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(reader_index));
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
