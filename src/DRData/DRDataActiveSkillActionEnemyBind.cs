/*
 * Reads a bind enemy action's duration from the JSON text in the params column of its enemy_skills
 * row, after the base class has filled the common fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Mono.Data.Sqlite;
using UnityEngine;
using DRData;

namespace DRData {
	public class DRDataActiveSkillActionEnemyBind : DRDataActiveSkillActionEnemy {
		public float Time { get; private set; }

		public DRDataActiveSkillActionEnemyBind(Int64 id) : base(id) {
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
					
					// A null params column is passed on as null. If the parsed result is not a
					// string-keyed dictionary, the cast yields null and Time stays 0.
					var paramsStr = dataReader.IsDBNull(idx) ? null : dataReader.GetString(idx) ; idx++;
					var dict = MiniJSON.Json.Deserialize(paramsStr) as IDictionary<string,object>;
					
					this.SetBind(dict);
				}
				dataReader.Dispose();
				
			} catch (Exception) {
			}	
		}
		
		
		private void SetBind(IDictionary<string,object> bindParams) {
			if (bindParams == null) {
				return;
			}
			// The stored value is divided by 1000, so "bind_time": 2500 gives 2.5; a missing key
			// gives 0.
			Time = bindParams.ContainsKey("bind_time") ? float.Parse(bindParams["bind_time"].ToString()) / 1000 : 0f;
		}
	} // public class DRDataActiveSkillActionEnemyBind : DRDataActiveSkillActionEnemy
} // namespace DRData
