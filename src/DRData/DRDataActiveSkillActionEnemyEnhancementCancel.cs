/*
 * Loads the buff-cancel settings of one enemy skill from enemy_skills. These are a description,
 * the target flags for building the shield-cancel and reinforce-attack-cancel presentation
 * abilities, and two optional weakening ratios. InitializeFromDB runs the base load first and
 * reads the row in SELECT order into the properties and the two private nullable fields. It then
 * turns each nullable ratio into an Is...Weakening flag plus a plain float, so callers should
 * check the flag before using the ratio.
 */
using System;
using UnityEngine;

namespace DRData
{
    /// <summary>
    /// 敵スキルアクションが[バフ解除]のデータ.
    /// </summary>
    public class DRDataActiveSkillActionEnemyEnhancementCancel : DRDataActiveSkillActionEnemy
	{
        /// <summary>
        /// These hold the raw nullable ratios during loading; null means the column was NULL and
        /// that weakening is off.
        /// </summary>
        private float? _shieldWeakeningRatio;
        private float? _reinforceAttackWeakeningRatio;

        public DRDataActiveSkillActionEnemyEnhancementCancel(long id) : base (id) {}


        /// <summary>説明文.</summary>
        public string Description { get; private set; }


        /// <summary>バリア無効化との演出用アビリティのターゲット属性.</summary>
        public bool[] ShieldCancelTargetElementFlags { get; private set; }

        /// <summary>固めるとの演出用アビリティのターゲット属性.</summary>
        public bool[] ReinforceAttackCancelTargetElementFlags { get; private set; }

        /// <summary>固めるとの演出用アビリティのターゲットクラス.</summary>
		public bool[] ReinforceAttackCancelTargetClassFlags { get; private set; }

        /// <summary>固めるとの演出用アビリティのターゲット条件種別.</summary>
		public EConditionType ReinforceAttackCancelConditionType { get; private set; }


		/// <summary>バリア弱体の有無.</summary>
		public bool IsShieldWeakening { get; private set; }

		/// <summary>バリア防御力変動値の割合.</summary>
		public float ShieldWeakeningRatio { get; private set; }

        /// <summary>固める弱体の有無.</summary>
		public bool IsReinforceAttackWeakening { get; private set; }

		/// <summary>固める防御力変動値の割合.</summary>
		public float ReinforceAttackWeakeningRatio { get; private set; }


		/// <summary>初期化（マスターデータベースから参照されるデータのみ）.</summary>
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

			// Any exception during the query or the reads is caught and discarded, so properties
			// assigned after the failing read keep their defaults.
			try
			{
                // Empties the shared static builder so this statement does not inherit text from
                // an earlier query.
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT description , shield_cancel_trademark_ids , ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("reinforce_attack_cancel_trademark_ids , reinforce_attack_cancel_class_ids , reinforce_attack_cancel_target_type , ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("barrier_defense_coefficient_1 , barrier_defense_coefficient_2 ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM enemy_skills WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);                

                using (Mono.Data.Sqlite.SqliteDataReader reader = dbMgr.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString())) {
			        // If no row matches, both Is...Weakening flags stay false and both ratios stay
			        // 0.
			        if (reader.HasRows)	{
				        // Columns are consumed by position in this order: description, shield
				        // flags, reinforce element flags, reinforce class flags, condition type,
				        // then the two barrier_defense coefficients. The SELECT and these reads
				        // must change together.
				        int readIndex = 0;

				        reader.Read();

                        Description = reader.IsDBNull(readIndex) ? null : reader.GetString(readIndex); readIndex ++;

				        // [バリア無効化]を演出用アビリティとして生成するための設定値.
                        ShieldCancelTargetElementFlags = reader.IsDBNull(readIndex) ? null : DRUtility.Data.BoolListStringToArray(reader.GetString(readIndex)); readIndex ++;

				        // [固める]を演出用アビリティとして生成するための設定値.
                        ReinforceAttackCancelTargetElementFlags = reader.IsDBNull(readIndex) ? null : DRUtility.Data.BoolListStringToArray(reader.GetString(readIndex)); readIndex ++;
                        ReinforceAttackCancelTargetClassFlags = reader.IsDBNull(readIndex) ? null : DRUtility.Data.BoolListStringToArray(reader.GetString(readIndex)); readIndex ++;
                        // A NULL type falls back to And, the type's default value (0). Nothing
                        // reads this type yet.
                        ReinforceAttackCancelConditionType = reader.IsDBNull(readIndex) ? EConditionType.And : (EConditionType)reader.GetInt32(readIndex); readIndex ++;

                        // 効果.

                        // バリア無効化効果.
                        // 有効な場合は小数点1桁を100倍した整数値、無効の場合はnull.
                        _shieldWeakeningRatio = reader.IsDBNull(readIndex) ? (float?)null : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readIndex)); readIndex ++;

				        // [固める解除]演出用アビリティ.
                        // 有効な場合は小数点1桁を100倍した整数値、無効の場合はnull.
                        _reinforceAttackWeakeningRatio = reader.IsDBNull(readIndex) ? (float?)null : DRUtility.Data.DBIntegerToFloat (reader.GetInt32(readIndex)); readIndex ++;

                        // Converts the nullable ratio into a flag and value pair. For example, a
                        // NULL coefficient_1 gives IsShieldWeakening false with
                        // ShieldWeakeningRatio left at 0, while a non-NULL one sets the flag and
                        // copies the converted value.
                        if (_shieldWeakeningRatio == null)
						{
							IsShieldWeakening = false;
						}
				        else
				        {
					        IsShieldWeakening = true;
					        ShieldWeakeningRatio = _shieldWeakeningRatio.Value;
				        }

                        // The same conversion for the second coefficient drives the
                        // reinforce-attack weakening.
                        if (_reinforceAttackWeakeningRatio == null)
				        {
					        IsReinforceAttackWeakening = false;
				        }
				        else
				        {
					        IsReinforceAttackWeakening = true;
					        ReinforceAttackWeakeningRatio = _reinforceAttackWeakeningRatio.Value;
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
			// Adds no links of its own; only the base class's references are linked.
			base.LinkDataReferences();
		}
	}
}
