/*
 * Equipment skill that reduces a wait time by Amount, read from correction_sub_time after the base
 * class has loaded the shared columns.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataEquipmentSkillWaitReduction : DRDataEquipmentSkill
	{
		public float Amount { get; protected set; }
		
		public DRDataEquipmentSkillWaitReduction(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			// The base load must come first, because both queries reuse the shared builder, which
			// is cleared below.
			base.InitializeFromDB();

			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			try
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT correction_sub_time ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM equipment_skills WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

				SqliteDataReader reader = dbManager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());
				if (reader.HasRows)
				{
					int index 	= 0;
					reader.Read();
					// Converted with DBIntegerToFloat and kept as a float. A NULL column throws,
					// the catch logs it, and Amount stays 0.
					Amount		= DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index)); index++;
				}
				else
				{
					DRDebug.LogWarning("InitializeFromDB given id not found. id = " + ID);
				}
				reader.Dispose();
			}
			catch (Exception e)
			{
				DRDebug.LogError("Could not find database entry for DRDataEquipmentSkillWaitReduction.id = " + ID);
				DRDebug.LogException(e);
			}
		}
	}
}
