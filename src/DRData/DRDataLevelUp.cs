/*
 * Loads level rows into DRDataLevelUp objects keyed by level number instead of row id. Each object
 * holds the required exp and an optional reward set id. The reward set is resolved from the
 * economy manager, either through LinkDataReferences or lazily on the first RewardSet access.
 */
using System;

using Mono.Data.Sqlite;

namespace DRData
{
    /// <summary>
    /// レベル情報クラス
    /// </summary>
    public class DRDataLevelUp : ADRDatabaseInitializedData
    {

        /// <summary>
        /// The resolved reward set; it stays null until linking finds one for _rewardSetID.
        /// </summary>
        private DRDataRewardSet _rewardSet;
        /// <summary>
        /// Null when the reward_set_id column is NULL; then there is nothing to link and RewardSet
        /// stays null.
        /// </summary>
        private long? _rewardSetID;
        
        /// <summary>コンストラクタ</summary>
		public DRDataLevelUp(long id, int level, int exp , long? rewardSetID) : base(id)
		{
            this.Level = level;
            this.Exp = exp;
            this._rewardSetID = rewardSetID;
        }

        /// <summary>レベル</summary>
        public int Level { get; private set; }

        /// <summary>必要経験値</summary>
		public int Exp { get; private set; }

		/// <summary>レベルアップ時のボーナス</summary>
		public DRDataRewardSet RewardSet
		{
			get{
				// Links on demand only when an id exists and nothing has been resolved yet. If the
				// lookup gives null, the condition holds again, so the lookup repeats on the next
				// access.
				if (_rewardSetID.HasValue && _rewardSet == null)
					LinkDataReferences();
				return _rewardSet;
			}
		}

        /// <summary>ロード後に参照データなど初期化される必要のあるデータの初期化処理</summary>
        public override void InitializeFromDB()
        {
        }

        /// <summary>ロード後に参照データのリンク処理</summary>
        public override void LinkDataReferences()
        {
            if ( _rewardSetID != null )
                this._rewardSet = DRDataManager.Instance.EconomyManager.GetRewardSet(_rewardSetID.Value);
        }

        /// <summary>レベルアップ時ボーナス.DBから全てのデータをロードする。</summary>
        public static void LoadFromDB(ref DRDataDictionary<int, DRDataLevelUp> levelUpDict)
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

            try
            {
                using (SqliteDataReader reader = databaseManager.ExecuteQuery("SELECT id, level, exp, reward_set_id FROM levels"))
                {
                    if (reader.HasRows == true)
                    {
                        while (reader.Read() == true)
                        {
                            int index = 0;
                            long id = reader.GetInt64(index); index++;
                            int level = reader.GetInt32(index); index++;
                            int exp = reader.GetInt32(index); index++;
                            // reward_set_id is nullable, so IsDBNull is checked first and a NULL
                            // becomes a null id without calling GetInt64.
                            long? rewardSetID = reader.IsDBNull(index) ? null : (long?)reader.GetInt64(index); index++;
                            DRDataLevelUp data = new DRDataLevelUp(id, level, exp, rewardSetID);

                            // Keyed by Level, not id, so callers look entries up by level number.
                            levelUpDict.Add(data.Level, data);
                        }
                    }
                    else
                    {
                        // 1件もデータを取得できませんでした.
                    }
                }
            }
            catch (Exception)
            {
                // なかったことにする.
            }
        }
    }
}
