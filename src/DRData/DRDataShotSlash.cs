/*
 * Loads a slash shot's effect and defense-ignoring flag from its shots row after the base fields;
 * DRDataShotSpinSlash inherits this loading unchanged.
 */
using System;
using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataShotSlash : DRDataShot
	{
		public EShotSlash Effect { get; protected set; }
		public bool IsDefenseIgnoring { get; protected set; }

		public DRDataShotSlash(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();


			DRDatabaseManager dbm = DRDatabaseManager.Instance;
			try
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT effect_shot , anti_guard ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM shots WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append(this.ID);
				SqliteDataReader data = dbm.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());
				if (data.HasRows)
				{
					int i = 0;
					data.Read();
					// effect_shot is parsed by StringCSVToIntArray, and only element 0 becomes
					// Effect.
					this.Effect = (EShotSlash) (DRUtility.Data.StringCSVToIntArray(data.GetString(i)))[0];
					i++;
					// anti_guard maps to IsDefenseIgnoring, as in DRDataShotNormal, and is read
					// without a null check.
					this.IsDefenseIgnoring = DRUtility.Data.DBIntegerToBool(data.GetInt32(i++));
				}
				else
				{
				}
				data.Dispose();
			}
			catch (Exception exception)
			{
			}

		}

		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
			
		}
	}
}
