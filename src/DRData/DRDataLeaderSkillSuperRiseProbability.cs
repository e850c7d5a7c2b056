/*
 * Loads a minimum and a factor for raising a rise probability from three columns of this skill's
 * unit_leader_skills row, after the base initialization. Each non-NULL integer is converted with
 * DRUtility.Data.DBIntegerToFloat.
 */
using Mono.Data.Sqlite;
using System;

namespace DRData
{
	public class DRDataLeaderSkillSuperRiseProbability : DRDataLeaderSkill
	{
		public float RiseProbabilityMin { get; private set; }
		public float RiseProbabilityFactor { get; private set; }

		public DRDataLeaderSkillSuperRiseProbability(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            try
			{
				DRDataLeaderSkillSuperRiseProbability.CommandStatementBuilder.Length = 0;
				DRDataLeaderSkillSuperRiseProbability.CommandStatementBuilder.Append("SELECT correction_addsub, correction_min_sub, correction_sub_factor FROM unit_leader_skills WHERE id = ");
				DRDataLeaderSkillSuperRiseProbability.CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = databaseManager.ExecuteQuery(DRDataLeaderSkillSuperRiseProbability.CommandStatementBuilder.ToString());

				if ( reader.HasRows )
				{
					reader.Read();

					// correction_min_sub takes precedence for the minimum. correction_addsub is
					// used only when correction_min_sub is NULL, and when both are NULL the
					// minimum is 0.
					RiseProbabilityMin		= reader.IsDBNull(0) ? 0.0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(0));
					RiseProbabilityMin		= reader.IsDBNull(1) ? RiseProbabilityMin : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(1));
					// A NULL correction_sub_factor gives a factor of 0.
					RiseProbabilityFactor	= reader.IsDBNull(2) ? 0.0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(2));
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
