/*
 * Loads a multi-hit slash shot: its effect code, range, defense-ignoring and penetration flags,
 * and the hit count and interval. InitializeFromDB runs the base load, then reads the shots row
 * with this ID column by column and writes each value straight into its property. The effect is
 * taken from the first effect_shot entry inside the try, so a parse failure there skips every
 * later column.
 */
using System;

namespace DRData {
    /// <summary>
    /// 連続斬りショットクラス
    /// </summary>
    public class DRDataShotContinuouslySlash : DRDataShot {
        /// <summary>
        /// 連続斬りショットクラス
        /// <param name="id">ID</param>
        /// </summary>
        public DRDataShotContinuouslySlash(long id)
            : base(id) {
        }

        /// <summary>
        /// 演出ショット効果
        /// </summary>
        public EShotContinuouslySlash Effect {
            // Set from entry 0 of the effect_shot list.
            get;
            protected set;
        }
        /// <summary>
        /// 射程
        /// </summary>
        public float Range {
            get;
            protected set;
        }
        /// <summary>
        /// 貫通するかフラグ
        /// </summary>
        public bool IsPenetrating {
            // Read from armor_piercing, which follows anti_guard in the SELECT. IsDefenseIgnoring
            // is therefore assigned first, even though this property is declared before it.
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
        /// 攻撃回数
        /// </summary>
        public int MultihitCount {
            // Becomes 0 when multi_hit_count is NULL.
            get;
            protected set;
        }
        /// <summary>
        /// 攻撃間隔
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
            try {

                // Clear the shared builder before building this query.
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;

                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT effect_shot , range , anti_guard , armor_piercing , multi_hit_count , multi_hit_decision_time ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM shots WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

                Mono.Data.Sqlite.SqliteDataReader reader = instance.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());

                if (reader.HasRows) {
                    // データベースから取得する値はカラム順
                    int column = 0;
                    reader.Read();

                    // int[] effect_shot
                    Effect = (EShotContinuouslySlash)DRUtility.Data.StringCSVToIntArray(reader.GetString(column))[0];
                    column++;

                    // float? range : 射程
                    Range = ((reader.IsDBNull(column)) ? (float)0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column)));
                    column++;

                    // bool anti_guard : 防御力無視フラグ
                    IsDefenseIgnoring = DRUtility.Data.DBIntegerToBool(reader.GetInt32(column));
                    column++;

                    // bool armor_piercing : 貫通フラグ
                    IsPenetrating = DRUtility.Data.DBIntegerToBool(reader.GetInt32(column));
                    column++;

                    // int? multi_hit_count : 攻撃回数
                    MultihitCount = ((reader.IsDBNull(column)) ? (int)0 : reader.GetInt32(column));
                    column++;

                    // float? multi_hit_decision_time : 攻撃間隔
                    MultihitInterval = ((reader.IsDBNull(column)) ? (float)0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column)));
                    column++;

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
            // Adds nothing to the base linking.
            base.LinkDataReferences();
        }
    }
}
