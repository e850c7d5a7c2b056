/*
 * Adds a maximum penetration count to the base shot data, read from the shots row with this ID;
 * linking only calls the base class.
 */
using System;
using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataShotReflectionLaser : DRDataShot
	{
		public int MaxPenetratingCount { get; protected set; }

		public DRDataShotReflectionLaser(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();
			
			DRDatabaseManager dbm = DRDatabaseManager.Instance;
			try
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT max_penetrating_count , reflection_angle FROM shots WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append(this.ID);
				SqliteDataReader data = dbm.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());
				if (data.HasRows)
				{
					int i = 0;
					data.Read();
					// A null max_penetrating_count leaves it at 0, and with no row at all it keeps
					// its default of 0 as well.
					MaxPenetratingCount = data.IsDBNull(i) ? 0 : data.GetInt32(i++);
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
