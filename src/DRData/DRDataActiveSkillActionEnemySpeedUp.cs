/*
 * Loads an enemy speed-change skill's chain conditions and chain-scaled amount from the acc
 * columns of enemy_skills. InitializeFromDB runs the base load, queries through the shared builder
 * and reads the row in SELECT order. The chain properties then drive IsChainable through
 * DRUtility.Data.IsSkillChainable, and the class keeps the base LinkDataReferences.
 */
using System;
using UnityEngine;

namespace DRData
{
    /// <summary>
    /// 敵スキルアクションが[行動速度DOWN]のデータ.
    /// </summary>
    public class DRDataActiveSkillActionEnemySpeedUp : DRDataActiveSkillActionEnemy, IDRDataChainActiveSkill
    {
        public DRDataActiveSkillActionEnemySpeedUp(long id) : base(id) { }


        /// <summary>加速度減少値（[固定値]の場合に利用される値がセットされる場合がある）.</summary>
        public float AmountChainless { get; private set; }

        /// <summary>加速度減少値（基礎値）.</summary>
        public float? AmountChainBase { get; private set; }

        /// <summary>加速度減少値（加算値）.</summary>
        public float? AmountChainFactor { get; private set; }


        /// <summary>アビリティ発動対象属性.</summary>
        public bool[] ChainElementFlags { get; private set; }

        /// <summary>アビリティ発動対象クラス.</summary>
        public bool[] ChainClassFlags { get; private set; }

        /// <summary>アビリティ発動数.</summary>
        public int? ChainCount { get; private set; }


        /// <summary>アビリティ発動対象判定.</summary>
        public bool IsChainable { get { return DRUtility.Data.IsSkillChainable(this); } }


        /// <summary>初期化（マスターデータベースから参照されるデータのみ）.</summary>
        public override void InitializeFromDB()
        {
            base.InitializeFromDB();

            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

            try
            {
                // Emptying the shared static builder keeps an earlier query's text out of this
                // statement.
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT combo_condition_unit_trademark_ids , combo_condition_unit_class_ids , combo_condition_number , ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("acc_normal_value , acc_combo_base_value , acc_combo_value ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM enemy_skills WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

                using (Mono.Data.Sqlite.SqliteDataReader reader = dbMgr.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString()))
                {
                    if (reader.HasRows)
                    {
                        int readIndex = 0;

                        // Reads depend on column position, so the three combo_condition columns
                        // and the three acc columns must keep this order in both the SELECT and
                        // the code.
                        reader.Read();

                        // 発動条件系.
                        ChainElementFlags = reader.IsDBNull(readIndex) ? null : DRUtility.Data.BoolListStringToArray(reader.GetString(readIndex)); readIndex ++;
                        ChainClassFlags = reader.IsDBNull(readIndex) ? null : DRUtility.Data.BoolListStringToArray(reader.GetString(readIndex)); readIndex ++;
                        // Here a NULL stays null for ChainCount, AmountChainBase and
                        // AmountChainFactor, whereas the delay and shield loaders turn NULL into
                        // 0; code reading these values must handle null.
                        ChainCount = reader.IsDBNull(readIndex) ? (int?)null : reader.GetInt32(readIndex); readIndex ++;

                        // acc_normal_value has no NULL check; an exception here is discarded by
                        // the catch and leaves the later amounts unset.
                        AmountChainless = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readIndex)); readIndex ++;
                        AmountChainBase = reader.IsDBNull(readIndex) ? (float?)null : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readIndex)); readIndex ++;
                        AmountChainFactor = reader.IsDBNull(readIndex) ? (float?)null : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readIndex)); readIndex ++;
                    }
                    else
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
