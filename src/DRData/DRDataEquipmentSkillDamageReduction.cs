/*
 * Equipment skill with a minimum reduction, a reduction factor and per-element flags for the
 * damage it reduces, read from equipment_skills after the base class fills the shared columns.
 */
using System;
using System.Text;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataEquipmentSkillDamageReduction : DRDataEquipmentSkill
	{
		public float						ReductionMin { get; private set; }
		public float						ReductionFactor { get; private set; }
		public bool[]						ReductionElementFlags { get; protected set; }

		public DRDataEquipmentSkillDamageReduction(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			try
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT correction_min_sub , correction_sub_factor , correction_reduce_trademark ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM equipment_skills WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

				SqliteDataReader reader = dbManager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());
				if (reader.HasRows)
				{
					int index = 0;
					reader.Read();
					// A NULL minimum or factor becomes 0. index advances in both branches so that
					// the next column lines up.
					if (reader.IsDBNull(index))
					{
						ReductionMin			= 0f; index++;
					}
					else
					{
						ReductionMin            = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index)); index++;
					}

					if (reader.IsDBNull(index))
					{
						ReductionFactor			= 0.0f; index++;
					}
					else
					{
						ReductionFactor         = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index)); index++;
					}

					// correction_reduce_trademark has no NULL check. A NULL there throws and the
					// catch logs it; ReductionElementFlags stays null while the two floats keep
					// their values.
					ReductionElementFlags		= DRUtility.Data.BoolListStringToArray(reader.GetString(index)); index++;
				}
				else
				{
					DRDebug.LogWarning("InitializeFromDB given id not found. id = " + ID);
				}
				reader.Dispose();
			}
			catch (Exception e)
			{
				DRDebug.LogError("Could not find database entry for DRDataEquipmentSkillDamageReduction.id = " + ID);
				DRDebug.LogException(e);
			}
		}
	}
}
