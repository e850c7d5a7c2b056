/*
 * Groups time condition IDs into sets and answers time queries over each set's groups. LoadFromDB
 * first collects the condition IDs for each set_id and then creates one set per ID list. The IDs
 * are resolved to DRDataTimeConditionGroup objects only on the first access to
 * TimeConditionGroupList, or when LinkDataReferences is called. The query methods scan the groups
 * in list order: one checks whether any group matches, one finds the first match at server time,
 * one checks for a future date range, and one finds the earliest start or latest end boundary.
 */
using System;
using System.Collections.Generic;

namespace DRData
{
    /// <summary>
    /// Data entry for a set of time conditions.
    /// </summary>
    public class DRDataTimeConditionGroupSet : ADRDatabaseInitializedData
    {
        #region fields
        private List<DRDataTimeConditionGroup> _timeConditionGroupList;

		/// <summary>
		/// Member IDs in ascending condition ID order, because the loading query sorts by
		/// time_condition_id.
		/// </summary>
		private List<long> _timeConditionIDList;
        #endregion


        #region constructors
		public DRDataTimeConditionGroupSet(long id, List<long> timeConditionIDList) : base(id)
		{
			_timeConditionIDList = timeConditionIDList;
		}
        #endregion


        #region public properties
        /// <summary>
        /// Links on first access, so the queries below work even if LinkDataReferences was never
        /// called explicitly.
        /// </summary>
        public List<DRDataTimeConditionGroup> TimeConditionGroupList
        {
            get
            {
                if (_timeConditionGroupList == null)
                {
                    LinkDataReferences();
                }

                return _timeConditionGroupList;
            }
        }
        #endregion


        #region public methods
        /// <summary>
        /// True as soon as any group matches; an empty set gives false.
        /// </summary>
        public bool IsConditionMet(DateTime checkTime)
        {
            bool isConditionMet = false;
            foreach (DRDataTimeConditionGroup timeConditionGroup in TimeConditionGroupList)
            {
                if (timeConditionGroup.IsConditionMet(checkTime) == true)
                {
                    isConditionMet = true;
                    break;
                }
            }

            return isConditionMet;
        }

		/// <summary>
		/// Uses the server time rather than a parameter, and returns the first matching group in
		/// list order, so the lowest condition ID wins when several match; null if none match.
		/// </summary>
		public DRDataTimeConditionGroup GetCurrentCondition()
		{
			DRDataTimeConditionGroup retGroup = null;
			foreach (DRDataTimeConditionGroup timeConditionGroup in TimeConditionGroupList)
			{
				if (timeConditionGroup.IsConditionMet(DRServerTime.Time) == true)
				{
					retGroup = timeConditionGroup;
					break;
				}
			}

			return retGroup;
		}

        /// <summary>
        /// Checks if there's any time conditions that aren't ETimeConditionType.Date.
        /// </summary>
		public bool HasOtherThanDateConditions()
		{
            bool result = false;
			foreach (DRDataTimeConditionGroup timeConditionGroup in TimeConditionGroupList)
			{
                if (timeConditionGroup.ClockRange != null || timeConditionGroup.DayOfWeek != null || timeConditionGroup.MonthOfYear != null)
				{
                    result = true;
					break;
				}
			}
            return result;
		}

		public bool IsConditionFuture(DateTime checkTime)
		{
			bool isConditionFuture = false;
			foreach (DRDataTimeConditionGroup timeConditionGroup in TimeConditionGroupList)
			{
                // Only groups with a DateRange are considered; a set is future if any of them
                // starts after checkTime.
                if (timeConditionGroup.DateRange != null && checkTime < timeConditionGroup.DateRange.StartDate)
				{
					isConditionFuture = true;
					break;
				}
			}

			return isConditionFuture;
		}

		/// <summary>
		/// Groups that return no boundary are skipped. Example: with Start, groups giving 10:00 and
		/// 08:00 yield 08:00; with End, the later boundary is kept. Returns null when no group has
		/// a boundary.
		/// </summary>
		public DateTime? GetPeriodBoundary(DateTime queryTime, DRDataTimeCondition.EPeriodBoundaryType boundary)
		{
			DateTime? boundaryTime = default(DateTime?);

			foreach (DRDataTimeConditionGroup timeConditionGroup in TimeConditionGroupList)
			{
				DateTime? groupBoundary = timeConditionGroup.GetPeriodBoundary(queryTime, boundary);

				if (groupBoundary.HasValue == true)
				{
					if (boundaryTime.HasValue == false ||
						(boundary == DRDataTimeCondition.EPeriodBoundaryType.Start && groupBoundary.HasValue && boundaryTime.HasValue && groupBoundary.Value < boundaryTime.Value) ||
						(boundary == DRDataTimeCondition.EPeriodBoundaryType.End && groupBoundary.HasValue && boundaryTime.HasValue && groupBoundary.Value > boundaryTime.Value)
						)

					{
						boundaryTime = groupBoundary;
					}
				}
			}

			return boundaryTime;
		}
        #endregion


        #region ADRDatabaseInitializedData override
		public override void InitializeFromDB()
		{
		}

		public override void LinkDataReferences()
		{
			DRDataMiscManager miscManager = DRDataManager.Instance.MiscManager;
            _timeConditionGroupList = new List<DRDataTimeConditionGroup>();			
			for (int i = 0; i < _timeConditionIDList.Count; i++)
			{
				_timeConditionGroupList.Add(miscManager.GetTimeConditionGroup(_timeConditionIDList[i]));
			}
		}

		/// <summary>
		/// Rows are gathered per set before any set is created, so each set receives its complete
		/// ID list no matter how the rows are ordered.
		/// </summary>
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataTimeConditionGroupSet> timeConditionGroupSetDict)
		{
            DRDatabaseManager databaseMgr = DRDatabaseManager.Instance;

			// put all entries into a list
			DRDataDictionary<long, List<long>> timeConditionGroupSetListDict = new DRDataDictionary<long, List<long>>(); // key: set ID, value: list of set members

			try
			{
				using (Mono.Data.Sqlite.SqliteDataReader reader = databaseMgr.ExecuteQuery("SELECT set_id, time_condition_id FROM time_condition_sets ORDER BY time_condition_id"))
				{
					if (reader.HasRows == true)
					{
						
						while (reader.Read() == true)
						{
							long set_id = reader.GetInt64(0);
							long condition_id = reader.GetInt64(1);
							
							// Creates the list on the first ID of a set, then appends to it for
							// later rows with the same set_id.
							List<long> milestoneList = timeConditionGroupSetListDict.DRGetValue(set_id, false);
							
							if (milestoneList == null)
							{
								milestoneList = new List<long>();
								timeConditionGroupSetListDict.Add(set_id, milestoneList);
							}
							
							milestoneList.Add(condition_id);
						}
					}
					else
					{
						DRDebug.LogWarning("no time_condition_sets entries found in database");
					}
				}
			}
			catch (Exception e)
			{
				DRDebug.LogError("no time_condition_sets table found in database: " + e.ToString());
			}

			// Runs after the try, so sets gathered before a failed read are still created.
			foreach (KeyValuePair<long, List<long>> milestoneListPair in timeConditionGroupSetListDict)
			{
				DRDataTimeConditionGroupSet timeConditionGroupSet = new DRDataTimeConditionGroupSet(milestoneListPair.Key, milestoneListPair.Value);
				timeConditionGroupSetDict.Add(timeConditionGroupSet.ID, timeConditionGroupSet);
			}
		}
        #endregion
    }
}
