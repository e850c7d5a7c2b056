/*
 * Holds one row of quest_clear_count_rewards: the quest, a clear count, a looping flag, an
 * increment amount and the reward set to grant. Both LoadFromDB overloads share SELECT_ALL and
 * CreateInstance. One loads every row into a dictionary keyed by ID, and the other loads one
 * quest's rows into a list. The reward set is looked up lazily through the economy manager. A
 * failure while loading is logged through DRDataDebug.LogException and then swallowed, keeping the
 * rows read so far.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DRData
{
	/// <summary>
	/// クリア回数報酬データ.
	/// </summary>
	public class DRDataQuestClearCountReward : ADRDatabaseInitializedData
	{
		/// <summary>
		/// クエストID.
		/// </summary>
		/// <value>The quest I.</value>
		public Int64 QuestID { get; private set; }

		/// <summary>
		/// クリア回数.
		/// </summary>
		/// <value>The quest clear count.</value>
		public Int32 ClearCount { get; private set; }

		/// <summary>
		/// ループが発生する.
		/// </summary>
		/// <value><c>true</c> if is loop; otherwise, <c>false</c>.</value>
		public bool IsLooping { get; private set; }

		/// <summary>
		/// ループ増加条件.
		/// </summary>
		/// <value>The loop point.</value>
		public Int32 LoopPoints { get; private set; }

		/// <summary>
		/// 報酬セット.
		/// </summary>
		/// <value>The reward set.</value>
		public DRDataRewardSet RewardSet
		{
			get
			{
				// Repeats the lookup on every read while the manager returns null for the ID.
				if (this._rewardSet == null)
				{
					this.LinkDataReferences();
				}
				return this._rewardSet;
			}
		}

		private DRDataRewardSet _rewardSet;
		private Int64 _rewardSetID;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public DRDataQuestClearCountReward(Int64 id, Int64 questID, Int32 clearCount,
				bool isLoop, Int32 loopPoint, Int64 rewardSetID)
			: base(id)
		{
			this.QuestID = questID;
			this.ClearCount = clearCount;
			this.IsLooping = isLoop;
			this.LoopPoints = loopPoint;
			this._rewardSetID = rewardSetID;
		}

		private const string SELECT_ALL = "SELECT"
				+ " id"
				+ " , quest_id"
				+ " , clear_count"
				+ " , is_loop"
				+ " , increment_amount"
				+ " , reward_set_id"
				+ " FROM quest_clear_count_rewards ";

		public override void InitializeFromDB()
		{
		}

		public override void LinkDataReferences()
		{
            this._rewardSet = DRDataManager.Instance.EconomyManager.GetRewardSet(this._rewardSetID);
		}

		public static void LoadFromDB(ref DRDataDictionary<Int64, DRDataQuestClearCountReward> clearCountRewardDict)
		{
			var databaseMgr = DRDatabaseManager.Instance;

			var sql = SELECT_ALL;

			try
			{
				using (var reader = databaseMgr.ExecuteQuery(sql))
				{
					if (reader.HasRows == true)
					{
						while (reader.Read() == true)
						{
							var data = CreateInstance(reader);
							clearCountRewardDict.Add(data.ID, data);
						}
					}
					else
					{
						// NOP
					}
				}
			}
			catch (Exception e)
			{
				// ERROR
				DRDataDebug.LogException(e);
			}
		}

		public static void LoadFromDB(ref List<DRDataQuestClearCountReward> clearCountRewardList, Int64 questID)
		{
			var databaseMgr = DRDatabaseManager.Instance;

			var builder = new StringBuilder(SELECT_ALL);
			// Restricts the same column list to one quest, so CreateInstance can read rows from
			// either query.
			builder.AppendFormat(" WHERE quest_id={0} ", questID);
			var sql = builder.ToString();

			try
			{
				using (var reader = databaseMgr.ExecuteQuery(sql))
				{
					if (reader.HasRows == true)
					{
						while (reader.Read() == true)
						{
							var data = CreateInstance(reader);
							// Appends to the given list without clearing it first.
							clearCountRewardList.Add(data);
						}
					}
					else
					{
						// NOP
					}
				}
			}
			catch (Exception e)
			{
				// ERROR
				DRDataDebug.LogException(e);
			}
		}

		private static DRDataQuestClearCountReward CreateInstance(Mono.Data.Sqlite.SqliteDataReader reader)
		{
			var cnt = 0;

			var id = reader.GetInt64(cnt); ++cnt;
			var questID = reader.GetInt64(cnt); ++cnt;
			var clearCount = reader.GetInt32(cnt); ++cnt;
			// is_loop is stored as an integer and converted through
			// DRUtility.Data.DBIntegerToBool.
			var isLoop = DRUtility.Data.DBIntegerToBool(reader.GetInt32(cnt)); ++cnt;
			// A null increment_amount is read as 0. The other columns are read without null
			// checks, in SELECT_ALL order.
			var loopPoint = reader.IsDBNull(cnt) ? 0 : reader.GetInt32(cnt); ++cnt;
			var rewardSetID = reader.GetInt64(cnt); ++cnt;

			var data = new DRDataQuestClearCountReward(id, questID, clearCount, isLoop, loopPoint, rewardSetID);
			return data;
		}
	}
}
