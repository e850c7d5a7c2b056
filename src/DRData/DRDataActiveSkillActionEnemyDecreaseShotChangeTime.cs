/*
 * Reads a shot time and an effect time for an enemy action that decreases shot change time. It
 * parses the JSON text in the params column of its enemy_skills row after the base class fills the
 * common fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Mono.Data.Sqlite;
using UnityEngine;
using DRData;

namespace DRData {
	public class DRDataActiveSkillActionEnemyDecreaseShotChangeTime : DRDataActiveSkillActionEnemy {
		public float ShotTime { get; private set; }
		public float EffectTime { get; private set; }

		public DRDataActiveSkillActionEnemyDecreaseShotChangeTime(Int64 id) : base(id) {
		}
		
		public override void InitializeFromDB ()
		{
			base.InitializeFromDB();
			
			// enemy_skillsテーブルから追加の初期化
			DRDatabaseManager dbmanager = DRDatabaseManager.Instance;
			
			try
			{
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Length = 0;
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append("SELECT params ");
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append("FROM enemy_skills WHERE id = ");
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append(this.ID);
				
				SqliteDataReader dataReader = dbmanager.ExecuteQuery(DRDataActiveSkillActionEnemy.CommandStatementBuilder.ToString());
				if ( dataReader.HasRows )
				{
					int idx = 0;

					dataReader.Read();
					
					// A null params column is passed on as null. A parse result that is not a
					// string-keyed dictionary becomes null through the cast, and SetParams then
					// leaves both times at 0.
					var paramsStr = dataReader.IsDBNull(idx) ? null : dataReader.GetString(idx) ; idx++;
					var dict = MiniJSON.Json.Deserialize(paramsStr) as IDictionary<string,object>;
					
					this.SetParams(dict);
				}
				dataReader.Dispose();
				
			} catch (Exception) {
			}	
		}
		
		
		private void SetParams(IDictionary<string,object> paras) 
		{
			if (paras == null) {
				return;
			}
			// Each value is divided by 1000, so "shot_time": 1500 gives 1.5. A missing key gives 0
			// and does not affect the other value.
			ShotTime = paras.ContainsKey("shot_time") ? float.Parse(paras["shot_time"].ToString()) / 1000 : 0f;
			EffectTime = paras.ContainsKey("effect_time") ? float.Parse(paras["effect_time"].ToString()) / 1000 : 0f;
		}
	} // public class DRDataActiveSkillActionEnemyDecreaseShotChangeTime : DRDataActiveSkillActionEnemy
} // namespace DRData
