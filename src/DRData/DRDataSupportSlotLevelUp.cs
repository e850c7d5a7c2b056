/*
 * Reads every support_slot_levels row into DRDataSupportSlotLevelUp objects keyed by row id. Each
 * object holds a level with its slot row and column numbers. Nothing is initialized or linked
 * after loading. Any exception during the read is swallowed, leaving the rows added before it.
 */
using System;

using Mono.Data.Sqlite;

namespace DRData
{
    /// <summary>
    /// スロット拡張クラス
    /// </summary>
    public class DRDataSupportSlotLevelUp : ADRDatabaseInitializedData
    {
        /// <summary>コンストラクタ</summary>
        public DRDataSupportSlotLevelUp( long id, int level, int slotRow, int slotColumn )
            : base( id )
        {
            Level = level;
            SlotRowNumber = slotRow;
            SlotColumnNumber = slotColumn;
        }

        /// <summary>レベル</summary>
        public int Level { get; private set; }

        /// <summary>スロット追加分（矢を外した時の何分上に新しくスロットを追加するのか）</summary>
        public int SlotRowNumber { get; private set; }
        /// <summary>
        /// Read from slot_column_number and paired with SlotRowNumber for the same level.
        /// </summary>
        public int SlotColumnNumber { get; private set; }

        /// <summary>ロード後に参照データなど初期化される必要のあるデータの初期化処理</summary>
        public override void InitializeFromDB()
        {
        }

        /// <summary>ロード後に参照データのリンク処理</summary>
        public override void LinkDataReferences()
        {
        }

        /// <summary>サポートスロット拡張情報ロード処理</summary>
        public static void LoadFromDB( ref DRDataDictionary<long, DRDataSupportSlotLevelUp> dataDict )
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

            try
            {
                // The column order id, level, slot_row_number, slot_column_number matches the
                // post-incremented index reads below.
                using( SqliteDataReader reader = databaseManager.ExecuteQuery( "SELECT id , level , slot_row_number , slot_column_number FROM support_slot_levels" ) )
                {
                    if( reader.HasRows == true )
                    {
                        while( reader.Read() == true )
                        {
                            // Each read uses the index and then moves it on by one, so the four
                            // reads take columns 0 to 3 in order.
                            int index = 0;
                            long id = reader.GetInt64( index++ );
                            int level = reader.GetInt32( index++ );
                            int slotRow = reader.GetInt32( index++ );
                            int slotColumn = reader.GetInt32( index++ );

                            DRDataSupportSlotLevelUp data = new DRDataSupportSlotLevelUp( id, level, slotRow, slotColumn );

                            // Keyed by row id rather than by level.
                            dataDict.Add( data.ID , data );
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
