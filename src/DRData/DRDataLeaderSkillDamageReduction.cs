/*
 * Loads damage-reduction values for a leader skill from its unit_leader_skills row. After the base
 * initialization, one query reads a minimum, a factor and a per-element flag string. The two
 * numbers pass through DRUtility.Data.DBIntegerToFloat, while the flag string becomes
 * ReductionElementFlags through DRUtility.Data.BoolListStringToArray.
 */
using Mono.Data.Sqlite;
using System;

namespace DRData
{
	public class DRDataLeaderSkillDamageReduction : DRDataLeaderSkill
	{
		public float ReductionMin { get; private set; }
		public float ReductionFactor { 	get; private set; }
		public bool[] ReductionElementFlags { get; protected set; }

		public DRDataLeaderSkillDamageReduction(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            try
			{
				DRDataLeaderSkillDamageReduction.CommandStatementBuilder.Length = 0;
				DRDataLeaderSkillDamageReduction.CommandStatementBuilder.Append("SELECT correction_min_sub , correction_sub_factor , correction_reduce_trademark ");
				DRDataLeaderSkillDamageReduction.CommandStatementBuilder.Append("FROM unit_leader_skills WHERE id = ");
				DRDataLeaderSkillDamageReduction.CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = databaseManager.ExecuteQuery(DRDataLeaderSkillDamageReduction.CommandStatementBuilder.ToString());

				if ( reader.HasRows )
				{
					int reader_index = 0;
					reader.Read();

					// A NULL minimum or factor is stored as 0 rather than converted.
					if ( reader.IsDBNull(reader_index) )
					{
						ReductionMin = 0.0f;
					}
					else
					{
						ReductionMin = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(reader_index));
					}
					reader_index += 1;


					if ( reader.IsDBNull(reader_index) )
					{
						ReductionFactor = 0.0f;
					}
					else
					{
						ReductionFactor = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(reader_index));
					}
					reader_index += 1;

					// correction_reduce_trademark has no NULL check, unlike the two columns before
					// it.
					ReductionElementFlags	= DRUtility.Data.BoolListStringToArray(reader.GetString(reader_index));
					reader_index += 1;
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
