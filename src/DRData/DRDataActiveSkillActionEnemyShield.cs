/*
 * Loads an enemy shield skill from enemy_skills: its target count, chain conditions, a
 * chain-scaled amount, and the shield's thickness and element flags. InitializeFromDB runs the
 * base load, builds the query in the shared builder and reads the row strictly in SELECT order.
 * The chain properties feed IsChainable through DRUtility.Data.IsSkillChainable, and the class
 * keeps the base LinkDataReferences.
 */
using System;
using UnityEngine;

namespace DRData
{
    /// <summary>
    /// 敵スキルアクションが[天網恢恢]のデータ.
    /// </summary>
    public class DRDataActiveSkillActionEnemyShield : DRDataActiveSkillActionEnemy, IDRDataChainActiveSkill
    {
		public DRDataActiveSkillActionEnemyShield(long id) : base (id) {}

        /// <summary>バリア属性.</summary>
        public bool[] ShieldElementFlags { get; private set; }

        /// <summary>盾の厚み.</summary>
        public float ShieldAmount { get; private set; }


        /// <summary>発動時継続ダメージ量（[固定値]の場合に利用される値がセットされる場合がある）.</summary>
        public float AmountChainless { get; private set; }

        /// <summary>発動時継続ダメージ量（基礎値）.</summary>
        public float? AmountChainBase { get; private set; }

        /// <summary>発動時継続ダメージ量（加算値）.</summary>
        public float? AmountChainFactor { get; private set; }


        /// <summary>アビリティ発動対象属性.</summary>
        public bool[] ChainElementFlags { get; private set; }

        /// <summary>アビリティ発動対象クラス.</summary>
        public bool[] ChainClassFlags { get; private set; }

        /// <summary>アビリティ発動数.</summary>
        public int? ChainCount { get; private set; }


        /// <summary>最大対象数.</summary>
        /// <remarks>0以下の場合は制限が無い.</remarks>
        public int? TargetCount { get; private set; }


        /// <summary>アビリティ発動対象判定.</summary>
        public bool IsChainable { get { return DRUtility.Data.IsSkillChainable(this); } }


		/// <summary>初期化（マスターデータベースから参照されるデータのみ）.</summary>
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

			try
            {
                // Clearing the shared static builder first stops an earlier statement's text from
                // being prefixed to this one.
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT target_number , combo_condition_unit_trademark_ids , combo_condition_unit_class_ids , combo_condition_number , ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("dec_normal_turn , dec_combo_base_turn , dec_combo_combo_value , dec_percentage , dec_target_class ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM enemy_skills WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

                using (Mono.Data.Sqlite.SqliteDataReader reader = dbMgr.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString())) {
			        if (reader.HasRows)	{
				        int readIndex = 0;

				        // Columns map by position. target_number fills TargetCount and the three
				        // combo_condition columns fill the chain properties. Then dec_normal_turn
				        // fills AmountChainless, dec_combo_base_turn AmountChainBase,
				        // dec_combo_combo_value AmountChainFactor, dec_percentage ShieldAmount and
				        // dec_target_class ShieldElementFlags.
				        reader.Read();

				        // 効果対象.
                        TargetCount = reader.IsDBNull(readIndex) ? 0 : reader.GetInt32(readIndex); readIndex ++;

				        // 発動条件系.
                        ChainElementFlags = reader.IsDBNull(readIndex) ? null : DRUtility.Data.BoolListStringToArray(reader.GetString(readIndex)); readIndex ++;
                        ChainClassFlags = reader.IsDBNull(readIndex) ? null : DRUtility.Data.BoolListStringToArray(reader.GetString(readIndex)); readIndex ++;
                        ChainCount = reader.IsDBNull(readIndex) ? 0 : reader.GetInt32(readIndex); readIndex ++;

                        // 効果.

                        // 発動時継続ダメージ量効果.
                        AmountChainless = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readIndex)); readIndex ++;
                        AmountChainBase = reader.IsDBNull(readIndex) ? 0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readIndex)); readIndex ++;
                        AmountChainFactor = reader.IsDBNull(readIndex) ? 0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readIndex)); readIndex ++;

                        // 盾関連.
                        ShieldAmount = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readIndex)); readIndex ++;
                        ShieldElementFlags = DRUtility.Data.BoolListStringToArray(reader.GetString(readIndex)); readIndex ++;
                    }
			        else {
			        }
		        }
            }
			catch (Exception) {
			}
		}
	}
}
