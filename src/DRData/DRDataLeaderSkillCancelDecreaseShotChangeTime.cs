/*
 * Loads a time value for this leader skill from the JSON params column of its unit_leader_skills
 * row. InitializeFromDB runs the base initialization, queries the row and deserializes params with
 * MiniJSON. It then hands the resulting dictionary to SetParams, which converts the time key into
 * Time.
 */
using MiniJSON;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;

namespace DRData
{
	public class DRDataLeaderSkillCancelDecreaseShotChangeTime : DRDataLeaderSkill
	{
		public float Time { get; private set; }

		public DRDataLeaderSkillCancelDecreaseShotChangeTime(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            try
			{
				DRDataLeaderSkillCancelDecreaseShotChangeTime.CommandStatementBuilder.Length = 0;
				DRDataLeaderSkillCancelDecreaseShotChangeTime.CommandStatementBuilder.Append("SELECT params ");
				DRDataLeaderSkillCancelDecreaseShotChangeTime.CommandStatementBuilder.Append("FROM unit_leader_skills WHERE id = ");
				DRDataLeaderSkillCancelDecreaseShotChangeTime.CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = databaseManager.ExecuteQuery(DRDataLeaderSkillCancelDecreaseShotChangeTime.CommandStatementBuilder.ToString());

				if ( reader.HasRows )
				{
					int reader_index = 0;
					reader.Read();

					string skillParamsString = reader.IsDBNull(reader_index) ? null : reader.GetString(reader_index);
					reader_index += 1;

					// The as cast yields null when params is not a JSON object, and SetParams then
					// returns without touching Time.
					IDictionary<string, object> skillParams = Json.Deserialize(skillParamsString) as IDictionary<string, object>;
					SetParams( skillParams );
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
		
		private void SetParams( IDictionary<string, object> paras )
		{
			if ( paras == null ) { return; }
			// The value is parsed from its string form and divided by 1000, so 1500 becomes 1.5; a
			// missing time key gives 0.
			Time	= (paras.ContainsKey("time"))	? float.Parse (paras["time"].ToString())/1000.0f	: 0.0f;
		}
	}
}
