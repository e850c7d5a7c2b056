/*
 * Reads a duration from the params JSON of the skill's unit_skills row, after the base class has
 * filled the shared fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataActiveSkillActionPlayerCancelSlowPlayer : DRDataActiveSkillActionPlayer
	{
		public DRDataActiveSkillActionPlayerCancelSlowPlayer(Int64 id)
			: base(id)
		{}

		public float Time { get; private set; }

		public override void
		InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

			try
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.
				Append("SELECT params ");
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
					string	paramString = reader.IsDBNull(readCount) ? null : reader.GetString(readCount);
					readCount++;
					
					IDictionary<string, object> paramDict =
					MiniJSON.Json.Deserialize(paramString) as IDictionary<string, object>;
					// The base already parsed this params text for sub-units; only the time key is
					// used here.
					this.SetParams(paramDict);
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
		/// A null dictionary leaves Time at its default of 0, and a missing time key gives 0.
		/// Values are in thousandths, so 750 becomes 0.75. A value that can't be parsed throws into
		/// the caller's catch.
		/// </summary>
		private void SetParams(IDictionary<string, object> paras)
		{
			if (paras == null)
			{
				return;
			}
			Time = paras.ContainsKey("time") ? float.Parse(paras["time"].ToString()) / 1000f : 0f;
		}
		
        public override void
            LinkDataReferences()
		{
			base.LinkDataReferences();
		}


	}
}
