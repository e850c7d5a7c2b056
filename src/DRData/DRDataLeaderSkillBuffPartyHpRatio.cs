/*
 * Loads HP-ratio and attack-ratio bounds for a party buff from the JSON params column of this
 * skill's unit_leader_skills row. After the base initialization, the column is read and
 * deserialized with MiniJSON into a dictionary. Its min_hp, max_hp, min_atk and max_atk keys then
 * fill the four bounds, and any absent key leaves its bound at 1.0.
 */
using MiniJSON;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;

namespace DRData
{
	public class DRDataLeaderSkillBuffPartyHpRatio : DRDataLeaderSkill
	{
		public float MinHp { get; private set; }
		public float MaxHp { get; private set; }

		public float MinAttack { get; private set; }
		public float MaxAttack { get; private set; }

		public DRDataLeaderSkillBuffPartyHpRatio(long id) : base(id)
		{
		}
	
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            try
			{
				DRDataLeaderSkillBuffPartyHpRatio.CommandStatementBuilder.Length = 0;
				DRDataLeaderSkillBuffPartyHpRatio.CommandStatementBuilder.Append("SELECT params ");
				DRDataLeaderSkillBuffPartyHpRatio.CommandStatementBuilder.Append("FROM unit_leader_skills WHERE id = ");
				DRDataLeaderSkillBuffPartyHpRatio.CommandStatementBuilder.Append(ID);
				// The using block disposes the reader even when reading or parsing throws.
				using ( SqliteDataReader reader = databaseManager.ExecuteQuery(DRDataLeaderSkillBuffPartyHpRatio.CommandStatementBuilder.ToString()) )
				{
					if ( reader.HasRows )
					{
						int reader_index = 0;
						reader.Read();

						string skillParamsString = reader.IsDBNull(reader_index) ? null : reader.GetString(reader_index);
						reader_index += 1;

						IDictionary<string, object> skillParams = Json.Deserialize(skillParamsString) as IDictionary<string, object>;

						// Defaults are set before parsing, so a params value that is not a JSON
						// object leaves all four bounds at 1.0.
						MinHp = 1.0f;
						MaxHp = 1.0f;
						MinAttack = 1.0f;
						MaxAttack = 1.0f;
						if ( skillParams != null )
						{
							// Each value is unboxed as Int64, so it must be a JSON whole number. A
							// value that fails the cast throws, and any bounds not yet assigned
							// stay at 1.0.
							if ( skillParams.ContainsKey("min_hp") ) { MinHp = DRUtility.Data.DBIntegerToFloat((int)((Int64)skillParams["min_hp"])); }
							if ( skillParams.ContainsKey("max_hp") ) { MaxHp = DRUtility.Data.DBIntegerToFloat((int)((Int64)skillParams["max_hp"])); }
							if ( skillParams.ContainsKey("min_atk") ) { MinAttack = DRUtility.Data.DBIntegerToFloat((int)((Int64)skillParams["min_atk"])); }
							if ( skillParams.ContainsKey("max_atk") ) { MaxAttack = DRUtility.Data.DBIntegerToFloat((int)((Int64)skillParams["max_atk"])); }
						}
					}
					else
					{

					}
				}
			}
			catch ( Exception e )
			{

			}
		}
	}
}
