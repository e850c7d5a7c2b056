/*
 * Equipment skill that charges the skill gauge on recovery by one value from correction_addsub,
 * read from its equipment_skills row after the base class has loaded the shared columns.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataEquipmentSkillSkillGaugeChargeFromRecover : DRDataEquipmentSkill
	{
		public float Variable { get; private set; }                                   // 回復時にスキルゲージを貯める場合の固定値

		public DRDataEquipmentSkillSkillGaugeChargeFromRecover(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager dbManager = DRDatabaseManager.Instance;

			try
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT correction_addsub FROM equipment_skills WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

				SqliteDataReader reader = dbManager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());
				if (reader.HasRows)
				{
					reader.Read();
					// Column 0 goes through DBIntegerToFloat and is kept as a float, not rounded
					// as in the gauge charge type. A NULL throws, is logged, and leaves Variable
					// at 0.
					Variable = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(0));
				}
				else
				{
					DRDebug.LogWarning("InitializeFromDB given id not found. id = " + ID);
				}
				reader.Dispose();
			}
			catch (Exception e)
			{
				DRDebug.LogError("Could not find database entry for DRDataEquipmentSkillSkillGaugeChargeFromRecover.id = " + ID);
				DRDebug.LogException(e);
			}
		}
	}
}
