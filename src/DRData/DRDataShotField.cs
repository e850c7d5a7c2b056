/*
 * Loads a field shot: its effect code, field type, a recovery falloff rate, three absorption rates
 * and target flags for enemy shot attributes. InitializeFromDB runs the base load and reads seven
 * columns from this shot's row in SELECT order, writing each into its property as it goes. An
 * exception partway through therefore leaves the earlier properties set and the later ones
 * unchanged. RecoverFixedValue has no column of its own; it returns the base class's Damage.
 */
using System;

namespace DRData {
    /// <summary>
    /// フィールドショットクラス
    /// </summary>
    public class DRDataShotField : DRDataShot {
        private long _gunSetID;

        /// <summary>
        /// フィールドショットクラス
        /// <param name="id">ID</param>
        /// </summary>
        public DRDataShotField(long id)
            : base(id) {
        }

        /// <summary>
        /// 演出ショット効果
        /// </summary>
        public EShotFieldEffect Effect {
            // Entry 0 of effect_shot, parsed by IntListStringToArray.
            get;
            protected set;
        }

        /// <summary>
        /// フィールドタイプ
        /// </summary>
        public EFieldType FieldType {
            // Cast directly from the integer in field_type.
            get;
            protected set;
        }

        /// <summary>
        /// フィールド属性吸収(小)
        /// </summary>
        public float AbsorptionSmall {
            get;
            protected set;
        }
        /// <summary>
        /// フィールド属性吸収(中)
        /// </summary>
        public float AbsorptionMedium {
            get;
            protected set;
        }
        /// <summary>
        /// フィールド属性吸収(大)
        /// </summary>
        public float AbsorptionLarge {
            get;
            protected set;
        }
        /// <summary>
        /// リカバリー効果減衰倍率
        /// </summary>
        public float RecoverFallRate {
            // Read from attenuation_magnification; 0 when that column is NULL.
            get;
            private set;
        }

        /// <summary>
        /// リカバリー効果固定値
        /// </summary>
        public float RecoverFixedValue {
            // Reuses the base Damage value instead of a column of its own, so any change to Damage
            // changes this as well.
            get { return Damage; }
        }

        /// <summary>
        /// 攻撃対象射撃属性フラグ
        /// </summary>
        public bool[] TargetEnemyShotAttributeFlags {
            // Null when target_enemy_shot_attribute is NULL; otherwise the array that
            // BoolListStringToArray builds from that column's string.
            get;
            private set;
        }

        /// <summary>
        /// DBから内容を読み込み、クラス内に保存する。
        /// </summary>
        public override void InitializeFromDB() {
            base.InitializeFromDB();

            DRDatabaseManager instance = DRDatabaseManager.Instance;
            try {

                // Empty the shared builder first.
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;

                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT effect_shot , field_type , attenuation_magnification , conversion_magnification_small , ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("conversion_magnification_midium , conversion_magnification_large , target_enemy_shot_attribute ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM shots WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

                Mono.Data.Sqlite.SqliteDataReader reader = instance.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());

                if (reader.HasRows) {
                    // データベースから取得する値はカラム順
                    int column = 0;
                    reader.Read();

                    // int[] effect_shot
                    Effect = (EShotFieldEffect)DRUtility.Data.IntListStringToArray(reader.GetString(column))[0];
                    column++;

                    // int field_type
                    FieldType = (EFieldType)reader.GetInt32(column);
                    column++;

                    // float? attenuation_magnification : リカバリー減衰倍率
                    RecoverFallRate = ((reader.IsDBNull(column)) ? (float)0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column)));
                    column++;

                    // int conversion_magnification_small : フィールド属性吸収(小)
                    AbsorptionSmall = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column));
                    column++;

                    // int conversion_magnification_maedium : フィールド属性吸収(中)
                    AbsorptionMedium = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column));
                    column++;

                    // int conversion_magnification_large : フィールド属性吸収(大)
                    AbsorptionLarge = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column));
                    column++;

                    // int? target_enemy_shot_attribute : 攻撃対象射撃属性フラグ
                    TargetEnemyShotAttributeFlags = reader.IsDBNull(column) ? null : DRUtility.Data.BoolListStringToArray(reader.GetString(column));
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
            // Adds no extra references.
            base.LinkDataReferences();
        }
    }
}
