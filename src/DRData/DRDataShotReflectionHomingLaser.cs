/*
 * Loads a reflecting homing laser's effect and coefficients from its shots row, on top of the base
 * shot fields.
 */
using System;
using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataShotReflectionHomingLaser : DRDataShot
	{
		public EShotReflectionHomingLaserEffect Effect { get; protected set; }
		public float ReflectionCoefficient { get; protected set; }
		/// <summary>
		/// Has no storage of its own: reading it returns the current base Damage, so it changes
		/// whenever Damage does.
		/// </summary>
		public float ReflectionFixed { get { return Damage; } }
		public float HomingCoefficient { get; protected set; }

		public DRDataShotReflectionHomingLaser(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();
			
			DRDatabaseManager dbm = DRDatabaseManager.Instance;
			try
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT effect_shot , reflection_coefficient FROM shots WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append(this.ID);
				SqliteDataReader data = dbm.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());
				if (data.HasRows)
				{
					int i = 0;
					data.Read();
					// effect_shot holds a list, and only its first element becomes Effect.
					this.Effect = (EShotReflectionHomingLaserEffect) DRUtility.Data.IntListStringToArray(data.GetString(0))[0];
					i++;
					// A null reflection_coefficient becomes 0 instead of throwing from GetInt32.
					ReflectionCoefficient = data.IsDBNull(i) ? 0.0f : DRUtility.Data.DBIntegerToFloat(data.GetInt32(i));
					i++;
					HomingCoefficient = data.IsDBNull(i) ? DRConstant.DefaultHomingCoefficient : DRUtility.Data.DBIntegerToFloat(data.GetInt32(i));
					i++;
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
