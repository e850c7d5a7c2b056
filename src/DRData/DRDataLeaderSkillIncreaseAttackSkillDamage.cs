/*
 * Loads the attack-skill damage multiplier for this leader skill by reading correction_attack from
 * its unit_leader_skills row after the base initialization. A NULL column yields 0; otherwise the
 * integer is converted with DRUtility.Data.DBIntegerToFloat.
 */
using Mono.Data.Sqlite;
using System;

namespace DRData
{
	public class DRDataLeaderSkillIncreaseAttackSkillDamage : DRDataLeaderSkill
	{
		public float AttackSkillMagnification { get; private set; }

		public DRDataLeaderSkillIncreaseAttackSkillDamage(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            try
			{
				DRDataLeaderSkillIncreaseAttackSkillDamage.CommandStatementBuilder.Length = 0;
				DRDataLeaderSkillIncreaseAttackSkillDamage.CommandStatementBuilder.Append("SELECT correction_attack FROM unit_leader_skills WHERE id = ");
				DRDataLeaderSkillIncreaseAttackSkillDamage.CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = databaseManager.ExecuteQuery(DRDataLeaderSkillIncreaseAttackSkillDamage.CommandStatementBuilder.ToString());

				// With no matching row, AttackSkillMagnification keeps its prior value.
				if ( reader.HasRows )
				{
					int reader_index = 0;
					reader.Read();
	
					AttackSkillMagnification = reader.IsDBNull(reader_index) ? 0.0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(reader_index));
				}
				else
				{

				}
				reader.Dispose();
			}
			catch ( Exception e )
			{

			}
		}
	}
}
