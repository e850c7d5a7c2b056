/*
 * Loads an explosive shot: effect codes for the shot and the explosion, blast size, a
 * defense-ignoring flag, whether the shot effect is shown, an optional explosion scale, and timing
 * values from a JSON params column that mark a tap bomb. InitializeFromDB runs the base load,
 * reads six columns of this shot's row in SELECT order and passes the parsed params to SetTapShot.
 * After the reader is closed, it sets both effect enums from the first two effect_shot entries.
 * DRDataShotCannon derives from this class and adds nothing of its own.
 */
using System;
using System.Collections.Generic;

namespace DRData {
    /// <summary>
    /// 爆発ショットクラス
    /// </summary>
    public class DRDataShotExplosive : DRDataShot {
        /// <summary>
        /// 爆発ショットクラス
        /// <param name="id">ID</param>
        /// </summary>
        public DRDataShotExplosive(long id)
            : base(id) {
        }

        /// <summary>
        /// 演出ショット効果
        /// </summary>
        public EShotExplosiveEffect EffectShot {
            get;
            protected set;
        }
        /// <summary>
        /// 爆発演出効果(大)
        /// </summary>
        public EShotExplosiveEffect EffectExplosion {
            get;
            protected set;
        }
        /// <summary>
        /// 爆発判定(大)
        /// </summary>
        public float CollisionSizeExplosion {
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
        /// ショット演出表示フラグ
        /// </summary>
        public bool IsVisibleEffectShot {
            // True when field_type is NULL or 0; any other value hides the shot effect.
            get;
            protected set;
        }
        /// <summary>
        /// 爆発演出効果(大)拡大率
        /// </summary>
        public float? ExplodeScale {
            // Stays null when explode_scale is NULL, so callers can tell "not set" from a scale of
            // 0.
            get;
            protected set;
        }

        /// <summary>
        /// 爆発演出時間
        /// </summary>
        public float ExplosionTime {
            // Set by SetTapShot to the params value divided by 1000, so 1500 becomes 1.5. It is 0
            // when the key is absent.
            get;
            private set;
        }

        /// <summary>
        /// 準備時間
        /// </summary>
        public float SetupTime {
            // Follows the same rule as ExplosionTime, using setup_time.
            get;
            private set;
        }

        /// <summary>
        /// タップボムフラグ
        /// </summary>
        public bool IsTapBomb {
            // True when params has either timing key, even if that key's value is 0.
            get;
            private set;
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

                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT effect_shot , blast_size , anti_guard, field_type, explode_scale, params FROM shots WHERE id = ");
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

                    // boo anti_guard : 爆発防御力無効フラグ
                    IsDefenseIgnoring = DRUtility.Data.DBIntegerToBool(reader.GetInt32(column));
                    column++;

                    // bool field_type : ショット演出表示フラグ
                    if (reader.IsDBNull(column)) {
                        IsVisibleEffectShot = true;
                    } else {
                        IsVisibleEffectShot = (reader.GetInt32(column) == 0);
                    }
                    column++;

                    // float explode_scale : 爆発演出効果(大)拡大率
                    if (!reader.IsDBNull(column)) {
                        ExplodeScale = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column));
                    }
                    column++;

                    // A NULL params column yields null here.
                    string paramStr = reader.IsDBNull(column) ? null : reader.GetString(column);
                    column++;

                    // The 'as' cast gives null when the JSON is not an object. SetTapShot then
                    // returns at once and leaves the timing values untouched.
                    var param = MiniJSON.Json.Deserialize(paramStr) as IDictionary<string, object>;
                    SetTapShot(param);

                } else {
                }
                reader.Dispose();
            } catch (Exception) {
            }

            // Both entries are used: entry 0 is the shot effect and entry 1 is the explosion
            // effect.
            if (shotAttributes != null) {
                EffectShot = (EShotExplosiveEffect)shotAttributes[0];
                EffectExplosion = (EShotExplosiveEffect)shotAttributes[1];
            }
        }

        /// <summary>
        /// クラス内のデータを参照解決して自分自身の参照カウンタを増加する。
        /// </summary>
        public override void LinkDataReferences() {
            base.LinkDataReferences();
        }

        /// <summary>
        /// Example: params {"explosion_time": 1500} gives ExplosionTime 1.5, SetupTime 0 and
        /// IsTapBomb true. An object with neither key leaves both times at 0 and IsTapBomb false.
        /// </summary>
        private void SetTapShot(IDictionary<string, object> paras) {
            if (paras == null) {
                return;
            }
            // Each value is turned into a string and parsed with float.Parse. If parsing fails,
            // the exception reaches the catch in InitializeFromDB and the remaining assignments
            // are skipped.
            ExplosionTime = paras.ContainsKey("explosion_time") ? float.Parse(paras["explosion_time"].ToString()) / 1000f : 0.0f;
            SetupTime = paras.ContainsKey("setup_time") ? float.Parse(paras["setup_time"].ToString()) / 1000f : 0.0f;

            IsTapBomb = paras.ContainsKey("explosion_time") || paras.ContainsKey("setup_time");
        }
    }
}
