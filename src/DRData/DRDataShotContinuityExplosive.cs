/*
 * Loads the settings of a shot that explodes repeatedly: the effect code, blast size, a
 * defense-ignoring flag and three distance or frequency values for the explosions.
 * InitializeFromDB runs the base load and reads six columns of the shots row with this ID in
 * SELECT order. It sets EffectShot from the first effect_shot entry only after the reader is
 * closed. NULL distance and interval columns become 0, while blast_size and anti_guard are read
 * without a NULL check.
 */
using System;

namespace DRData {
    /// <summary>
    /// 連続爆発ショットデータ
    /// </summary>
    public class DRDataShotContinuityExplosive : DRDataShot {
        /// <summary>
        /// 連続爆発クラス
        /// <param name="id">ID</param>
        /// </summary>
        public DRDataShotContinuityExplosive(long id)
            : base(id) {
        }

        /// <summary>
        /// 演出ショット効果
        /// </summary>
        public EShotContinuityExplosive EffectShot {
            // Taken from shotAttributes[0] after the try block, and left unchanged if effect_shot
            // was never parsed.
            get;
            protected set;
        }
        /// <summary>
        /// 爆発判定の大きさ
        /// </summary>
        public float CollisionSizeExplosion {
            // Converted from the DB integer by DBIntegerToFloat, like the other float values in
            // this class.
            get;
            protected set;
        }
        /// <summary>
        /// 爆発防御力無効フラグ
        /// </summary>
        public bool IsDefenseIgnoring {
            get;
            protected set;
        }

        /// <summary>
        /// 爆発開始前の最小間隔
        /// </summary>
        public float ExplosionStartRange {
            get;
            protected set;
        }

        /// <summary>
        /// 爆発を起こす移動量
        /// </summary>
        public float ExplosionRange {
            get;
            protected set;
        }

        /// <summary>
        /// 爆発処理を行う頻度
        /// </summary>
        public float ExplosionInterval {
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

                // The builder is shared across loaders, so it is emptied before this query is
                // built.
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;

                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT effect_shot , blast_size , anti_guard , ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("blast_start_range , blast_range , blast_interval FROM shots WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

                Mono.Data.Sqlite.SqliteDataReader reader = instance.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());

                if (reader.HasRows) {
                    // データベースから取得する値はカラム順
                    int column = 0;
                    reader.Read();

                    // int[] effect_shot
                    shotAttributes = DRUtility.Data.StringCSVToIntArray(reader.GetString(column));
                    column++;

                    // float blast_size : 爆発判定の大きさ
                    CollisionSizeExplosion = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column));
                    column++;

                    // bool anti_guard : 爆発防御力無効フラグ
                    IsDefenseIgnoring = DRUtility.Data.DBIntegerToBool(reader.GetInt32(column));
                    column++;

                    // float? blast_start_range : 爆発開始前の最小間隔
                    ExplosionStartRange = ((reader.IsDBNull(column)) ? (float)0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column)));
                    column++;

                    // float? blast_range : 爆発を起こす移動量
                    ExplosionRange = ((reader.IsDBNull(column)) ? (float)0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column)));
                    column++;

                    // float? blast_interval : 爆発処理を行う頻度
                    ExplosionInterval = ((reader.IsDBNull(column)) ? (float)0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column)));
                    column++;

                } else {
                }
                reader.Dispose();
            } catch (Exception) {
            }

            // Skipped when no row matched or the query threw before effect_shot was parsed.
            if (shotAttributes != null) {
                EffectShot = (EShotContinuityExplosive)shotAttributes[0];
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
