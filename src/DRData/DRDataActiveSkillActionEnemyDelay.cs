/*
 * Loads the gauge-delay parameters of one enemy skill from the enemy_skills table into read-only
 * properties. InitializeFromDB first lets the base class load its own data. It then builds a query
 * in the shared static CommandStatementBuilder, reads the matching row column by column, and
 * finally clears TargetCount. The chain properties are what DRUtility.Data.IsSkillChainable checks
 * through IsChainable.
 */
using System;
using UnityEngine;

namespace DRData
{
    /// <summary>
    /// 敵スキルアクションが[行動ゲージ遅延]のデータ.
    /// </summary>
    public class DRDataActiveSkillActionEnemyDelay : DRDataActiveSkillActionEnemy, IDRDataChainActiveSkill, IDRDataTargetActiveSkill
	{
		public DRDataActiveSkillActionEnemyDelay(long id) : base (id) {}


        /// <summary>アビリティ発動対象属性.</summary>
        public bool[] ChainElementFlags { get; private set; }

        /// <summary>アビリティ発動対象クラス.</summary>
        public bool[] ChainClassFlags { get; private set; }

        /// <summary>アビリティ発動数.</summary>
        public int? ChainCount { get; private set; }


        /// <summary>行動ゲージ減少値（[固定値]の場合に利用される値がセットされる場合がある）.</summary>
        public float AmountChainless { get; private set; }

        /// <summary>行動ゲージ減少値（基礎値）.</summary>
        public float? AmountChainBase { get; private set; }

        /// <summary>行動ゲージ減少値（加算値）.</summary>
        public float? AmountChainFactor { get; private set; }


        /// <summary>効果対象属性.</summary>
        public bool[] TargetElementFlags { get; private set; }

        /// <summary>効果対象クラス.</summary>
        public bool[] TargetClassFlags { get; private set; }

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
                // The builder is static and shared by other data classes, so it must be emptied
                // before each query; otherwise the previous statement's text would prefix this
                // one.
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT combo_condition_unit_trademark_ids , combo_condition_unit_class_ids , combo_condition_number , ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("target_unit_trademark_ids , target_unit_class_ids , ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("acc_normal_value , acc_combo_base_value , acc_combo_value ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM enemy_skills WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

                using (Mono.Data.Sqlite.SqliteDataReader reader = dbMgr.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString())) {
			        // With no matching row every property keeps its default: null arrays, 0 floats
			        // and null nullable values.
			        if (reader.HasRows)	{
				        // readIndex advances after every read, so the reads below must stay in the
				        // same order as the columns in the SELECT. Adding a column in one place
				        // but not the other shifts every later value.
				        int readIndex = 0;

				        reader.Read();

				        // 発動条件系.
                        ChainElementFlags = reader.IsDBNull(readIndex) ? null : DRUtility.Data.BoolListStringToArray(reader.GetString(readIndex)); readIndex ++;
                        ChainClassFlags = reader.IsDBNull(readIndex) ? null : DRUtility.Data.BoolListStringToArray(reader.GetString(readIndex)); readIndex ++;
                        // A NULL chain count becomes 0 rather than null, and a NULL base or factor
                        // below likewise becomes 0.
                        ChainCount = reader.IsDBNull(readIndex) ? 0 : reader.GetInt32(readIndex); readIndex ++;

                        // 効果対象.
                        TargetElementFlags = reader.IsDBNull(readIndex) ? null : DRUtility.Data.BoolListStringToArray(reader.GetString(readIndex)); readIndex ++;
                        TargetClassFlags = reader.IsDBNull(readIndex) ? null : DRUtility.Data.BoolListStringToArray(reader.GetString(readIndex)); readIndex ++;

				        // 効果.

                        // 行動ゲージ減少.
                        AmountChainless  = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readIndex)); readIndex ++;
                        AmountChainBase  = reader.IsDBNull(readIndex) ? 0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readIndex)); readIndex ++;
                        AmountChainFactor = reader.IsDBNull(readIndex) ? 0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readIndex)); readIndex ++;
                    }
			        else {
			        }
		        }
            }
			catch (Exception) {
			}

            // This runs after the try block whether or not a row was found or a read failed, so
            // TargetCount ends up null rather than 0 after InitializeFromDB.
            TargetCount = null;
		}
		
		
		/// <summary>データ間の参照リンク付け.</summary>
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
		}
	}
}
