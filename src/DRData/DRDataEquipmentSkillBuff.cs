/*
 * Equipment skill with HP, attack and recover factors read from the correction columns of its
 * equipment_skills row, after the base class has loaded the shared columns.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataEquipmentSkillBuff : DRDataEquipmentSkill
	{
		public float FactorHP { get; private set; }
		public float FactorAttack { get; private set; }
		public float FactorRecover { get; private set; }

		public DRDataEquipmentSkillBuff(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			// This must run first: the base query fills the shared fields, and the shared builder
			// is then cleared below for reuse.
			base.InitializeFromDB();

			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			try
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT correction_hp , correction_attack , correction_recover ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM equipment_skills WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

				SqliteDataReader reader = dbManager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());
				if (reader.HasRows)
				{
					int index = 0;
					reader.Read();
					// Each NULL column becomes 0. Otherwise the stored integer is cast straight to
					// float, e.g. 120 becomes 120f, with no DBIntegerToFloat conversion as other
					// skill types use.
					FactorHP					= reader.IsDBNull(index) ? 0.0f : (float)reader.GetInt32(index); index++;
					FactorAttack				= reader.IsDBNull(index) ? 0.0f : (float)reader.GetInt32(index); index++;
					FactorRecover				= reader.IsDBNull(index) ? 0.0f : (float)reader.GetInt32(index); index++;
				}
				else
				{
					DRDebug.LogWarning("InitializeFromDB given id not found. id = " + ID);
				}
				reader.Dispose();
			}
			catch (Exception e)
			{
				DRDebug.LogError("Could not find database entry for DRDataEquipmentSkillBuff.id = " + ID);
				DRDebug.LogException(e);
			}
		}
	}
}
