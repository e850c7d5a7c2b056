/*
 * Loads one value, Variable, from the correction_addsub column of this skill's unit_leader_skills
 * row after the base initialization, converting it with DRUtility.Data.DBIntegerToFloat.
 */
using Mono.Data.Sqlite;
using System;

namespace DRData
{
	public class DRDataLeaderSkillRecoverFromSkillResouce : DRDataLeaderSkill
	{
		public float Variable { get; private set; }

		public DRDataLeaderSkillRecoverFromSkillResouce(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            try
			{
				DRDataLeaderSkillRecoverFromSkillResouce.CommandStatementBuilder.Length = 0;
				DRDataLeaderSkillRecoverFromSkillResouce.CommandStatementBuilder.Append("SELECT correction_addsub FROM unit_leader_skills WHERE id = ");
				DRDataLeaderSkillRecoverFromSkillResouce.CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = databaseManager.ExecuteQuery(DRDataLeaderSkillRecoverFromSkillResouce.CommandStatementBuilder.ToString());

				if ( reader.HasRows )
				{
					reader.Read();
	
					// Column 0 is the only selected column and has no NULL check here. A missing
					// row leaves Variable unchanged.
					Variable = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(0));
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
