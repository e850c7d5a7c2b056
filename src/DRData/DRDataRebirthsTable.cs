/*
 * Describes a rebirth period: an ID, a name and a date range, all supplied by the bulk LoadFromDB
 * that reads every row of the rebirths table. Instances do no per-row querying and have no
 * references to link. IsActive simply asks the date range whether a given time falls inside it.
 */
using System;
using DRData;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataRebirthsTable : ADRDatabaseInitializedData
	{
		public DRDataRebirthsTable(long id, string Name, DRDataTimeConditionDateRange DateRange) : base(id)
		{
			this.Name = Name;
			this.DateRange = DateRange;
		}

		public string Name
		{
			get; private set;
		}

		public DRDataTimeConditionDateRange DateRange
		{
			get; private set;
		}


		/// <summary>
		/// Returns false when no date range is set. Objects built by LoadFromDB always receive one,
		/// so for them the answer comes entirely from DRDataTimeConditionDateRange.IsConditionMet.
		/// </summary>
		public bool IsActive(DateTime checkTime)
		{
			bool isActive = false;

			if (DateRange != null)
			{
				isActive = DateRange.IsConditionMet(checkTime);
			}

			return isActive;
		}


		#region Overrides for ADRDatabaseInitializedData
		/// <summary>
		/// Nothing to query here because LoadFromDB already passes every column into the
		/// constructor.
		/// </summary>
		public override void InitializeFromDB()
		{
			// nop
		}

		public override void LinkDataReferences()
		{
			// nop
		}
		#endregion


		public static void LoadFromDB(ref DRDataDictionary<long, DRDataRebirthsTable> rebirthsDict)
		{
			DRDatabaseManager target_db = DRDatabaseManager.Instance;

			try
			{
				using (SqliteDataReader reader = target_db.ExecuteQuery("SELECT id, name, start_at, end_at FROM rebirths"))
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							long id = reader.GetInt64(0);

							// A NULL name becomes an empty string rather than null.
							string name = (reader.IsDBNull(reader.GetOrdinal("name")) == true) ? string.Empty : reader["name"].ToString();

							// Both timestamps are read as text and parsed by the shared
							// DRUtility.Data.StringToDateTime helper.
							DateTime startAt = DRUtility.Data.StringToDateTime(reader["start_at"].ToString());
							DateTime endAt = DRUtility.Data.StringToDateTime(reader["end_at"].ToString());
							DRDataTimeConditionDateRange dateRange = new DRDataTimeConditionDateRange(startAt, endAt);

							DRDataRebirthsTable rebirthInfo = new DRDataRebirthsTable(id, name, dateRange);

							rebirthsDict.Add(rebirthInfo.ID, rebirthInfo);
						}
					}
					else
					{
					}
				}
			}
			catch (Exception ex)
			{
				//引数がちゃんとvalidateされてない
			}
		}
	}
}
