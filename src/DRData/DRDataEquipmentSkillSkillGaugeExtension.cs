/*
 * Equipment skill that extends the skill gauge by a whole-number Amount taken from
 * correction_addsub, loaded after the base class reads the shared equipment_skills columns.
 */
using System;
using Mono.Data.Sqlite;
using UnityEngine;

namespace DRData
{
	public class DRDataEquipmentSkillSkillGaugeExtension : DRDataEquipmentSkill
	{
		public int Amount { get; protected set; }

		public DRDataEquipmentSkillSkillGaugeExtension(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			// Runs the shared-column query first; both queries use the static builder, cleared
			// again below.
			base.InitializeFromDB();

			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			try
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT correction_addsub ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM equipment_skills WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

				SqliteDataReader reader = dbManager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());
				if (reader.HasRows)
				{
					int index 	= 0;
					reader.Read();
					// DBIntegerToFloat's result is rounded by Mathf.RoundToInt, which rounds
					// halves to even. A NULL column throws, the catch logs it, and Amount stays 0.
					Amount		= Mathf.RoundToInt(DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index))); index++;
				}
				else
				{
					DRDebug.LogWarning("InitializeFromDB given id not found. id = " + ID);
				}
				reader.Dispose();
			}
			catch (Exception e)
			{
				DRDebug.LogError("Could not find database entry for DRDataEquipmentSkillSkillGaugeExtension.id = " + ID);
				DRDebug.LogException(e);
			}
		}
	}
}
