/*
 * Loads a whole-number skill gauge charge amount from the correction_addsub column of this skill's
 * unit_leader_skills row, after the base initialization.
 */
using Mono.Data.Sqlite;
using System;
using UnityEngine;

namespace DRData
{
	public class DRDataLeaderSkillSkillGaugeCharge : DRDataLeaderSkill
	{
		public int Amount { get; protected set; }
		
		public DRDataLeaderSkillSkillGaugeCharge(long id) : base(id)
		{
		}
		
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();
			
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            try
			{
				DRDataLeaderSkillSkillGaugeCharge.CommandStatementBuilder.Length = 0;
				DRDataLeaderSkillSkillGaugeCharge.CommandStatementBuilder.Append("SELECT correction_addsub ");
				DRDataLeaderSkillSkillGaugeCharge.CommandStatementBuilder.Append("FROM unit_leader_skills WHERE id = ");
				DRDataLeaderSkillSkillGaugeCharge.CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = databaseManager.ExecuteQuery(DRDataLeaderSkillSkillGaugeCharge.CommandStatementBuilder.ToString());
				
				if ( reader.HasRows )
				{
					int reader_index = 0;
					reader.Read();
					
					// The converted float is rounded to the nearest int with Mathf.RoundToInt. A
					// value exactly halfway, such as 2.5, goes to the even neighbour, 2.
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
