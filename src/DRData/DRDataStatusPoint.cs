/*
 * Loads status point allocation rows into DRDataStatusPoint objects keyed by a "Kind,Total"
 * string. Each row also gets an allocation count from its position within a run of same-kind rows.
 * The bonus rate is stored as an integer in ten-thousandths and converted to a fraction on load.
 * EKindExt maps each kind to a display label.
 */
using System;

using Mono.Data.Sqlite;

namespace DRData
{
    /// <summary>
    /// ステータスポイント割り振り管理データクラス
    /// </summary>
    public class DRDataStatusPoint : ADRDatabaseInitializedData
    {
        /// <summary>
        /// Numbering starts at 1, matching the stored kind values and the label array in EKindExt,
        /// whose slot 0 is empty.
        /// </summary>
        public enum EKind
        {
            Hp = 1,
            Attack = 2,
            Recovery = 3,
        }

        /// <summary>初期化</summary>
        public DRDataStatusPoint( long id, int total, EKind kind, float? bonus_rate, int bonus_value, int allocate_count )
            : base( id )
        {
            Total = total;
            Kind = kind;
            BonusRate = bonus_rate;
            BonusValue = bonus_value;
            AllocateCount = allocate_count;
        }

        /// <summary>自分にとって許容可能なステータス値ポイント最大値</summary>
        public int Total { get; private set; }

        /// <summary>対象ステータス</summary>
        public EKind Kind { get; private set; }

        /// <summary>ボーナス率</summary>
        public float? BonusRate { get; private set; }

        /// <summary>ボーナス値</summary>
        public int BonusValue { get; private set; }

        /// <summary>割り振り回数</summary>
        public int AllocateCount { get; private set; }

        /// <summary>ロード後に参照データなど初期化される必要のあるデータの初期化処理</summary>
        public override void InitializeFromDB()
        {
        }

        /// <summary>ステータスポイントデータ.DBから全てのデータをロードする。</summary>
        public static void LoadFromDB( ref DRDataDictionary<string, DRDataStatusPoint> StatusPointDict )
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            int allocateCount = 0;
            // Run state carried across rows; starting at Hp with a count of 0 makes a leading Hp
            // row count 1, the same as a leading row of any other kind.
            EKind lastKind = EKind.Hp;
            try
            {
                using( SqliteDataReader reader = databaseManager.ExecuteQuery( "SELECT id, total, kind, bonus_rate, bonus_value FROM status_points" ) )
                {
                    if( reader.HasRows == true )
                    {
                        while( reader.Read() == true )
                        {
                            int index = 0;
                            long id = reader.GetInt64( index );
                            index++;
                            int total = reader.GetInt32( index );
                            index++;
                            EKind kind = ( EKind )reader.GetInt32( index );
                            index++;
                            // NULL stays null; otherwise the integer is divided by 10000, e.g.
                            // 1500 gives 0.15.
                            float? bonus_rate = reader.IsDBNull( index ) ? ( float? )null : ( reader.GetInt32( index ) / 10000f );
                            index++;
                            int bonus_value = reader.GetInt32( index );
                            index++;
                            // Counts consecutive rows of the same kind in reader order, since the
                            // query has no ORDER BY; e.g. kinds Hp, Hp, Attack, Hp give counts 1,
                            // 2, 1, 1.
                            if( lastKind == kind )
                                allocateCount++;
                            else
                            {
                                lastKind = kind;
                                allocateCount = 1;
                            }
                            DRDataStatusPoint data = new DRDataStatusPoint( id, total, kind, bonus_rate, bonus_value, allocateCount );
                            // The key joins the enum name and the total, e.g. Attack with total 50
                            // gives "Attack,50"; a kind value outside the enum prints as its
                            // number.
                            string key = data.Kind.ToString() + "," + data.Total.ToString();
                            StatusPointDict.Add( key, data );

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

    public static class EKindExt
    {
        public static string Name( this DRDataStatusPoint.EKind value )
        {
            string[] names = { 
                         string.Empty,
                         "HP",
                         "攻撃",
                         "回復",
                      };
            // Indexed by the enum's integer value, so only values 0 to 3 fall inside the array;
            // Attack (2) gives "攻撃".
            return names[( int )value];
        }
    }
}
