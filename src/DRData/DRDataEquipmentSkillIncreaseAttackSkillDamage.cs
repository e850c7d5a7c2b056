/*
 * Equipment skill with one multiplier for attack skill damage, taken from the correction_attack
 * column of its equipment_skills row after the base class loads the shared columns.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataEquipmentSkillIncreaseAttackSkillDamage : DRDataEquipmentSkill
	{
		public float AttackSkillMagnification { get; private set; }

		public DRDataEquipmentSkillIncreaseAttackSkillDamage(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			// The base load runs first; both queries share the static builder, which is cleared
			// just below.
			base.InitializeFromDB();

			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			try
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT correction_attack FROM equipment_skills WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

				SqliteDataReader reader = dbManager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());
				if (reader.HasRows)
				{
					int index = 0;
					reader.Read();
					// A NULL column gives 0; otherwise the integer passes through
					// DBIntegerToFloat. Only one column is read, so index is not advanced.
					AttackSkillMagnification = reader.IsDBNull(index) ? 0.0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
				}
				else
				{
					DRDebug.LogWarning("InitializeFromDB given id not found. id = " + ID);
				}
				reader.Dispose();
			}
			catch (Exception e)
			{
				DRDebug.LogError("Could not find database entry for DRDataEquipmentSkillIncreaseAttackSkillDamage.id = " + ID);
				DRDebug.LogException(e);
			}
		}
	}
}
