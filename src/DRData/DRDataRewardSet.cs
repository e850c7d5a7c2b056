/*
 * Loads every reward set (ID and name) in bulk. LinkDataReferences then fills RewardList by asking
 * the economy manager for the DRDataReward rows grouped under this set's ID and generating a
 * DRReward from each one. The reward rows must therefore be loaded before sets are linked.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;

namespace DRData
{
	/// <summary>
	/// 報酬セット格納テーブルのクラス
	/// </summary>
	public class DRDataRewardSet : ADRDatabaseInitializedData
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="id">報酬セットID</param>
		/// <param name="name">セット名</param>
		public DRDataRewardSet(long id, string name) : base(id)
		{
			Name = name;
			// The list is created empty here so that LinkDataReferences can clear and refill it on
			// every call.
			RewardList = new List<DRReward>();
		}

		/// <summary>
		/// 名称
		/// </summary>
		public string			Name		{ get; private set; }
		/// <summary>
		/// 報酬リスト
		/// </summary>
		public List<DRReward>	RewardList	{ get; private set; }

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
			//リストを初期化
			RewardList.Clear();

			//報酬を生成
			DRDataEconomyManager economyManager = DRDataManager.Instance.EconomyManager;
			// The set's own ID is the grouping key built by DRDataReward.LoadFromDB. A null result
			// leaves RewardList empty.
			List<DRDataReward> rewardList = economyManager.GetRewardList(ID, false);
			if (rewardList != null)
			{
				foreach (DRDataReward tmpReward in rewardList)
				{
					// Each stored reward row's type, parent ID and amount are turned into a
					// concrete reward object, in the order of the grouped list.
					DRReward tmpReward2 = economyManager.GenerateReward(tmpReward.RewardType, tmpReward.ParentID, tmpReward.Amount);
					RewardList.Add(tmpReward2);
				}
			}
		}

		/// <summary>
		/// データベースからデータを一括取得する
		/// </summary>
		/// <param name="rewardSetDict">報酬セット管理リスト（参照渡し）</param>
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataRewardSet> rewardSetDict)
		{
			//データベースインスタンス
			DRDatabaseManager target_db = DRDatabaseManager.Instance;

			try
			{
				//データベースからマスターデータを取得
				using (SqliteDataReader reader = target_db.ExecuteQuery("SELECT id , name FROM reward_sets"))
				{
					if (reader.HasRows)
					{
						//報酬リスト管理クラスを順次生成
						while (reader.Read())
						{
							int index = 0;

							long tmpID		= reader.GetInt64(index);	index++;
							// A NULL name is kept as null, not converted to an empty string.
							string tmpName	= (reader.IsDBNull(index) == false) ? reader.GetString(index) : null; index++;

							DRDataRewardSet tmpRewardSet = new DRDataRewardSet(tmpID, tmpName);

							//報酬リスト格納テーブルにセットする
							rewardSetDict.Add(tmpRewardSet.ID, tmpRewardSet);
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
