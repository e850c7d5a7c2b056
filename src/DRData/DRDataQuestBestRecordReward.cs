/*
 * Holds one clear-time reward row from quest_best_record_rewards: the quest it belongs to, the
 * reward set to grant and an optional minimum clear time. Both static LoadFromDB overloads run the
 * shared SELECT_ALL, one for every row and one for a single quest, and turn each row into an
 * instance through CreateInstance, which converts the stored seconds into ticks. The reward set is
 * resolved lazily through the economy manager the first time RewardSet is read.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DRData
{
	/// <summary>
	/// ベストレコード報酬データ.
	/// </summary>
	public class DRDataQuestBestRecordReward : ADRDatabaseInitializedData
	{
		/// <summary>
		/// クエストID.
		/// </summary>
		/// <value>The quest I.</value>
		public Int64 QuestID { get; private set; }

		/// <summary>
		/// クリア時間報酬最低ライン.
		/// </summary>
		/// <value>The bottom best record.</value>
		public TimeSpan? BottomBestRecord
		{
			get
			{
				// _bottomBestRecordSec already holds ticks, because CreateInstance multiplies the
				// column by TimeSpan.TicksPerSecond, so the TimeSpan(long ticks) constructor gives
				// the duration. For example, a column value of 90 becomes 900,000,000 ticks, and
				// this returns 00:01:30. A null column gives a null TimeSpan.
				var ret = default(TimeSpan?);
				if (_bottomBestRecordSec.HasValue)
				{
					ret = new TimeSpan(_bottomBestRecordSec.Value);
				}
				return ret;
			}
		}
		private Int64? _bottomBestRecordSec;

		/// <summary>
		/// 報酬セット.
		/// </summary>
		/// <value>The reward set.</value>
		public DRDataRewardSet RewardSet
		{
			get
			{
				// Links on demand, and while the manager returns null for the ID, every read
				// repeats the lookup.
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
		public DRDataQuestBestRecordReward(Int64 id, Int64 questID, Int64 rewardSetID, Int64? bottomBestRecordSec)
			: base(id)
		{
			QuestID = questID;
			this._rewardSetID = rewardSetID;
			this._bottomBestRecordSec = bottomBestRecordSec;
		}

		private const string SELECT_ALL = "SELECT"
				+ " id"
				+ " , quest_id"
				+ " , reward_set_id"
				+ " , bottom_best_record_sec"
				+ " FROM quest_best_record_rewards ";

		public override void InitializeFromDB()
		{
		}

		public override void LinkDataReferences()
		{
            this._rewardSet = DRDataManager.Instance.EconomyManager.GetRewardSet(this._rewardSetID);
		}

		public static void LoadFromDB(ref DRDataDictionary<Int64, DRDataQuestBestRecordReward> clearTimeRewardDict)
		{
			var databaseMgr = DRDatabaseManager.Instance;

			var sql = SELECT_ALL;

			// Any exception is caught and dropped, so rows added before the failure stay in the
			// dictionary and the caller gets no signal.
			try
			{
				using (var reader = databaseMgr.ExecuteQuery(sql))
				{
					if (reader.HasRows == true)
					{
						while (reader.Read() == true)
						{
							var bestRecordReward = CreateInstance(reader);
							clearTimeRewardDict.Add(bestRecordReward.ID, bestRecordReward);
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

		public static void LoadFromDB(ref List<DRDataQuestBestRecordReward> clearTimeRewardList, Int64 questID)
		{
			var databaseMgr = DRDatabaseManager.Instance;

			var builder = new StringBuilder(SELECT_ALL);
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
							var bestRecordReward = CreateInstance(reader);
							// Appends to the caller's list without clearing it first, so repeated
							// calls accumulate rows.
							clearTimeRewardList.Add(bestRecordReward);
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

		private static DRDataQuestBestRecordReward CreateInstance(Mono.Data.Sqlite.SqliteDataReader reader)
		{
			var cnt = 0;

			// Column indexes follow the order of SELECT_ALL, so a new column must take the same
			// position in both.
			var id = reader.GetInt64(cnt); ++cnt;
			var questID = reader.GetInt64(cnt); ++cnt;
			var rewardSetID = reader.GetInt64(cnt); ++cnt;
			var bottomBestRecordSec = default(Int64?);
			bottomBestRecordSec = reader.IsDBNull(cnt)
					? default(long?) : ((long?)reader.GetInt64(cnt))*TimeSpan.TicksPerSecond; ++cnt;

			var bestRecordReward = new DRDataQuestBestRecordReward(id, questID, rewardSetID, bottomBestRecordSec);
			return bestRecordReward;
		}
	}
}
