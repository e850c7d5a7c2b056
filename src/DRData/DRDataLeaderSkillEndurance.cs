/*
 * Loads an endurance leader skill whose settings live in the JSON params column of its
 * unit_leader_skills row. InitializeFromDB runs the base initialization, reads and deserializes
 * params with MiniJSON, and passes the dictionary to SetEndurance. SetEndurance fills the group,
 * maximum count, HP rate and success rate. ReachLimit then compares a caller-supplied count
 * against MaxCount.
 */
using MiniJSON;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;

namespace DRData
{
	public class DRDataLeaderSkillEndurance : DRDataLeaderSkill
	{
		public int Group			{ get; private set; }
		public int MaxCount			{ get; private set; }
		public float HpRate			{ get; private set; }
		public float SuccessRate 	{ get; protected set; }
		public DRDataLeaderSkillEndurance(long id) : base(id)
		{
		}
	
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            try
			{
				DRDataLeaderSkillEndurance.CommandStatementBuilder.Length = 0;
				DRDataLeaderSkillEndurance.CommandStatementBuilder.Append("SELECT params ");
				DRDataLeaderSkillEndurance.CommandStatementBuilder.Append("FROM unit_leader_skills WHERE id = ");
				DRDataLeaderSkillEndurance.CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = databaseManager.ExecuteQuery(DRDataLeaderSkillEndurance.CommandStatementBuilder.ToString());

				if ( reader.HasRows )
				{
					int reader_index = 0;
					reader.Read();
					
					string skillParamsString = reader.IsDBNull(reader_index) ? null : reader.GetString(reader_index);
					reader_index += 1;
					
					IDictionary<string, object> skillParams = Json.Deserialize(skillParamsString) as IDictionary<string, object>;
					SetEndurance( skillParams );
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

		/// <summary>
		/// Returns true once count reaches MaxCount. With MaxCount 3, counts 0 to 2 give false and
		/// 3 gives true; with MaxCount 0, every non-negative count gives true.
		/// </summary>
		public bool ReachLimit( int count )
		{
			return	MaxCount <= count;
		}

		private void SetEndurance( IDictionary<string, object> skillParams )
		{
			if ( skillParams == null ) { return; }
			// Each value is parsed from its string form, so numbers and numeric strings both work.
			// A missing key gives 0, and a non-numeric value throws into the caller's catch.
			Group 		= ( skillParams.ContainsKey("group") ) 			? int.Parse	( skillParams["group"].ToString() ) 		: 0;
			MaxCount 	= ( skillParams.ContainsKey("max_count") ) 		? int.Parse	( skillParams["max_count"].ToString() ) 	: 0;
			// The rates are divided by 1000, so an hp_rate of 250 becomes 0.25.
			HpRate 		= ( skillParams.ContainsKey("hp_rate") ) 		? float.Parse( skillParams["hp_rate"].ToString() ) / 1000.0f 	: 0.0f;
			SuccessRate = ( skillParams.ContainsKey("success_rate") ) 	? float.Parse( skillParams["success_rate"].ToString() ) / 1000.0f 	: 0.0f;
		}
	}
}
