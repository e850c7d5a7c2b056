/*
 * Loads a whole-number skill gauge extension amount from correction_addsub of this skill's
 * unit_leader_skills row, after the base initialization. The value is converted with
 * DRUtility.Data.DBIntegerToFloat.
 */
using Mono.Data.Sqlite;
using System;
using UnityEngine;

namespace DRData
{
	public class DRDataLeaderSkillSkillGaugeExtension : DRDataLeaderSkill
	{
		public int Amount { get; protected set; }

		public DRDataLeaderSkillSkillGaugeExtension(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();
			
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            try
			{
				DRDataLeaderSkillSkillGaugeExtension.CommandStatementBuilder.Length = 0;
				DRDataLeaderSkillSkillGaugeExtension.CommandStatementBuilder.Append("SELECT correction_addsub ");
				DRDataLeaderSkillSkillGaugeExtension.CommandStatementBuilder.Append("FROM unit_leader_skills WHERE id = ");
				DRDataLeaderSkillSkillGaugeExtension.CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = databaseManager.ExecuteQuery(DRDataLeaderSkillSkillGaugeExtension.CommandStatementBuilder.ToString());
				
				if ( reader.HasRows )
				{
					int reader_index = 0;
					reader.Read();
					
					// Mathf.RoundToInt rounds to the nearest int, with halfway values going to the
					// even neighbour, so 3.5 gives 4 and 2.5 gives 2.
					Amount = Mathf.RoundToInt(DRUtility.Data.DBIntegerToFloat(reader.GetInt32(reader_index)));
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
