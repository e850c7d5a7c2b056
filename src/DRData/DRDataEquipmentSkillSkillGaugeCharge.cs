/*
 * Equipment skill that charges the skill gauge by a whole-number Amount, read from
 * correction_addsub after the base class loads the shared equipment_skills columns.
 */
using System;
using Mono.Data.Sqlite;
using UnityEngine;

namespace DRData
{
	public class DRDataEquipmentSkillSkillGaugeCharge : DRDataEquipmentSkill
	{
		public int Amount { get; protected set; }

		public DRDataEquipmentSkillSkillGaugeCharge(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			// The shared columns load first; the builder they used is cleared below before this
			// query.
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
					// The converted float is rounded by Mathf.RoundToInt, which sends halves to
					// the even neighbour, e.g. 2.5 gives 2 and 3.5 gives 4. A NULL column throws,
					// is logged, and leaves Amount at 0.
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
				DRDebug.LogError("Could not find database entry for DRDataEquipmentSkillSkillGaugeCharge.id = " + ID);
				DRDebug.LogException(e);
			}
		}
	}
}
