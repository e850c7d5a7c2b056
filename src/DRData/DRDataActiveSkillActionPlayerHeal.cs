using UnityEngine;
using System;
using Mono.Data.Sqlite;
using static DRUtility;

namespace DRData
{
	public class DRDataActiveSkillActionPlayerHeal : DRDataActiveSkillActionPlayer
	{
		public EAmountType AmountType { get; private set; }
		public int Recover { get; private set; }
		public float RecoverPercentage { get; private set; }

		public DRDataActiveSkillActionPlayerHeal (long id) : base (id)
		{
			
		}

		public override void InitializeFromDB ()
		{
			base.InitializeFromDB ();

			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			try 
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append ("SELECT recover , recover_percentage ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append ("FROM unit_skills WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append (ID);
	
				SqliteDataReader query = databaseManager.ExecuteQuery (ADRDatabaseInitializedData.CommandStatementBuilder.ToString ());
				if (query.HasRows == true)
				{
					int intColumn = 0;
					int? tempRecover = null;
					float? tempRecoverPercentage = null;
					
					query.Read ();
					
					tempRecover = (query.IsDBNull (intColumn)==true) ? null : (int?)query.GetInt32 (intColumn);
					++intColumn;

					tempRecoverPercentage = (query.IsDBNull (intColumn)==true) ? null : (float?)Data.DBIntegerToFloat (query.GetInt32 (intColumn));
					++intColumn;				

					if(!tempRecover.HasValue
						&& !tempRecoverPercentage.HasValue)
					{
						Recover = 0;
						RecoverPercentage = 0.0f;
					}
					else if(tempRecover.HasValue)
					{
						AmountType = EAmountType.Fixed;
						Recover = tempRecover.Value;
						RecoverPercentage = tempRecoverPercentage.GetValueOrDefault ();
					}
					else
					{
						AmountType = EAmountType.Ratio;
						Recover = 0;
						RecoverPercentage = tempRecoverPercentage.Value;
					}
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
