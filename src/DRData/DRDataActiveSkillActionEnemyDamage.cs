/*
 * Loads a damage enemy action from its enemy_skills row: its element, the trademark flags, class
 * flags and count used for chaining, and the chainless and chained amounts. It implements
 * IDRDataChainActiveSkill, and IsChainable passes the whole object to a shared utility to decide.
 */
using System;
using System.Data;
using System.Linq;
using Mono.Data.Sqlite;
using UnityEngine;
using DRData;

namespace DRData {
	public class DRDataActiveSkillActionEnemyDamage : DRDataActiveSkillActionEnemy, IDRDataChainActiveSkill {

		public EElement Element { get; private set; } 
		public bool[] ChainElementFlags { get; private set; }
		
		public DRDataActiveSkillActionEnemyDamage(Int64 id) : base(id) {
		}

		//===========================
		// IDRDataChainActiveSkill
		//===========================

		public bool[] ChainClassFlags { get; private set; }
		/// <summary>
		/// A null column becomes 0, so this and the two chain amounts stay null only when no row
		/// was read.
		/// </summary>
		public int? ChainCount { get; private set; }
		public float AmountChainless { get; private set; }
		public float AmountChainlessFactor { get; private set; }
		public float? AmountChainBase { get; private set; }
		public float? AmountChainFactor { get; private set; }
		public bool IsChainable {
			get {
				return DRUtility.Data.IsSkillChainable(this);
			}
		}

		public override void InitializeFromDB ()
		{
			base.InitializeFromDB();
			
			// enemy_skillsテーブルから追加の初期化
			DRDatabaseManager dbmanager = DRDatabaseManager.Instance;
			
			try
			{
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Length = 0;
				// Columns are read by position, so their order here decides which property each
				// one fills.
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append("SELECT damage_unit_trademark , combo_condition_unit_trademark_ids , combo_condition_unit_class_ids , ");
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append("combo_condition_number , damage_normal_value_fixed , damage_normal_value_ratio , ");
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append("damage_combo_base_value , damage_combo_combo_value ");
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append("FROM enemy_skills WHERE id = ");
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append(this.ID);
				
				SqliteDataReader dataReader = dbmanager.ExecuteQuery(DRDataActiveSkillActionEnemy.CommandStatementBuilder.ToString());
				if ( dataReader.HasRows )
				{
					int idx = 0;

					dataReader.Read();
					Element = (EElement)dataReader.GetInt32(idx++);
					// combo_condition_unit_trademark_ids feeds ChainElementFlags and
					// combo_condition_unit_class_ids feeds ChainClassFlags; a null column leaves
					// the array null.
					ChainElementFlags = dataReader.IsDBNull(idx) ? null : DRUtility.Data.BoolListStringToArray(dataReader.GetString(idx)); idx++;
					ChainClassFlags = dataReader.IsDBNull(idx) ? null : DRUtility.Data.BoolListStringToArray(dataReader.GetString(idx)); idx++;
					ChainCount = dataReader.IsDBNull(idx) ? 0 : dataReader.GetInt32(idx); idx++;

					// damage_normal_value_fixed is kept as a plain number, while the ratio and
					// both chain amounts pass through DBIntegerToFloat.
					AmountChainless = dataReader.GetInt32(idx++);
					AmountChainlessFactor = DRUtility.Data.DBIntegerToFloat(dataReader.GetInt32(idx++));

					AmountChainBase = dataReader.IsDBNull(idx) ? 0 : DRUtility.Data.DBIntegerToFloat(dataReader.GetInt32(idx)); idx++;
					AmountChainFactor = dataReader.IsDBNull(idx) ? 0 : DRUtility.Data.DBIntegerToFloat(dataReader.GetInt32(idx)); idx++;
				}
				dataReader.Dispose();
				
			} catch (Exception) {
			}	
		}

		public override void LinkDataReferences ()
		{
			base.LinkDataReferences();
		}

	} // public class DRDataActiveSkillActionEnemyDamage : DRDataActiveSkillActionEnemy
} // namespace DRData
