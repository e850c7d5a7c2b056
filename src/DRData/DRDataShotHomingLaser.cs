/*
 * Loads a homing laser's effect code, homing strength and target-marker visibility.
 * InitializeFromDB runs the base load, then reads three columns from this shot's row in SELECT
 * order, and the two nullable ones fall back to defaults.
 */
using System;

namespace DRData {
    /// <summary>
    /// ホーミングレーザー
    /// </summary>
    public class DRDataShotHomingLaser : DRDataShot {
        /// <summary>
        /// ホーミングレーザークラス
        /// <param name="id">ID</param>
        /// </summary>
        public DRDataShotHomingLaser(long id)
            : base(id) {
        }

        /// <summary>
        /// 演出ショット効果
        /// </summary>
        public EShotHomingLaserEffect Effect {
            get;
            protected set;
        }

        /// <summary>
        /// ホーミングの強さ
        /// </summary>
        public float HomingCoefficient {
            // Read from lock_power; DRConstant.DefaultHomingCoefficient when that column is NULL.
            get;
            protected set;
        }

        /// <summary>
        /// ロック対象を表示するか
        /// </summary>
        public EShotTargetCircleVisible TargetCircleVisibleType {
            // Read from field_type; a NULL becomes enum value 1.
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

                // Empty the shared builder.
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;

                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT effect_shot , lock_power , field_type FROM shots WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

                Mono.Data.Sqlite.SqliteDataReader reader = instance.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());

                if (reader.HasRows) {
                    // データベースから取得する値はカラム順
                    int column = 0;
                    reader.Read();

                    // int[] effect_shot
                    Effect = (EShotHomingLaserEffect)DRUtility.Data.IntListStringToArray(reader.GetString(column))[0];
                    column++;

                    // int? lock_power
                    HomingCoefficient = reader.IsDBNull(column) ? DRConstant.DefaultHomingCoefficient : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column));
                    column++;

                    // int? field_type
                    TargetCircleVisibleType = (EShotTargetCircleVisible)(reader.IsDBNull(column) ? 1 : reader.GetInt32(column));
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
            // Adds nothing extra to link.
            base.LinkDataReferences();
        }
    }
}
