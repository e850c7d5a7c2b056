/*
 * Loads an enemy action that lowers the skill amounts of targeted units. From its enemy_skills
 * row, after the base fields, it reads which unit classes and trademarks it targets, how those two
 * filters combine and the amount. It also reads an element with a fixed value and a ratio.
 */
using System;
using System.Data;
using System.Linq;
using Mono.Data.Sqlite;
using UnityEngine;
using DRData;

namespace DRData {
	public class DRDataActiveSkillActionEnemyDecreaseSkill : DRDataActiveSkillActionEnemy {
		public DRDataActiveSkillActionEnemyDecreaseSkill(Int64 id) : base(id) {
		}

		public bool[] TargetElementFlags { get; private set; }
		public bool[] TargetClassFlags { get; private set; }
		public EConditionType ConditionType { get; private set; }
		public float DecreaseAmount { get; private set; }
		public EElement Element { get; private set; }
		public bool[] ChainElementFlags { get; private set; }
		public bool[] ChainClassFlags { get; private set; }
		public int? ChainCount { get; private set; }
		public float AmountChainless { get; private set; }
		public float AmountChainlessFactor { get; private set; }
		public float? AmountChainBase { get; private set; }
		public float? AmountChainFactor { get; private set; }
		public override void InitializeFromDB ()
		{
			base.InitializeFromDB();
			
			// enemy_skillsテーブルから追加の初期化
			DRDatabaseManager dbmanager = DRDatabaseManager.Instance;
			
			try
			{
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Length = 0;
				// Seven columns are read by position: class ids, trademark ids, target type,
				// target number, trademark, fixed value and ratio.
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append("SELECT target_unit_class_ids , target_unit_trademark_ids , target_type , target_number , ");
                DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append("damage_unit_trademark , damage_normal_value_fixed , damage_normal_value_ratio ");
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append("FROM enemy_skills WHERE id = ");
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append(this.ID);
				
				SqliteDataReader dataReader = dbmanager.ExecuteQuery(DRDataActiveSkillActionEnemy.CommandStatementBuilder.ToString());
				if ( dataReader.HasRows )
				{
					int idx = 0;

					dataReader.Read();

					// target_unit_class_ids fills TargetClassFlags and target_unit_trademark_ids
					// fills TargetElementFlags; a null column leaves that array null.
					TargetClassFlags = dataReader.IsDBNull(idx) ? null : DRUtility.Data.BoolListStringToArray(dataReader.GetString(idx)); idx++;
					TargetElementFlags = dataReader.IsDBNull(idx) ? null : DRUtility.Data.BoolListStringToArray(dataReader.GetString(idx)); idx++;
					// target_type fills ConditionType and defaults to And when null: the target
					// selection (DREnemySkillReduceSkillGauge) reads every type but Or as "class and
					// element both match".
					// target_number fills DecreaseAmount.
					ConditionType = dataReader.IsDBNull(idx) ? EConditionType.And : (EConditionType)dataReader.GetInt32(idx); idx++;
					DecreaseAmount = dataReader.IsDBNull(idx) ? 0 : dataReader.GetInt32(idx); idx++;
					// damage_unit_trademark fills Element, with EElement.None when null.
					Element = dataReader.IsDBNull(idx) ? EElement.None : (EElement)dataReader.GetInt32(idx); idx++;
					// damage_normal_value_fixed stays a plain number and damage_normal_value_ratio
					// goes through DBIntegerToFloat; both default to 0 when null.
					AmountChainless = dataReader.IsDBNull(idx) ? 0 : dataReader.GetInt32(idx); idx++;
					AmountChainlessFactor = dataReader.IsDBNull(idx) ? 0 : DRUtility.Data.DBIntegerToFloat(dataReader.GetInt32(idx)); idx++;
				}
				dataReader.Dispose();
				
			} catch (Exception) {
			}	
		}
		
		public override void LinkDataReferences ()
		{
			base.LinkDataReferences();


		}
	}
}
