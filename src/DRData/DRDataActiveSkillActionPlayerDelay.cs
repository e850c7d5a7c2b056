using UnityEngine;

using System;

using Mono.Data.Sqlite;

using static DRUtility;

namespace DRData
{
	public class DRDataActiveSkillActionPlayerDelay : DRDataActiveSkillActionPlayer, IDRDataTargetActiveSkill
	{
		public int Amount { get; private set; }
		
		public bool[] TargetElementFlags { get; private set; }
		public bool[] TargetClassFlags { get; private set; }
		public int? TargetCount { get; private set; }

		public DRDataActiveSkillActionPlayerDelay (long id) : base (id)
		{
			
		}

		public override void InitializeFromDB ()
		{
			base.InitializeFromDB ();

			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			try 
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append ("SELECT target_trademark , target_class , target_number , addsub_value ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append ("FROM unit_skills WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append (ID);
	
				SqliteDataReader query = databaseManager.ExecuteQuery (ADRDatabaseInitializedData.CommandStatementBuilder.ToString ());
				if (query.HasRows == true)
				{
					int intColumn = 0;
					query.Read ();
					
					TargetElementFlags = (query.IsDBNull (intColumn)==true) ? null : Data.BoolListStringToArray (query.GetString (intColumn));
					++intColumn;
					
					TargetClassFlags = (query.IsDBNull (intColumn)==true) ? null : Data.BoolListStringToArray (query.GetString (intColumn));
					++intColumn;
					
					TargetCount = (query.IsDBNull (intColumn)==true) ? (int?)null : query.GetInt32 (intColumn);
					++intColumn;
					
					Amount = query.GetInt32 (intColumn);
					++intColumn;
				}
				else
				{
#if _MASSIVE_DEBUG
					Debug.LogError (ID + " : Data not found in master_player_active_skill_action");
#endif
				}
				query.Dispose ();
			}
			catch (Exception e)
			{
#if _MASSIVE_DEBUG
				Debug.LogException (e);
#endif
			}
		}
		
		public override void LinkDataReferences ()
		{
			base.LinkDataReferences ();
		}
	}
}
