/*
 * Equipment skill with party-wide HP, attack and recover factors, loaded by a second query on the
 * same equipment_skills row after the base class has read the shared columns.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataEquipmentSkillBuffParty : DRDataEquipmentSkill
	{
		public float FactorHP { get; private set; }
		public float FactorAttack { get; private set; }
		public float FactorRecover { get; private set; }

		public DRDataEquipmentSkillBuffParty(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			// The override is invoked from the base constructor, so the shared fields and these
			// factors are both filled during construction.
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
					// Values pass through DBIntegerToFloat with no NULL check. A NULL column makes
					// GetInt32 throw; the catch logs it, and that factor and the remaining ones
					// stay 0.
					FactorHP					= DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index)); index++;
					FactorAttack				= DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index)); index++;
					FactorRecover				= DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index)); index++;
				}
				else
				{
					DRDebug.LogWarning("InitializeFromDB given id not found. id = " + ID);
				}
				reader.Dispose();
			}
			catch (Exception e)
			{
				DRDebug.LogError("Could not find database entry for DRDataEquipmentSkillBuffParty.id = " + ID);
				DRDebug.LogException(e);
			}
		}
	}
}
