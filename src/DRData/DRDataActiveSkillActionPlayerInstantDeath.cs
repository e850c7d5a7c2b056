using UnityEngine;

using System;

using Mono.Data.Sqlite;

using static DRUtility;

namespace DRData
{
	public class DRDataActiveSkillActionPlayerInstantDeath : DRDataActiveSkillActionPlayer
	{
		public bool[] TargetElementFlags { get; private set; }
		public bool[] TargetClassFlags { get; private set; }
		public EConditionType ConditionType { get; protected set; }
		public float HpThreshold { get; private set; }
		
		public DRDataActiveSkillActionPlayerInstantDeath (long id) : base (id)
		{
			
		}

		public override void InitializeFromDB ()
		{
			base.InitializeFromDB ();

			DRDatabaseManager	databaseManager	= DRDatabaseManager.Instance;
			try 
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append ("SELECT target_class , target_trademark , target_number , damage_factor ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append ("FROM unit_skills WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append (ID);
	
				using (SqliteDataReader query = databaseManager.ExecuteQuery (ADRDatabaseInitializedData.CommandStatementBuilder.ToString ()))
				{
					if (query.HasRows == true)
					{
						int intColumn = 0;
						bool[] dummyTargetFlags = new bool[15];
						bool[] dummyElementFlags = new bool[6];
						query.Read ();
						
						TargetClassFlags = (query.IsDBNull (intColumn)==true) ? dummyTargetFlags : Data.BoolListStringToArray (query.GetString (intColumn));
						++intColumn;

						TargetElementFlags = (query.IsDBNull (intColumn)==true) ? dummyElementFlags : Data.BoolListStringToArray (query.GetString (intColumn));
						++intColumn;
	
						ConditionType = (EConditionType)((query.IsDBNull (intColumn)==true) ? 1 : query.GetInt32 (intColumn));
						++intColumn;						
                        					
						HpThreshold = Data.DBIntegerToFloat (query.GetInt32 (intColumn));
						++intColumn;
					}
					else
					{
#if _MASSIVE_DEBUG
						Debug.LogError (ID + " : Data not found in master_player_active_skill_action");
#endif
					}
				}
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
