/*
 * Holds the data for a shot whose bullets can be destroyed. InitializeFromDB reads the effect
 * code, the HP and defense parameters and a drop-set id from the shots row with this ID.
 * LinkDataReferences turns that id into a drop set from the unit manager. GetBulletLife and
 * GetBulletDefense combine the stored parameters with an enemy level to give whole numbers, and
 * the two flags and the drop list are derived from the same fields. Until InitializeFromDB has
 * run, the getters return their empty defaults: 0, false, true for default collision, and a null
 * list.
 */
using System;
using System.Collections.Generic;

namespace DRData {
    /// <summary>
    /// 破壊可能弾
    /// </summary>
    public class DRDataShotBreakableBullet : DRDataShot {
        /// <summary> 弾HP_buff </summary>
        private int? _bulletLifeFixed;
        /// <summary> 弾HP_slope </summary>
        private float? _bulletLifeCoefficient1;
        /// <summary> 弾HP_intercept </summary>
        private float? _bulletLifeCoefficient2;
        /// <summary> 弾防御力_buff </summary>
        private Int32? _bulletDefenseFixed;
        /// <summary> 弾防御力_slope </summary>
        private float? _bulletDefenseCoefficient1;
        /// <summary> 弾防御力_intercept </summary>
        private Single? _bulletDefenseCoefficient2;
        /// <summary> 撃墜時ドロップセクションID </summary>
        private Int64? _deathDropSetID;
        /// <summary> 撃墜時ドロップ </summary>
        private DRDataDropSet _onDeathDropSet;

        /// <summary>
        /// 破壊可能弾クラス
        /// <param name="id">ID</param>
        /// </summary>
        public DRDataShotBreakableBullet(long id)
            : base(id) {
        }

        /// <summary>
        /// 演出ショット効果
        /// </summary>
        public EShotBreakableBullet EffectShot {
            // Set only from the first entry of the effect_shot list, after InitializeFromDB's try
            // block; it keeps the enum's default when that list is never parsed.
            get;
            protected set;
        }
        /// <summary>
        /// 破壊不可能かどうか
        /// </summary>
        public bool IsUnbreakable {
            get {
                // The shot counts as breakable unless a fixed life was loaded and equals exactly
                // 0. A missing life counts as breakable, so IsUnbreakable and IsDefaultCollision
                // are never both true.
                bool result = false;
                if (_bulletLifeFixed != null) {
                    if (_bulletLifeFixed == 0) {
                        result = true;
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// デフォルトの当たり判定方法
        /// </summary>
        public bool IsDefaultCollision {
            get {
                // True only when the row had no bullet_life_fixed value, so the shot carries no HP
                // data at all.
                bool result = false;
                if (_bulletLifeFixed == null) {
                    result = true;
                }
                return result;
            }
        }
        /// <summary>
        /// 撃墜時ドロップリスト
        /// </summary>
        public List<DRDataDrop> OnDeathDropList {
            get {
                // Resolves the drop set on first access when InitializeFromDB stored an id but
                // LinkDataReferences has not run yet. This runs the whole LinkDataReferences,
                // including its base call.
                if ((_onDeathDropSet == null) && (_deathDropSetID != null)) {
                    LinkDataReferences();
                }
                // Null when there is no drop-set id or when the lookup returned no set.
                return (_onDeathDropSet == null) ? null : _onDeathDropSet.DropList;
            }
        }

        /// <summary>
        /// 弾HPを取得する
        /// </summary>
        /// <param name="enemyLevel">敵のレベル</param>
        /// <returns>弾HP</returns>
        public int GetBulletLife(int enemyLevel) {
            // The result stays 0 whenever any of the three life values is missing.
            int result = 0;

            if ((_bulletLifeFixed == null) || (_bulletLifeCoefficient1 == null) || (_bulletLifeCoefficient2 == null)) {
                return result;
            }

            // Life is fixed × coefficient1 + (enemyLevel − 1) × fixed × coefficient2, computed as
            // float and truncated toward zero by the int cast. Example: fixed 100 with
            // coefficients 1.0 and 0.5 at level 3 gives 100 + 2 × 100 × 0.5 = 200. At level 1 the
            // level term is 0, so only fixed × coefficient1 remains.
            var life = (float?)(_bulletLifeFixed * _bulletLifeCoefficient1);
            var coefficientPart = (float?)((enemyLevel - 1) * _bulletLifeFixed) * _bulletLifeCoefficient2;
            result = (int)(life + coefficientPart);


            return result;
        }

        /// <summary>
        /// 弾防御力を取得する
        /// </summary>
        /// <param name="enemyLevel">敵のレベル</param>
        /// <returns>弾防御力</returns>
        public int GetBulletDefense(int enemyLevel) {
            // The result stays 0 whenever any of the three defense values is missing.
            int result = 0;

            if ((_bulletDefenseFixed == null) || (_bulletDefenseCoefficient1 == null) || (_bulletDefenseCoefficient2 == null)) {
                return result;
            } else {
                // Defense is (fixed − 1) + coefficient1 + (enemyLevel − 1) × coefficient2 × (fixed
                // − 1), truncated toward zero. Example: fixed 11, coefficient1 2 and coefficient2
                // 0.5 at level 3 give 10 + 2 = 12, then 2 × 0.5 = 1, times 10 = 10, so the result
                // is 22.
                var defense = (float?)(_bulletDefenseFixed - 1);
                var basePart = (float?)(defense + _bulletDefenseCoefficient1);
                var coefficientPartEnemy = (float?)((enemyLevel - 1) * _bulletDefenseCoefficient2);
                var coefficientPartBullet = (float?)(coefficientPartEnemy * (_bulletDefenseFixed - 1));
                result = (int)(basePart + coefficientPartBullet);
            }

            return result;
        }

        /// <summary>
        /// DBから内容を読み込み、クラス内に保存する。
        /// </summary>
        public override void InitializeFromDB() {
            // The base fields are loaded first; this subclass then queries its own columns from
            // the same shots row.
            base.InitializeFromDB();

            DRDatabaseManager instance = DRDatabaseManager.Instance;
            Int32[] shotAttributes = null;

            try {

                // The query builder is shared, so it is emptied first to drop any text left by an
                // earlier query.
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;

                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT effect_shot , bullet_life_fixed , bullet_life_coefficient_1 , bullet_life_coefficient_2 , ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("bullet_defense_fixed, bullet_defense_coefficient_1 , bullet_defense_coefficient_2 , drop_set_id ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM shots WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

                Mono.Data.Sqlite.SqliteDataReader reader = instance.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());

                // When no row matches, every field keeps its previous value.
                if (reader.HasRows) {
                    // データベースから取得する値はカラム順
                    int column = 0;
                    reader.Read();

                    // int[] effect_shot
                    shotAttributes = DRUtility.Data.StringCSVToIntArray(reader.GetString(column));
                    column++;

                    // int? bullet_life_fixed
                    _bulletLifeFixed = ((reader.IsDBNull(column)) ? (Int32?)null : reader.GetInt32(column));
                    column++;

                    // float? bullet_life_coefficient_1
                    _bulletLifeCoefficient1 = ((reader.IsDBNull(column)) ? (float?)null : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column)));
                    column++;

                    // float? bullet_life_coefficient_2
                    _bulletLifeCoefficient2 = ((reader.IsDBNull(column)) ? (float?)null : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column)));
                    column++;

                    // int? bullet_defense_fixed
                    _bulletDefenseFixed = ((reader.IsDBNull(column)) ? (Int32?)null : reader.GetInt32(column));
                    column++;

                    // float? bullet_defense_coefficient_1
                    _bulletDefenseCoefficient1 = ((reader.IsDBNull(column)) ? (float?)null : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column)));
                    column++;

                    // float? bullet_defense_coefficient_2
                    _bulletDefenseCoefficient2 = ((reader.IsDBNull(column)) ? (float?)null : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(column)));
                    column++;

                    // long? drop_set_id
                    _deathDropSetID = ((reader.IsDBNull(column)) ? (long?)null : reader.GetInt64(column));
                    column++;
                }
                // 何もなければ何もしない
                else {
                }
                reader.Dispose();
            } catch (Exception) {
            }

            // shotAttributes stays null if no row matched or the query threw before effect_shot
            // was parsed, and EffectShot then keeps its value.
            if (shotAttributes != null) {
                EffectShot = (EShotBreakableBullet)shotAttributes[0];
            }
        }

        /// <summary>
        /// クラス内のデータを参照解決して自分自身の参照カウンタを増加する。
        /// </summary>
        public override void LinkDataReferences() {
            // Replaces any earlier drop set, and a null id clears it. Each call performs the
            // lookup again.
            base.LinkDataReferences();

            // 撃墜時ドロップ
            _onDeathDropSet = (_deathDropSetID == null) ? null : DRDataManager.Instance.UnitManager.GetDropSet((long)_deathDropSetID);
        }
    }
}
