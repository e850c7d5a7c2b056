/*
 * Loads a laser's duration, hit-list reset interval and defense-ignoring flag, and works out
 * whether it is a single-hit laser. InitializeFromDB runs the base load, reads the shots row with
 * this ID and decides the single-hit case from hit_detect_reset_time.
 */
using System;

namespace DRData {
    /// <summary>
    /// レーザー
    /// </summary>
    public class DRDataShotLaser : DRDataShot {
        /// <summary>
        /// レーザークラス
        /// <param name="id">ID</param>
        /// </summary>
        public DRDataShotLaser(long id) : base(id) {
        }

        /// <summary>
        /// レーザー持続時間
        /// </summary>
        public float Duration {
            get;
            protected set;
        }

        /// <summary>
        /// ヒットリスト有効時間
        /// </summary>
        public float HitListResetInterval {
            get;
            protected set;
        }

        /// <summary>
        /// 防御力無視フラグ
        /// </summary>
        public bool IsDefenseIgnoring {
            get;
            protected set;
        }

        /// <summary>
        /// 単発レーザーかどうかフラグ
        /// </summary>
        public bool IsSingleHitLaser {
            // True when hit_detect_reset_time is NULL or 0, and false otherwise.
            get;
            protected set;
        }

        /// <summary>
        /// DBから内容を読み込み、クラス内に保存する。
        /// </summary>
        public override void InitializeFromDB() {
            base.InitializeFromDB();

            DRDatabaseManager instance = DRDatabaseManager.Instance;
            // The raw integer is kept so that the zero test below happens before any conversion.
            int resetHitCount = 0;
            try {

                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;

                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT effect_shot , hit_detect_laser_effective_time , hit_detect_reset_time , anti_guard ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM shots WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

                Mono.Data.Sqlite.SqliteDataReader reader = instance.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());

                if (reader.HasRows) {
                    // データベースから取得する値はカラム順
                    int column = 0;
                    reader.Read();
                    // Column 0, effect_shot, is selected but stepped over without being read.
                    column++;

                    // A NULL duration becomes 0.
                    Duration = reader.IsDBNull(column) ? 0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column));
                    column++;

                    resetHitCount = reader.IsDBNull(column) ? 0 : reader.GetInt32(column);
                    column++;

                    // anti_guard is read without a NULL check.
                    IsDefenseIgnoring = DRUtility.Data.DBIntegerToBool(reader.GetInt32(column));
                    column++;

                    // Example: a reset time of NULL or 0 makes a single-hit laser with interval 0.
                    // Any other value, say 500, makes a multi-hit laser whose interval is
                    // DBIntegerToFloat(500).
                    if (resetHitCount == 0) {
                        IsSingleHitLaser = true;
                        HitListResetInterval = 0f;
                    } else {
                        IsSingleHitLaser = false;
                        HitListResetInterval = DRUtility.Data.DBIntegerToFloat(resetHitCount);
                    }

                } else {
                }
                reader.Dispose();
            } catch (Exception) {
            }
        }

        /// <summary>
        /// クラス内のデータを参照解決して自分自身の参照カウンタを増加する。
        /// </summary>
        public override void LinkDataReferences() {
            // Adds nothing extra to link.
            base.LinkDataReferences();
        }
    }
}
