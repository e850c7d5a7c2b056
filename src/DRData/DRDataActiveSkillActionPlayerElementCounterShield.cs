using UnityEngine;
using System;
using Mono.Data.Sqlite;
using static DRUtility;

namespace DRData
{
	public class DRDataActiveSkillActionPlayerElementCounterShield : DRDataActiveSkillActionPlayer
	{
		public float NumSeconds { get; private set; }
		
		public DRDataActiveSkillActionPlayerElementCounterShield (long id) : base (id)
		{
			
		}

		public override void InitializeFromDB ()
		{
			base.InitializeFromDB ();

			DRDatabaseManager	databaseManager	= DRDatabaseManager.Instance;
			try 
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append ("SELECT dec_turn ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append ("FROM unit_skills WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append (ID);
	
				using (SqliteDataReader query = databaseManager.ExecuteQuery (ADRDatabaseInitializedData.CommandStatementBuilder.ToString ()))
				{
					if (query.HasRows == true)
					{
						int	intColumn	= 0;
						
						query.Read ();
						
						NumSeconds = Data.DBIntegerToFloat (query.GetInt32 (intColumn));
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
