using UnityEngine;
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataActiveSkillActionPlayerPushBack : DRDataActiveSkillActionPlayer
	{
		public int Amount { get; private set; }

		public DRDataActiveSkillActionPlayerPushBack (long id) : base (id)
		{
			
		}

		public override void InitializeFromDB ()
		{
			base.InitializeFromDB ();

			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			try 
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append ("SELECT amount FROM master_player_active_skill_action WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append (ID);
	
				SqliteDataReader query = databaseManager.ExecuteQuery (ADRDatabaseInitializedData.CommandStatementBuilder.ToString ());
				if (query.HasRows == true)
				{
					query.Read ();
					Amount = query.GetInt32 (0);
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
