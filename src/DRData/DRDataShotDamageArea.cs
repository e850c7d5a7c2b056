/*
 * Loads a shot that leaves a damage area: effect codes for the shot and the area, the area's time
 * and size, and whether and how often it hits repeatedly. InitializeFromDB runs the base load and
 * reads five columns of this shot's row in SELECT order. After the reader is closed, it assigns
 * both effect enums, but only when effect_shot held at least two values.
 */
using System;

namespace DRData {
    /// <summary>
    /// ダメージエリアショット
    /// </summary>
    public class DRDataShotDamageArea : DRDataShot {
        /// <summary>
        /// ダメージエリアショットクラス
        /// <param name="id">ID</param>
        /// </summary>
        public DRDataShotDamageArea(long id)
            : base(id) {
        }

        /// <summary>
        /// 演出効果 ( 弾撃ち出し )
        /// </summary>
        public EShotDamageAreaEffect EffectShot {
            // Entry 0 of effect_shot; EffectDamageArea comes from entry 1.
            get;
            protected set;
        }
        /// <summary>
        /// 演出効果 ( ダメージエリア )
        /// </summary>
        public EShotDamageAreaEffect EffectDamageArea {
            get;
            protected set;
        }

        /// <summary>
        /// ダメージエリア時間
        /// </summary>
        public float EffectiveTimeDamageArea {
            // Read from hit_detect_laser_effective_time.
            get;
            protected set;
        }
        /// <summary>
        /// 爆発判定(大)
        /// </summary>
        public float CollisionSizeDamageArea {
            get;
            protected set;
        }
        /// <summary>
        /// 連続ヒット(ダメージエリア)
        /// </summary>
        public bool IsMultihit {
            // false when multi_hit is NULL.
            get;
            protected set;
        }
        /// <summary>
        /// ヒット間隔(ダメージエリア)
        /// </summary>
        public float MultihitInterval {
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

                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT effect_shot , hit_detect_laser_effective_time , blast_size , multi_hit , multi_hit_decision_time FROM shots WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

                Mono.Data.Sqlite.SqliteDataReader reader = instance.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());

                if (reader.HasRows) {
                    // データベースから取得する値はカラム順
                    int column = 0;
                    reader.Read();

                    // int[] effect_shot
                    shotAttributes = DRUtility.Data.StringCSVToIntArray(reader.GetString(column));
                    column++;

                    // float hit_detect_laser_effective_time : ダメージエリア時間
                    EffectiveTimeDamageArea = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column));
                    column++;

                    // float blast_size : 爆発判定(大)
                    CollisionSizeDamageArea = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column));
                    column++;

                    // bool? multi_hit : 連続ヒット(ダメージエリア)
                    IsMultihit = ((reader.IsDBNull(column)) ? (bool)false : DRUtility.Data.DBIntegerToBool(reader.GetInt32(column)));
                    column++;

                    // float? multi_hit_decision_time : ヒット間隔(ダメージエリア)
                    MultihitInterval = ((reader.IsDBNull(column)) ? (float)0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column)));
                    column++;

                } else {
                }
                reader.Dispose();
            } catch (Exception) {
            }

            // Both enums are set together or not at all. If effect_shot has fewer than two
            // entries, for example a single code, both keep their previous values.
            if (shotAttributes != null && shotAttributes.Length > 1) {
                EffectShot = (EShotDamageAreaEffect)shotAttributes[0];
                EffectDamageArea = (EShotDamageAreaEffect)shotAttributes[1];
            }
        }

        /// <summary>
        /// クラス内のデータを参照解決して自分自身の参照カウンタを増加する。
        /// </summary>
        public override void LinkDataReferences() {
            // Adds nothing further to link.
            base.LinkDataReferences();
        }
    }
}
