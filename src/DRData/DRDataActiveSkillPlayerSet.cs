/*
 * Loads the IDs of the player active skills that belong to one skill set and turns them into skill
 * objects. The constructor runs InitializeFromDB, which queries master_player_active_skill_set for
 * this set's ID. LinkDataReferences fills ActiveSkillList from those IDs, so it has to run after
 * the skill manager holds the player skills.
 */
#region USING
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using UnityEngine;
#endregion USING

namespace DRData
{
	/// <summary>
	/// プレイヤー用アクティブスキルセット
	/// </summary>
	public class DRDataActiveSkillPlayerSet : ADRDatabaseInitializedData
	{
		#region PROPERTY
		public List<DRDataActiveSkillPlayer> ActiveSkillList {
			get; 
			private set;
		}
		#endregion PROPERTY
		
		#region PRIVATE
		/// <summary>
		/// Raw skill IDs, in ascending order as sorted by the query.
		/// </summary>
		private List<long> _skillIDList = new List<long>();
		#endregion PRIVATE
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DRDataActiveSkillPlayerSet(long id) : base(id) {
			this.ActiveSkillList = new List<DRDataActiveSkillPlayer>();
			this.InitializeFromDB();
		}
			
		#region IDRDatabaseInitialized implementation
		
		/// <summary>
		/// 初期化時のロードメソッド
		/// </summary>
		public override void InitializeFromDB()
		{
			// Clearing first stops a repeated call from appending the same IDs twice.
			this._skillIDList.Clear();
			
			DRDatabaseManager manager = DRDatabaseManager.Instance;
			
			try {
				// The builder is a shared static, so its length is reset to zero before this query
				// is built.
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT master_player_active_skill_id FROM master_player_active_skill_set ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("WHERE id=");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append(this.ID);
				ADRDatabaseInitializedData.CommandStatementBuilder.Append(" ORDER BY master_player_active_skill_id");
				
				SqliteDataReader reader = manager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());
				
				if(reader.HasRows) {
					while(reader.Read()) {
						this._skillIDList.Add(reader.GetInt64(0));
					}
				} else {
				}

                // Any exception is swallowed, and the ID list keeps the rows read before it.
                reader.Dispose();
			} catch (Exception) {
			}
		}
		
		/// <summary>
		/// インスタンスが参照しているインスタンスをリンクさせるメソッド
		/// </summary>
		public override void LinkDataReferences()
		{
			// The list is rebuilt from scratch on each call. Each lookup comes straight from the
			// manager's dictionary, with no fallback to the database.
			this.ActiveSkillList.Clear();
			DRDataSkillManager manager = DRDataManager.Instance.SkillManager;
			
			for (int i = 0; i < this._skillIDList.Count; i++) {
				this.ActiveSkillList.Add (manager.GetPlayerActiveSkill (this._skillIDList[i]));
			}
		
		}
		#endregion IDRDatabaseInitialized implementation
	}
}
