/*
 * Loads a lock-on laser: effect codes for the lock-on phase and the laser, the laser's hit radius,
 * the damage multiplier while locked, a defense-ignoring flag, the interval between hits while
 * locked, and the range when the laser stretches. InitializeFromDB runs the base load and reads
 * six columns from this shot's row in SELECT order. After the reader is closed, it sets both
 * effect enums, but only when effect_shot parsed into at least two values.
 */
using System;

namespace DRData {
    /// <summary>
    /// ロックレーザーショット
    /// </summary>
    public class DRDataShotLockLaser : DRDataShot {
        /// <summary>
        /// ロックレーザーショットクラス
        /// <param name="id">ID</param>
        /// </summary>
        public DRDataShotLockLaser(long id)
            : base(id) {
        }

        /// <summary>
        /// 演出効果 ( ロックオン中 )
        /// </summary>
        public EShotLockLaserEffect EffectLockOn {
            // Entry 0 of effect_shot; EffectLaser comes from entry 1.
            get;
            protected set;
        }
        /// <summary>
        /// 演出効果 ( レーザー )
        /// </summary>
        public EShotLockLaserEffect EffectLaser {
            get;
            protected set;
        }

        /// <summary>
        /// 衝突判定半径(レーザー)
        /// </summary>
        public float CollisionRadiusLaser {
            get;
            protected set;
        }
        /// <summary>
        /// ロック中被弾ダメージ倍率
        /// </summary>
        public float LockDamageMultiplier {
            // Read from the lock_power column, the same column that DRDataShotHomingLaser reads as
            // homing strength.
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
        /// 被弾時間隔
        /// </summary>
        public float LockDamageShotFireInterval {
            // Read from blast_interval.
            get;
            protected set;
        }

        /// <summary>
        /// レーザー伸縮時 射程
        /// </summary>
        public float Range {
            // Becomes 0 when range is NULL.
            get;
            protected set;
        }

        /// <summary>
        /// DBから内容を読み込み、クラス内に保存する。
        /// </summary>
        public override void InitializeFromDB() {
            base.InitializeFromDB();

            DRDatabaseManager instance = DRDatabaseManager.Instance;
            Int32[] shotAttributes = null;

            try {

                // Empty the shared builder first.
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;

                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT effect_shot , hit_detect_range_impact , lock_power , anti_guard , blast_interval , range ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM shots WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

                Mono.Data.Sqlite.SqliteDataReader reader = instance.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());

                if (reader.HasRows) {
                    // データベースから取得する値はカラム順
                    int column = 0;
                    reader.Read();

                    // int[] effect_shot
                    shotAttributes = DRUtility.Data.StringCSVToIntArray(reader.GetString(column));
                    column++;

                    // float hit_datect_impact : 衝突判定半径(レーザー)
                    CollisionRadiusLaser = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column));
                    column++;

                    // float lock_power : ロック中被弾ダメージ倍率
                    LockDamageMultiplier = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column));
                    column++;

                    // bool anti_guard : 防御力無視フラグ
                    IsDefenseIgnoring = DRUtility.Data.DBIntegerToBool(reader.GetInt32(column));
                    column++;

                    // float blast_interval : 被弾時間隔
                    LockDamageShotFireInterval = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column));
                    column++;


                    // float? range : レーザー伸縮時 射程
                    Range = ((reader.IsDBNull(column)) ? (float)0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column)));
                    column++;

                } else {
                }
                reader.Dispose();
            } catch (Exception) {
            }

            // With fewer than two entries, both enums keep their previous values; any entries
            // beyond the second are ignored.
            if (shotAttributes != null && shotAttributes.Length >= 2) {
                EffectLockOn = (EShotLockLaserEffect)shotAttributes[0];
                EffectLaser = (EShotLockLaserEffect)shotAttributes[1];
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
