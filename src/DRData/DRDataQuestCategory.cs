/*
 * Represents one quest category from quest_categories, together with the quest groups assigned to
 * it and an optional time condition that decides whether the category is shown. LoadFromDB first
 * builds a map from category ID to group IDs out of quest_groups. It then reads the categories in
 * order_number order and hands each one its ID list. Quest groups and the time condition set are
 * resolved lazily through LinkDataReferences from the quest and misc managers. QuestGroupList and
 * Status both filter the full group list at the current server time, keeping groups that are
 * available and not marked Unavailable.
 */
using System;
using System.Collections.Generic;

namespace DRData
{
	/// <summary>
	/// クエストカテゴリデータ.
	/// </summary>
	public class DRDataQuestCategory : ADRDatabaseInitializedData
	{
		/// <summary>
		/// カテゴリ名.
		/// </summary>
		/// <value>The name.</value>
		public string Name { get; private set; }

		/// <summary>
		/// タイプ.
		/// </summary>
		/// <value>The type.</value>
		public EQuestType Type { get; private set; }

		public List<DRDataQuestGroup> QuestGroupList
		{
			get
			{
				// Builds a fresh list on every read and keeps the group order of
				// FullQuestGroupList. A group is dropped when its time condition fails now or its
				// status is Unavailable.
				List<DRDataQuestGroup> _list = new List<DRDataQuestGroup>();

				foreach (var questGroup in this.FullQuestGroupList)
				{
					if (!questGroup.IsAvailable(DRServerTime.Time))
					{
						continue;
					}
					else if (questGroup.Status == EQuestStatus.Unavailable)
					{
						continue;
					}

					_list.Add(questGroup);
				}
				
				return _list;
			}
		}

		/// <summary>
		/// クエストグループリスト.
		/// </summary>
		/// <value>The quest group list.</value>
		public List<DRDataQuestGroup> FullQuestGroupList
		{
			get
			{
				if (this._fullQuestGroupList == null)
				{
					this.LinkDataReferences();
				}
				return this._fullQuestGroupList;
			}
		}

		private List<DRDataQuestGroup> _fullQuestGroupList;

		/// <summary>
		/// 開催時条件.
		/// </summary>
		/// <value>The time condition group set.</value>
		public DRDataTimeConditionGroupSet TimeConditionGroupSet
		{
			get
			{
				// Links only when a time condition ID exists. Without one the set stays null, and
				// IsAvailable then returns true for any time.
				if (this._timeConditionGroupSet == null
						&& this._timeConditionSetID.HasValue == true)
				{
					this.LinkDataReferences();
				}
				return this._timeConditionGroupSet;
			}
		}

		private DRDataTimeConditionGroupSet _timeConditionGroupSet;
		private List<Int64> _questGroupIDList;
		private Int64? _timeConditionSetID;

		/// <summary>
		/// 開催状態
		/// </summary>
		public EQuestStatus Status
		{
			get
			{
				// Applies the same filter as QuestGroupList but stops at the first group that
				// passes, returning NotCleared. With no passing group, or no groups at all, the
				// category is Unavailable.
				foreach (var questGroup in this.FullQuestGroupList)
				{
					var time = DRServerTime.Time;
					if (!questGroup.IsAvailable(time))
					{
						continue;
					}
					else if (questGroup.Status == EQuestStatus.Unavailable)
					{
						continue;
					}
					return EQuestStatus.NotCleared;
				}

				return EQuestStatus.Unavailable;
			}
		}

		/// <summary>
		/// Gets the special web view UR.
		/// </summary>
		/// <value>The special web view UR.</value>
		public string SpecialWebViewURL { get; private set; }

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public DRDataQuestCategory(Int64 id, string name, EQuestType type, string url,
				List<Int64> questGroupIDList, Int64? timeConditionSetID)
			: base(id)
		{
			this.Name = name;
			this.Type = type; ;
			this.SpecialWebViewURL = url;
			this._questGroupIDList = questGroupIDList;
			this._timeConditionSetID = timeConditionSetID;
		}

		/// <summary>
		/// 表示する条件を満たしているかをチェックする.
		/// </summary>
		/// <returns><c>true</c>, if met was ised, <c>false</c> otherwise.</returns>
		public bool IsAvailable(DateTime checkTime)
		{
			return TimeConditionGroupSet == null
				|| TimeConditionGroupSet.IsConditionMet(checkTime) == true;
		}

		public override void InitializeFromDB()
		{
		}

		public override void LinkDataReferences()
		{
			var dataMgr = DRDataManager.Instance;
			// Rebuilds the group list from scratch in the order of the stored IDs, so calling this
			// again replaces entries rather than duplicating them.
			this._fullQuestGroupList = new List<DRDataQuestGroup>();
			var qMgr = dataMgr.QuestManager;
			for (int i = 0; i < this._questGroupIDList.Count; ++i)
			{
				var questGroup = qMgr.GetQuestGroup(this._questGroupIDList[i]);
				this._fullQuestGroupList.Add(questGroup);
			}

			if (this._timeConditionSetID.HasValue == true)
			{
				this._timeConditionGroupSet = dataMgr.MiscManager.GetTimeConditionGroupSet(this._timeConditionSetID.Value);
			}
		}

		public static void LoadFromDB(ref DRDataDictionary<Int64, DRDataQuestCategory> questCategoryDict)
		{
			var databaseMgr = DRDatabaseManager.Instance;

			var questGroupIDDict = new DRDataDictionary<Int64, List<Int64>>();
			// Group IDs are loaded before the categories so that each category's list can be
			// attached in its constructor.
			LoadQuestGroupIDFromDB(ref questGroupIDDict);

			var sql = "SELECT"
				+ " id"
				+ " , name"
				+ " , kind"
				+ " , url"
				+ " , time_condition_set_id"
				+ " FROM quest_categories "
				+ " ORDER BY order_number ";

			// Any exception is swallowed, leaving the categories read so far in the dictionary.
			try
			{
				using (var reader = databaseMgr.ExecuteQuery(sql))
				{
					if (reader.HasRows == true)
					{
						while (reader.Read() == true)
						{
							var columnIndex = 0;
							var id = reader.GetInt64(columnIndex); ++columnIndex;
							var name = reader.GetString(columnIndex); ++columnIndex;
							// kind is stored as an integer and cast directly to EQuestType.
							var kind = (EQuestType)reader.GetInt32(columnIndex); ++columnIndex;
							// A null url or time_condition_set_id column becomes null. A null time
							// condition ID means the category has no time restriction.
							var url = reader.IsDBNull(columnIndex) == true
									? null : reader.GetString(columnIndex); ++columnIndex;
							var timeConditionSetID = reader.IsDBNull(columnIndex)
									? default(long?) : ((long?)reader.GetInt64(columnIndex)); ++columnIndex;
							var questGroupIDList = questGroupIDDict.DRGetValue(id, true);
							var questCategory = new DRDataQuestCategory(id
									, name, kind, url, questGroupIDList, timeConditionSetID);
							questCategoryDict.Add(questCategory.ID, questCategory);
						}
					}
					else
					{
						// NOP
					}
				}
			}
			catch (Exception)
			{
				// ERROR
			}
		}

		private static void LoadQuestGroupIDFromDB(ref DRDataDictionary<Int64, List<Int64>> questGroupIDDict)
		{
			var databaseMgr = DRDatabaseManager.Instance;

			var sql = "SELECT"
				+ " id"
				+ " , quest_category_id"
				+ " FROM quest_groups"
				+ " WHERE quest_category_id IS NOT NULL "
				+ " ORDER BY order_number ";

			try
			{
				using (var reader = databaseMgr.ExecuteQuery(sql))
				{
					if (reader.HasRows == true)
					{
						while (reader.Read() == true)
						{
							var questGroupID = reader.GetInt64(0);
							var questCategoryID = reader.GetInt64(1);
							// Creates a category's list on its first group. Because the query is
							// ordered by order_number, each list keeps that order.
							var questGroupIDList = questGroupIDDict.DRGetValue(questCategoryID, false);
							if (questGroupIDList == null)
							{
								questGroupIDList = new List<long>();
								questGroupIDDict.Add(questCategoryID, questGroupIDList);
							}
							questGroupIDList.Add(questGroupID);
						}
					}
					else
					{
						// NOP
					}
				}
			}
			catch (Exception)
			{
				// ERROR
			}
		}
	}
}
