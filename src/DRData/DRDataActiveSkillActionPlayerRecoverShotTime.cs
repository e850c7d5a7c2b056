using UnityEngine;

using System;

using Mono.Data.Sqlite;

using static DRUtility;

namespace DRData
{
	public class DRDataActiveSkillActionPlayerRecoverShotTime : DRDataActiveSkillActionPlayer
	{
		public bool[] TargetElementFlags { get; private set; }
		public bool[] TargetClassFlags { get; private set; }
		public EConditionType ConditionType { get; protected set; }

		public float RecoverPercentage { get; private set; }

		public DRDataActiveSkillActionPlayerRecoverShotTime (long id) : base (id)
		{
			
		}

		public override void InitializeFromDB ()
		{
			base.InitializeFromDB ();

			DRDatabaseManager	databaseManager	= DRDatabaseManager.Instance;
			try 
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append ("SELECT target_class , target_trademark , target_number , recover_percentage ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append ("FROM unit_skills WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append (ID);
	
				SqliteDataReader query = databaseManager.ExecuteQuery (ADRDatabaseInitializedData.CommandStatementBuilder.ToString ());
				if (query.HasRows == true)
				{
					int intColumn = 0;
					query.Read ();
					
					TargetClassFlags = (query.IsDBNull (intColumn)==true) ? null : Data.BoolListStringToArray (query.GetString (intColumn));
					++intColumn;

					TargetElementFlags = (query.IsDBNull (intColumn)==true) ? null : Data.BoolListStringToArray (query.GetString (intColumn));
					++intColumn;
	
					ConditionType = (EConditionType)((query.IsDBNull (intColumn)==true) ? 1 : query.GetInt32 (intColumn));
					++intColumn;

					RecoverPercentage = Data.DBIntegerToFloat (query.GetInt32 (intColumn));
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
