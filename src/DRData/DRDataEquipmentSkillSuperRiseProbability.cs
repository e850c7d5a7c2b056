/*
 * Equipment skill holding a minimum and a factor for a rise probability, read from three
 * correction columns after the base class has filled the shared columns.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataEquipmentSkillSuperRiseProbability : DRDataEquipmentSkill
	{
		public float						RiseProbabilityMin { get; private set; }
		public float						RiseProbabilityFactor { get; private set; }

		public DRDataEquipmentSkillSuperRiseProbability(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			try
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT correction_addsub, correction_min_sub, correction_sub_factor FROM equipment_skills WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

				SqliteDataReader reader = dbManager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());
				if (reader.HasRows)
				{
					reader.Read();
					// correction_addsub sets the minimum first, and correction_min_sub replaces it
					// when not NULL. Example: addsub set and min_sub NULL keep the addsub value;
					// both set use min_sub; both NULL give 0.
					RiseProbabilityMin	= reader.IsDBNull(0) ? 0.0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(0));
					RiseProbabilityMin	= reader.IsDBNull(1) ? RiseProbabilityMin : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(1));
					// A NULL factor gives 0.
					RiseProbabilityFactor = reader.IsDBNull(2) ? 0.0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(2));
				}
				else
				{
					DRDebug.LogWarning("InitializeFromDB given id not found. id = " + ID);
				}
				reader.Dispose();
			}
			catch (Exception e)
			{
				DRDebug.LogError("Could not find database entry for DRDataEquipmentSkillSuperRiseProbability.id = " + ID);
				DRDebug.LogException(e);
			}
		}
	}
}
