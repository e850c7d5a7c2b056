/*
 * Loads combo data for a player skill. After the base fields are read, two CSV columns of the same
 * unit_skills row become arrays of combo counts and action ids.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// コンボのデータ.
	/// </summary>
	public class DRDataActiveSkillActionPlayerCombo : DRDataActiveSkillActionPlayer
	{
		public long[] ComboCounts { get; protected set; }
		public long[] ActionIDS { get; protected set; }

		public DRDataActiveSkillActionPlayerCombo(Int64 id) : base(id)
		{
		}

		public override void
		InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

			try
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.
				Append("SELECT combo_counts, combo_unit_skill_ids ");
				ADRDatabaseInitializedData.CommandStatementBuilder.
				Append("FROM unit_skills WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.
				Append(ID);

				SqliteDataReader reader = databaseManager.ExecuteQuery
				                          (ADRDatabaseInitializedData.
				                           CommandStatementBuilder.ToString());

				if (reader.HasRows)
				{
					int readCount = 0;
					reader.Read();
					// A null column gives a null array, and the lengths of the two arrays aren't
					// compared here.
					ComboCounts = reader.IsDBNull(readCount) ? null : DRUtility.Data.StringCSVToLongArray(reader.GetString(readCount));
					readCount++;
					ActionIDS = reader.IsDBNull(readCount) ? null : DRUtility.Data.StringCSVToLongArray(reader.GetString(readCount));
					readCount++;
				}
				else
				{
					// Error
				}
				reader.Dispose();
			}
			catch (Exception)
			{
				// 例外.
			}
		}

		/// <summary>
		/// ActionIDS stay as raw ids; only the base ActiveSkillList is resolved at link time.
		/// </summary>
		public override void
            LinkDataReferences()
		{
			base.LinkDataReferences();
		}
	}
}
