/*
 * Ties a quest to a special clear condition and the reward set granted for meeting it, together
 * with the user's clear count for that pair. LoadFromDB first reads every row of
 * user_quest_reward_conditions into a map of quest to condition to count. It then reads
 * quest_special_clear_rewards and looks up each reward's count in that map. InitializeFromDB can
 * refresh the count for one instance by querying just its quest and condition pair. The condition
 * and the reward set are resolved lazily from the quest and economy managers.
 */
using System;
using System.Text;

namespace DRData
{
	/// <summary>
	/// 特殊クリア条件報酬データ.
	/// </summary>
	public class DRDataQuestClearConditionReward : ADRDatabaseInitializedData
	{
		/// <summary>
		/// クエストID.
		/// </summary>
		/// <value>The quest I.</value>
		public Int64 QuestID { get; private set; }

		public DRDataQuest.ESpecialClearConditionStatus Status
		{
			get
			{
				var ret = default(DRDataQuest.ESpecialClearConditionStatus);
				var count = this._clearCount;
				// A recorded non-zero count means Cleared. A missing record (null) or a count of 0
				// means Active. For example, counts of null, 0 and 2 give Active, Active and
				// Cleared.
				if (count.HasValue == true && count.Value != 0)
				{
					ret = DRDataQuest.ESpecialClearConditionStatus.Cleared;
				}
				else
				{
					ret = DRDataQuest.ESpecialClearConditionStatus.Active;
				}
				return ret;
			}
		}

		/// <summary>
		/// 条件.
		/// </summary>
		/// <value>The condition.</value>
		public DRDataQuestClearCondition Condition
		{
			get
			{
				if (this._condition == null)
				{
					// One LinkDataReferences call resolves both the condition and the reward set,
					// so reading either property fills both.
					this.LinkDataReferences();
				}
				return this._condition;
			}
		}

		private DRDataQuestClearCondition _condition;

		/// <summary>
		/// 報酬セット.
		/// </summary>
		/// <value>The reward set.</value>
		public DRDataRewardSet RewardSet
		{
			get
			{
				if (this._rewardSet == null)
				{
					this.LinkDataReferences();
				}
				return this._rewardSet;
			}
		}

		private DRDataRewardSet _rewardSet;
		private Int64 _questRewardConditionID;
		private Int64 _rewardSetID;
		private Int32? _clearCount;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public DRDataQuestClearConditionReward(Int64 id, Int64 questID, Int64 conditionID, Int64 rewardSetID, Int32? clearCount)
			: base(id)
		{
			this.QuestID = questID;
			this._questRewardConditionID = conditionID;
			this._rewardSetID = rewardSetID;
			this._clearCount = clearCount;
		}

		private const string SELECT_ALL = "SELECT"
				+ " id"
				+ " , quest_id"
				+ " , quest_reward_condition_id"
				+ " , reward_set_id"
				+ " FROM quest_special_clear_rewards ";

		/// <summary>
		/// Reads the user's clear counts per condition. It is used unfiltered for the bulk load and
		/// with a WHERE clause for a single quest and condition pair.
		/// </summary>
		private const string SELECT_ALL_CLEAR_COUNT = "SELECT"
				+ " quest_id"
				+ " , quest_reward_condition_id"
				+ " , count"
				+ " FROM user_quest_reward_conditions ";

		public override void InitializeFromDB()
		{
			// Overwrites the count from the bulk load. When no user row exists, or the query
			// throws, the count becomes null and Status reads Active.
			this._clearCount = LoadQuestConditionClearCountFromDB(this.QuestID, this._questRewardConditionID);
		}

		public override void LinkDataReferences()
		{
            base.LinkDataReferences();
            this._condition = DRDataManager.Instance.QuestManager.GetQuestSpecialClearCondition(this._questRewardConditionID);
            this._rewardSet = DRDataManager.Instance.EconomyManager.GetRewardSet(this._rewardSetID);
		}

		public static void LoadFromDB(ref DRDataDictionary<Int64, DRDataQuestClearConditionReward> conditionRewardDict)
		{
			var databaseMgr = DRDatabaseManager.Instance;

			var questConditionClearCountDict = new DRDataDictionary<Int64, DRDataDictionary<Int64, Int32>>();
			LoadQuestConditionClearCountFromDB(ref questConditionClearCountDict);

			var sql = SELECT_ALL;

			// Exceptions are swallowed, and rewards added before a failure remain.
			try
			{
				using (var reader = databaseMgr.ExecuteQuery(sql))
				{
					if (reader.HasRows == true)
					{
						while (reader.Read() == true)
						{
							var cnt = 0;

							var id = reader.GetInt64(cnt); ++cnt;
							var questID = reader.GetInt64(cnt); ++cnt;
							var conditionID = reader.GetInt64(cnt); ++cnt;
							var rewardSetID = reader.GetInt64(cnt); ++cnt;

							var clearCount = default(Int32?);

							// A quest with no user rows gives null here, and a condition missing
							// for that quest is screened by ContainsKey. Both cases leave
							// clearCount null.
							var conditionClearCountDict = questConditionClearCountDict.DRGetValue(questID, false);
							if (conditionClearCountDict != null
									&& conditionClearCountDict.ContainsKey(conditionID) == true)
							{
								clearCount = conditionClearCountDict.DRGetValue(conditionID, true);
							}

							var conditionReward = new DRDataQuestClearConditionReward(id, questID, conditionID, rewardSetID, clearCount);
							conditionRewardDict.Add(conditionReward.ID, conditionReward);
						}
					}
				}
			}
			catch (Exception)
			{
				// ERROR
			}
		}

		private static void LoadQuestConditionClearCountFromDB(ref DRDataDictionary<Int64, DRDataDictionary<Int64, Int32>> questConditionClearCountDict)
		{
			var databaseMgr = DRDatabaseManager.Instance;

			var sql = SELECT_ALL_CLEAR_COUNT;

			try
			{
				using (var reader = databaseMgr.ExecuteQuery(sql))
				{
					if (reader.HasRows == true)
					{
						while (reader.Read() == true)
						{
							var cnt = 0;

							var questID = reader.GetInt64(cnt++);
							var conditionID = reader.GetInt64(cnt++);
							var count = reader.GetInt32(cnt++);

							// Builds the nested map of quest ID to condition ID to count, creating
							// the inner map on a quest's first row.
							var conditionClearCountDict = questConditionClearCountDict.DRGetValue(questID, false);
							if (conditionClearCountDict == null)
							{
								conditionClearCountDict = new DRDataDictionary<Int64, Int32>();
								questConditionClearCountDict.Add(questID, conditionClearCountDict);
							}
							conditionClearCountDict.Add(conditionID, count);
						}
					}
				}
			}
			catch (Exception)
			{
				// ERROR
			}
		}

		private static Int32? LoadQuestConditionClearCountFromDB(Int64 quest_id, Int64 condition_id)
		{
			var databaseMgr = DRDatabaseManager.Instance;

			var ret = default(Int32?);

			try
			{
				var builder = new StringBuilder(SELECT_ALL_CLEAR_COUNT);
				builder.AppendFormat(" WHERE quest_id={0} AND quest_reward_condition_id={1} ", quest_id, condition_id);
				var sql = builder.ToString();

				using (var reader = databaseMgr.ExecuteQuery(sql))
				{
					if (reader.HasRows == true)
					{
						// If several rows match, the loop keeps the count from the last row read.
						while (reader.Read() == true)
						{
							var cnt = 0;

							var questID = reader.GetInt64(cnt++);
							var conditionID = reader.GetInt64(cnt++);
							var count = reader.GetInt32(cnt++);

							ret = count;
						}
					}
				}
			}
			catch (Exception)
			{
				// ERROR
			}
			return ret;
		}
	}
}
