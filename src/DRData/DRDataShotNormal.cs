/*
 * Fills a normal shot's extra parameters from the shots row whose id matches this object's ID,
 * after the base class has loaded its shared fields. Columns are read by position in SELECT order,
 * and nullable ones fall back to fixed defaults. Linking adds nothing beyond the base class.
 */
using System;
using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataShotNormal : DRDataShot
	{
		public float Range { get; protected set; }
		public bool IsPenetrating { get; protected set; }
		public bool IsDefenseIgnoring { get; protected set; }
		public bool IsMultihit { get; protected set; }
		public float MultihitInterval { get; protected set; }//連射時に再判定処理を打つ待機時間
		public float PenetratingSubRate { get; protected set; }
		public int MaxPenetratingCount { get; protected set; }//最大貫通回数
		public EEnemyShotAttribute EnemyShotAttribute { get; protected set; }
		public EShotNormalSpeedType SpeedType { get; protected set; }

		public DRDataShotNormal(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();
			DRDatabaseManager dbm = DRDatabaseManager.Instance;
			try
			{
				// Clears the text that the previous query left in the shared builder before this
				// query is appended.
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT range , anti_guard , armor_piercing , multi_hit , multi_hit_decision_time , penetrating_sub_rate , max_penetrating_count , enemy_shot_attribute , field_type ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM shots WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append(this.ID);
				SqliteDataReader data = dbm.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());
				if (data.HasRows)
				{
					int i = 0;
					data.Read();
					// Each nullable column tests IsDBNull and then advances i on a separate line,
					// so the index moves on whether or not the value was null.
					Range = data.IsDBNull(i) ? 0.0f : DRUtility.Data.DBIntegerToFloat(data.GetInt32(i));
					i++;
					// anti_guard feeds IsDefenseIgnoring and armor_piercing feeds IsPenetrating;
					// these two and multi_hit are read without a null check.
					IsDefenseIgnoring = DRUtility.Data.DBIntegerToBool(data.GetInt32(i++));
					IsPenetrating = DRUtility.Data.DBIntegerToBool(data.GetInt32(i++));
					IsMultihit = DRUtility.Data.DBIntegerToBool(data.GetInt32(i++));
					MultihitInterval = data.IsDBNull(i) ? 0.0f : DRUtility.Data.DBIntegerToFloat(data.GetInt32(i));
					i++;
					PenetratingSubRate = data.IsDBNull(i) ? 0.0f :  DRUtility.Data.DBIntegerToFloat(data.GetInt32(i));
					i++;
					MaxPenetratingCount = data.IsDBNull(i) ? 0 : data.GetInt32(i);
					i++;
					// A null enemy_shot_attribute becomes 1 rather than 0, while a null
					// field_type, which fills SpeedType, becomes 0.
					EnemyShotAttribute = (EEnemyShotAttribute)(data.IsDBNull(i) ? 1 : data.GetInt32(i));
					i++;
					SpeedType = (EShotNormalSpeedType)(data.IsDBNull(i) ? 0 : data.GetInt32(i));
					i++;
				}
				else
				{
				}
				data.Dispose();
			}
			catch( Exception ex )
			{
			}

		}

		public override void LinkDataReferences ()
		{
			base.LinkDataReferences ();
			
		}
	}
}
