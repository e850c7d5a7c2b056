/*
 * Adds an effective time to the common enemy action fields. It is read from the effective_time
 * column of the same enemy_skills row and converted with DBIntegerToFloat.
 */
using System;
using System.Data;
using System.Linq;
using Mono.Data.Sqlite;
using UnityEngine;
using DRData;

namespace DRData {
	public class DRDataActiveSkillActionEnemyBlackCurtain : DRDataActiveSkillActionEnemy {
		public float EffectiveTime { get; private set; }

		public DRDataActiveSkillActionEnemyBlackCurtain(Int64 id) : base(id) {
		}
		
		public override void InitializeFromDB ()
		{
			base.InitializeFromDB();
			
			// enemy_skillsテーブルから追加の初期化
			DRDatabaseManager dbmanager = DRDatabaseManager.Instance;
			
			try
			{
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Length = 0;
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append("SELECT effective_time ");
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append("FROM enemy_skills WHERE id = ");
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append(this.ID);
				
				SqliteDataReader dataReader = dbmanager.ExecuteQuery(DRDataActiveSkillActionEnemy.CommandStatementBuilder.ToString());
				if ( dataReader.HasRows )
				{
					int idx = 0;

					dataReader.Read();
					
					// A null effective_time yields 0; idx++ runs in both cases.
					this.EffectiveTime = dataReader.IsDBNull(idx) ? 0 : DRUtility.Data.DBIntegerToFloat(dataReader.GetInt32(idx)); idx++;
				}
				dataReader.Dispose();
				
			} catch (Exception) {
			}	
		}

		/// <summary>
		/// Only the base drop-set link is needed, since this action holds no other references.
		/// </summary>
		public override void LinkDataReferences ()
		{
			base.LinkDataReferences();
		}
	} // public class DRDataActiveSkillActionEnemyBlackCurtain : DRDataActiveSkillActionEnemy
} // namespace DRData
