/*
 * Reads every row of growth_up_limits into DRDataGrowthUpLimit objects keyed by id. Each object
 * holds the unit rank, over rank, over-max-level count and max level, all set once in the
 * constructor. There is nothing to initialize or link after loading. If the query or a read
 * throws, the exception is swallowed and the dictionary keeps the rows added before it.
 */
using System;

using Mono.Data.Sqlite;

namespace DRData
{
    /// <summary>成長上限クラス</summary>
    public class DRDataGrowthUpLimit : ADRDatabaseInitializedData
    {
        public DRDataGrowthUpLimit( long id, int unitRank, int overRank, int overMaxLevelCount, int maxLevel )
            : base( id )
        {
            UnitRank = unitRank;
            OverRank = overRank;
            OverMaxLevelCount = overMaxLevelCount;
            MaxLevel = maxLevel;
        }

        /// <summary>初日にドロップで入手するユニットのランク</summary>
        public int UnitRank { get; private set; }

        /// <summary>突破回数最大値</summary>
        public int OverRank { get; private set; }

        /// <summary>突破回数に応じたレベルの逓増</summary>
        public int OverMaxLevelCount { get; private set; }

        /// <summary>最大レベル</summary>
        public int MaxLevel { get; private set; }

        /// <summary>ロード後に参照データなど初期化される必要のあるデータの初期化処理</summary>
        public override void InitializeFromDB()
        {
        }

        /// <summary>成長上限.DBから全てのデータをロードする。</summary>
        public static void LoadFromDB( ref DRDataDictionary<long, DRDataGrowthUpLimit> GrowthUpLimitDict )
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

            try
            {
                // The selected column order must match the index sequence below: id, unit_rank,
                // over_rank, over_max_level_count, max_level.
                using( SqliteDataReader reader = databaseManager.ExecuteQuery( "SELECT id, unit_rank, over_rank, over_max_level_count, max_level FROM growth_up_limits" ) )
                {
                    if( reader.HasRows == true )
                    {
                        while( reader.Read() == true )
                        {
                            // The index restarts at 0 for each row, so the columns are read
                            // strictly in select order.
                            int index = 0;
                            long id = reader.GetInt64( index ); index++;
                            int unitRank = reader.GetInt32( index ); index++;
                            int overRank = reader.GetInt32( index ); index++;
                            int overMaxLevelCount = reader.GetInt32( index ); index++;
                            int maxLevel = reader.GetInt32( index ); index++;

                            DRDataGrowthUpLimit growthUpLimit = new DRDataGrowthUpLimit( id, unitRank, overRank, overMaxLevelCount, maxLevel );

                            // Keyed by the row id.
                            GrowthUpLimitDict.Add( growthUpLimit.ID, growthUpLimit );
                        }
                    }
                    else
                    {
                        // 1件もデータを取得できませんでした.
                    }
                }
            }
            catch( Exception )
            {
                // なかったことにする.
            }
        }
    }
}
