/*
 * Loads every row of the rewards table in one query. Each row is stored twice: once keyed by its
 * own ID and once in a list grouped by reward_set_id. Each object keeps the raw parent type,
 * parent ID and amount and does no linking itself. DRDataRewardSet later reads the grouped lists
 * through the economy manager to build concrete rewards.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;


namespace DRData
{
	/// <summary>
	/// 報酬格納テーブルのクラス
	/// </summary>
	public class DRDataReward : ADRDatabaseInitializedData
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="id">id</param>
		/// <param name="reward_set_id">報酬セットID</param>
		/// <param name="parent_type">trueならテーブル、falseならパーツ</param>
		/// <param name="parent_id">trueならreward_tablesテーブルへのID、falseならreward_partsテーブルへのID</param>
		/// <param name="amount">報酬数</param>
		public DRDataReward(
			long id
			, long reward_set_id
			, int parent_type
			, long parent_id
			, int amount) : base(id)
		{
			RewardSetID = reward_set_id;
			// parent_type is cast straight to ERewardType, so any integer in the column becomes an
			// enum value with no range check.
			RewardType = (ERewardType)parent_type;
			ParentID = parent_id;
			Amount = amount;
		}

		/// <summary>
		/// 報酬セットのID
		/// </summary>
		public long RewardSetID { get; protected set; }

		/// <summary>
		/// 報酬種別
		/// </summary>
		public ERewardType RewardType { get; protected set; }

		/// <summary>
		/// 参照先テーブルのID
		/// </summary>
		public long ParentID { get; protected set; }

		/// <summary>
		/// 報酬数
		/// </summary>
		public int Amount { get; protected set; }

		/// <summary>
		/// データベースから情報を取得して初期化
		/// </summary>
		public override void InitializeFromDB()
		{
		}

		/// <summary>
		/// 依存関係にあるデータをリンクする
		/// </summary>
		public override void LinkDataReferences()
		{
		}

		/// <summary>
		/// データベースからデータを一括取得する
		/// </summary>
		/// <param name="rewardDict">報酬リスト管理（参照渡し）</param>
		/// <param name="rewardDictByRewardSetID">報酬リストを報酬セットIDで束ねたもの（参照先）</param>
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataReward> rewardDict, ref DRDataDictionary<long, List<DRDataReward>> rewardDictByRewardSetID)
		{
			//データベースインスタンス
			DRDatabaseManager target_db = DRDatabaseManager.Instance;

			// Any exception ends the load silently, and both dictionaries keep whatever rows were
			// added before the failure.
			try
			{
				//データベースからマスターデータを取得
				using (SqliteDataReader reader = target_db.ExecuteQuery("SELECT id, reward_set_id, parent_type , parent_id , amount FROM rewards ORDER BY id"))
				{
					if (reader.HasRows)
					{
						//報酬リスト管理クラスを順次生成
						while (reader.Read())
						{
							// The column index restarts at zero for each row, and the reads below
							// follow the SELECT order.
							int index = 0;

							long tmpID			= reader.GetInt64(index);		index++;
							long tmpRewardSetID	= reader.GetInt64(index);		index++;
							//報酬タイプ
							int tmpType			= reader.GetInt32(index);		index++;
							long tmpParentID	= reader.GetInt64(index);		index++;
							int tmpAmount		= reader.GetInt32(index);		index++;

							DRDataReward tmpReward = new DRDataReward(tmpID, tmpRewardSetID, tmpType, tmpParentID, tmpAmount);

							//報酬テーブルにセットする
							rewardDict.Add(tmpReward.ID, tmpReward);

							//報酬リストを報酬セットIDで束ねたものを追加する
							if (rewardDictByRewardSetID.ContainsKey(tmpReward.RewardSetID) == false)
							{
								// The first reward seen for a set ID creates its list. For
								// example, rows (id 1, set 10), (2, 10), (3, 11) produce {10: [1,
								// 2], 11: [3]}.
								rewardDictByRewardSetID.Add(tmpReward.RewardSetID, new List<DRDataReward>());
							}
							// Fetches the list that is guaranteed to exist at this point. Because
							// the query orders by id, each set's list ends up in ascending reward
							// ID order.
							rewardDictByRewardSetID.DRGetValue(tmpReward.RewardSetID, true).Add(tmpReward);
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
