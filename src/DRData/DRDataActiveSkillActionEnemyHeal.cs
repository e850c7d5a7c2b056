/*
 * Loads an enemy HP-heal skill from enemy_skills and decides whether its amount is a fixed value
 * or a ratio. InitializeFromDB reads the target count, the chain conditions, three fixed-heal
 * columns and two percentage columns. It picks EAmountType.Fixed when any fixed column is non-NULL
 * and EAmountType.Ratio otherwise, then fills the amount properties from the chosen group. The
 * chain properties feed IsChainable through DRUtility.Data.IsSkillChainable.
 */
using System;
using UnityEngine;

namespace DRData
{
    /// <summary>
    /// 敵スキルアクションが[HP回復]のデータ.
    /// </summary>
    public class DRDataActiveSkillActionEnemyHeal : DRDataActiveSkillActionEnemy, IDRDataChainActiveSkill
    {
		public DRDataActiveSkillActionEnemyHeal(long id) : base (id) {}


        /// <summary>数値の種別.</summary>
        public EAmountType AmountType { get; private set; }


        /// <summary>アビリティ発動対象属性.</summary>
        public bool[] ChainElementFlags { get; private set; }

        /// <summary>アビリティ発動対象クラス.</summary>
        public bool[] ChainClassFlags { get; private set; }

        /// <summary>アビリティ発動数.</summary>
        public int? ChainCount { get; private set; }


        /// <summary>HP回復量（[固定値]の場合に利用される値がセットされる場合がある）.</summary>
        public float AmountChainless { get; private set; }

        /// <summary>HP回復量（基礎値）.</summary>
        public float? AmountChainBase { get; private set; }

        /// <summary>HP回復量（加算値）.</summary>
        public float? AmountChainFactor { get; private set; }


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

			// An exception anywhere in this block is discarded, leaving the properties assigned
			// after it at their defaults.
			try
			{
                // Resets the shared static builder so text from an earlier query is not carried
                // into this statement.
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT target_number , combo_condition_unit_trademark_ids , combo_condition_unit_class_ids , combo_condition_number , ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("rec_fix_normal_value , rec_fix_combo_base_value , rec_fix_combo_combo_value , ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("rec_percentage_normal_value , rec_percentage_combo_base_value ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM enemy_skills WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

                using (Mono.Data.Sqlite.SqliteDataReader reader = dbMgr.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString())) {
			        // Without a matching row, AmountType stays at the enum's default value and all
			        // amounts stay 0 or null.
			        if (reader.HasRows)	{
				        int readIndex = 0;

				        reader.Read();

				        // 効果対象.
                        TargetCount = reader.IsDBNull(readIndex) ? 0 : reader.GetInt32(readIndex); readIndex ++;

				        // 発動条件系.
                        ChainElementFlags = reader.IsDBNull(readIndex) ? null : DRUtility.Data.BoolListStringToArray(reader.GetString(readIndex)); readIndex ++;
                        ChainClassFlags = reader.IsDBNull(readIndex) ? null : DRUtility.Data.BoolListStringToArray(reader.GetString(readIndex)); readIndex ++;
                        ChainCount = reader.IsDBNull(readIndex) ? 0 : reader.GetInt32(readIndex); readIndex ++;

                        // 効果.
                        float? amountRecFixNormal = reader.IsDBNull(readIndex) ? (float?)null : (float)reader.GetInt32(readIndex); readIndex ++;
                        float? amountRecFixBase = reader.IsDBNull(readIndex) ? (float?)null : (float)reader.GetInt32(readIndex); readIndex ++;
                        float? amountRecFixChainFactor = reader.IsDBNull(readIndex) ? (float?)null : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readIndex)); readIndex ++;
                        
                        float? amountRecPercentageChainless = reader.IsDBNull(readIndex) ? (float?)null : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readIndex)); readIndex ++;
                        float? amountRecPercentageBase = reader.IsDBNull(readIndex) ? (float?)null : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readIndex)); readIndex ++;
                        
				        // For example, fix normal NULL, fix base 50 and fix factor NULL give Fixed
				        // with AmountChainBase 50, AmountChainFactor null and AmountChainless 0.
				        // When all three fixed columns are NULL, the percentage columns are used
				        // even if they are NULL too.
				        if(amountRecFixNormal != null || amountRecFixBase != null || amountRecFixChainFactor != null)
				        {
					        AmountType  = EAmountType.Fixed;
					        // If only base or factor is set, AmountChainless is left at 0.
					        AmountChainBase	= amountRecFixBase;
					        AmountChainFactor	= amountRecFixChainFactor;
					        AmountChainless	= amountRecFixNormal.GetValueOrDefault();
				        }
				        else
				        {
					        // AmountChainFactor is not assigned in this branch, so for ratio heals
					        // it stays null. If the percentage chainless value is NULL,
					        // AmountChainless is left at 0.
					        AmountType  = EAmountType.Ratio;
					        AmountChainless	= amountRecPercentageChainless.GetValueOrDefault();
					        AmountChainBase	= amountRecPercentageBase;
				        }
			        }
			        else {
			        }
		        }
			}
            catch (Exception) {
			}
		}


		/// <summary>データ間の参照リンク付け.</summary>
		public override void LinkDataReferences()
		{
			// Only the base class's links are made.
			base.LinkDataReferences();
		}
	}
}
