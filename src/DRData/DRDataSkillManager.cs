/*
 * Keeps one dictionary per kind of skill data and answers lookups for the rest of the game.
 * InitializeFromDB clears every dictionary and bulk-loads most of them when
 * DRDataManager.PreloadData is set; player active skills, enemy penalty skills and enemy react
 * skills are loaded either way. LinkDataReferences has to follow it so that the loaded entries can
 * resolve their references. Most getters fall back to a single-row LoadFromDB on a miss and cache
 * the result, so with preloading off they fill up as they are used. The player active skill, enemy
 * react and enemy penalty getters only read their dictionaries.
 */
#region USING
using System;
using System.Collections.Generic;
using UnityEngine;
using Mono.Data.Sqlite;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;
#endregion USING

namespace DRData
{
	/// <summary>
	/// スキルマネージャー
	/// </summary>
	public class DRDataSkillManager : IDRDatabaseInitialized, IDRDatabaseInitializedManager
	{	
		/// <summary>
		/// Keyed by skill or record ID. The getters below add to these after initialization.
		/// </summary>
		private DRDataDictionary<long, DRDataLeaderSkill> _leaderSkillDict;
		private DRDataDictionary<long, DRDataLeaderSkillCondition> _leaderSkillConditionDict;
		private DRDataDictionary<long, DRDataEquipmentSkill> _equipmentSkillDict;
		private DRDataDictionary<long, DRDataEquipmentSkillCondition> _equipmentSkillConditionDict;
		private DRDataDictionary<long, DRDataActiveSkillPlayer> _activeSkillPlayerDict;
		private DRDataDictionary<long, DRDataActiveSkillEnemy> _activeSkillEnemyDict;
		private DRDataDictionary<long, DRDataActiveSkillActionPlayer> _activeSkillActionPlayerDict;
		private DRDataDictionary<long, DRDataActiveSkillActionEnemy> _activeSkillActionEnemyDict;
		private DRDataDictionary<long, DRDataEnemyPenaltySkill> _enemyPenaltySkillDict;
		private DRDataDictionary<long, DRDataEffectivePattern> _effectivePatternDict;
		private DRDataDictionary<long, DRDataSupportSkill> _supportSkillDict;
		private DRDataDictionary<long, DRDataEnemyReactSkill> _enemyReactSkillDict;
		private DRDataDictionary<long, DRDataUtmostSkill> _utmostSkillDict;


		/// <summary>
		/// Every dictionary is created up front, so loaders and getters can use them without null
		/// checks.
		/// </summary>
		public DRDataSkillManager()
		{
			this._leaderSkillDict = new DRDataDictionary<long, DRDataLeaderSkill>();
			this._leaderSkillConditionDict = new DRDataDictionary<long, DRDataLeaderSkillCondition>();
			this._equipmentSkillDict = new DRDataDictionary<long, DRDataEquipmentSkill>();
			this._equipmentSkillConditionDict = new DRDataDictionary<long, DRDataEquipmentSkillCondition>();
			this._supportSkillDict = new DRDataDictionary<long, DRDataSupportSkill>();
			this._activeSkillPlayerDict = new DRDataDictionary<long, DRDataActiveSkillPlayer>();
			this._activeSkillEnemyDict = new DRDataDictionary<long, DRDataActiveSkillEnemy>();
			this._activeSkillActionPlayerDict = new DRDataDictionary<long, DRDataActiveSkillActionPlayer>();
			this._activeSkillActionEnemyDict = new DRDataDictionary<long, DRDataActiveSkillActionEnemy>();
			this._enemyPenaltySkillDict = new DRDataDictionary<long, DRDataEnemyPenaltySkill>();
			this._effectivePatternDict = new DRDataDictionary<long, DRDataEffectivePattern>();
			this._enemyReactSkillDict = new DRDataDictionary<long, DRDataEnemyReactSkill>();
			_utmostSkillDict = new DRDataDictionary<long, DRDataUtmostSkill>();
		}
	
#region IDRDatabaseInitialized implementation
		/// <summary>
		/// DBから初期化 メインスレッド
		/// </summary>
		public void InitializeFromDB()
		{
			// Each loader clears its dictionary first, so calling this again reloads the data
			// instead of merging it.
			this.LoadDBLeaderSkills();
			this.LoadDBLeaderSkillConditions();
			this.LoadDBEquipmentSkills();
			this.LoadDBEquipmentSkillConditions();
			this.LoadDBPlayerActiveSkillActions();
			this.LoadDBEnemyActiveSkillActions();
			this.LoadDBPlayerActiveSkills();
			this.LoadDBEnemyActiveSkills();
			this.LoadDBEnemyPenaltySkills();
			this.LoadDBDamagePatterns();
			this.LoadDBSupportSkills();
			this.LoadDBEnemyReactSkillDict();
			LoadDBUtmostSkillDict();
		}
		
		/// <summary>
		/// バックグラウンドから初期化
		/// 暫定でここから初期化 未確定
		/// </summary>
		public void InitializeFromNonThreadSafe()
		{
		}
		
		/// <summary>
		/// データリンクを作成 メインスレッド
		/// </summary>
		public void LinkDataReferences()
		{
			// Links whatever entries exist at this point. With preloading off, that is only what
			// was bulk-loaded or already fetched by a getter.
			foreach (DRDataLeaderSkill leaderSkill in this._leaderSkillDict.Values) {
				leaderSkill.LinkDataReferences();
			}

			foreach (DRDataLeaderSkillCondition lsc in this._leaderSkillConditionDict.Values) {
				lsc.LinkDataReferences();
			}

			foreach (DRDataEquipmentSkill es in this._equipmentSkillDict.Values) {
				es.LinkDataReferences();
			}

			foreach (DRDataEquipmentSkillCondition esc in this._equipmentSkillConditionDict.Values) {
				esc.LinkDataReferences();
			}
			
			foreach (DRDataActiveSkillPlayer activeSkill in this._activeSkillPlayerDict.Values) {
				activeSkill.LinkDataReferences();
			}

			foreach (DRDataEnemyPenaltySkill penaltySkill in this._enemyPenaltySkillDict.Values) {
				penaltySkill.LinkDataReferences();
			}

			foreach (DRDataSupportSkill supportSkill in this._supportSkillDict.Values) {
				supportSkill.LinkDataReferences();
			}

			foreach (var skill in this._enemyReactSkillDict.Values) {
				skill.LinkDataReferences();
			}

			foreach (var skill in this._utmostSkillDict.Values) {
				skill.LinkDataReferences();
			}

			// These four kinds are linked here only after a bulk preload. An effective pattern
			// fetched one at a time links itself in its single-row LoadFromDB.
			if (DRDataManager.PreloadData) {
				foreach (DRDataActiveSkillActionPlayer activeSkillAction in this._activeSkillActionPlayerDict.Values) {
					activeSkillAction.LinkDataReferences();
				}

				foreach (DRDataActiveSkillActionEnemy activeSkillAction in this._activeSkillActionEnemyDict.Values) {
					activeSkillAction.LinkDataReferences();
				}

				foreach (DRDataActiveSkillEnemy activeSkill in this._activeSkillEnemyDict.Values) {
					activeSkill.LinkDataReferences();
				}

				foreach (DRDataEffectivePattern effectivePattern in this._effectivePatternDict.Values) {
					effectivePattern.LinkDataReferences();
				}
			}
		}
		
		/// <summary>
		/// 暫定 バックグラウンドから初期化を実行した後メインスレッドで行う
		/// </summary>
		public void PostInitialization() {
		}
#endregion IDRDatabaseInitialized implementation

		#region LOADER
		/// <summary>
		/// DBから読み込む その１ リーダースキル
		/// </summary>
		private void LoadDBLeaderSkills()
		{
			this._leaderSkillDict.Clear();

			// Without preloading the dictionary stays empty, and GetLeaderSkill loads rows as they
			// are asked for.
			if (DRDataManager.PreloadData) {
				DRDataLeaderSkill.LoadFromDB(ref this._leaderSkillDict);
			}
		}

		/// <summary>
		/// リーダースキルの条件
		/// </summary>
		private void LoadDBLeaderSkillConditions() {
			this._leaderSkillConditionDict.Clear();
			
			if (DRDataManager.PreloadData) {
				DRDataLeaderSkillCondition.LoadFromDB(ref this._leaderSkillConditionDict);
			}
		}

		/// <summary>
		/// 装備スキル
		/// </summary>
		private void LoadDBEquipmentSkills() {
			this._equipmentSkillDict.Clear();
			
			if (DRDataManager.PreloadData) {
				DRDataEquipmentSkill.LoadFromDB(ref this._equipmentSkillDict);
			}

		}

		/// <summary>
		/// 装備スキルの条件
		/// </summary>

		private void LoadDBEquipmentSkillConditions() {
			this._equipmentSkillConditionDict.Clear();

			if (DRDataManager.PreloadData) {
				DRDataEquipmentSkillCondition.LoadFromDB(ref this._equipmentSkillConditionDict);
			}
		}
		
		/// <summary>
		/// プレイヤー用アクション
		/// </summary>
		private void LoadDBPlayerActiveSkillActions()
		{
			this._activeSkillActionPlayerDict.Clear();
			
			if (DRDataManager.PreloadData) {
				DRDataActiveSkillActionPlayer.LoadFromDB(ref this._activeSkillActionPlayerDict);
			}
		}
		
		/// <summary>
		/// 敵用アクション
		/// </summary>
		private void LoadDBEnemyActiveSkillActions()
		{
			this._activeSkillActionEnemyDict.Clear();

			if (DRDataManager.PreloadData) {
				DRDataActiveSkillActionEnemy.LoadFromDB(ref this._activeSkillActionEnemyDict);
			}
		}
		
		/// <summary>
		/// プレイヤー用
		/// </summary>
		private void LoadDBPlayerActiveSkills()
		{
			this._activeSkillPlayerDict.Clear();

			// There is no PreloadData check, and GetPlayerActiveSkill has no database fallback, so
			// this bulk load is the only source of player skills.
			DRDataActiveSkillPlayer.LoadFromDB(ref this._activeSkillPlayerDict);
		}
		
		/// <summary>
		/// 敵用
		/// </summary>
		private void LoadDBEnemyActiveSkills()
		{
			this._activeSkillEnemyDict.Clear();

			if (DRDataManager.PreloadData) {
				DRDataActiveSkillEnemy.LoadFromDB(ref this._activeSkillEnemyDict);
			}
		}
		
		/// <summary>
		/// 敵用デメリットスキル
		/// </summary>
		private void LoadDBEnemyPenaltySkills()
		{
			this._enemyPenaltySkillDict.Clear();
			
			var manager = DRDatabaseManager.Instance;
			// Parallel lists: index i of idList goes with index i of pTypeTList.
			List<long> idList = new List<long>();
			List<EPenaltyType> pTypeTList = new List<EPenaltyType>();
			
			try {
				// All rows are read before any penalty object is built. An exception is swallowed,
				// and the rows already read are still built below.
				SqliteDataReader dataReader = manager.ExecuteQuery("SELECT id , penalty_kind FROM enemy_penalty_skills");
                if (dataReader.HasRows) {
                    while (dataReader.Read()) {
                        idList.Add(dataReader.GetInt64(0));
	                    pTypeTList.Add((EPenaltyType)dataReader.GetInt32(1));
                    }
                } else {
                }
				dataReader.Dispose();
			} catch (Exception) {
	        }
			
			for (int i = 0; i < idList.Count; i++) {
				var id = idList[i];
				EPenaltyType ept = pTypeTList[i];

				// Only Heat, Curse and Venom create entries. Any other penalty kind is skipped, so
				// its ID never appears in the dictionary.
				switch(ept) {
					case EPenaltyType.Heat :
						this._enemyPenaltySkillDict.Add(id, new DRDataEnemyPenaltySkillHeat(id));
						break;
					case EPenaltyType.Curse:
						this._enemyPenaltySkillDict.Add(id, new DRDataEnemyPenaltySkillCurse(id));
						break;
					case EPenaltyType.Venom:
						this._enemyPenaltySkillDict.Add(id, new DRDataEnemyPenaltySkillVenom(id));
						break;
				}
			}
		}

		/// <summary>
		/// Loads the effective patterns. When this is skipped, GetEffectivePattern loads single
		/// rows instead.
		/// </summary>
		private void LoadDBDamagePatterns()
		{
			this._effectivePatternDict.Clear();

			if (DRDataManager.PreloadData) {
				DRDataEffectivePattern.LoadFromDB(ref this._effectivePatternDict);
			}
		}
		
		/// <summary>
		/// サポートスキル
		/// </summary>
		private void LoadDBSupportSkills() {
			this._supportSkillDict.Clear();

			if (DRDataManager.PreloadData) {
				DRDataSupportSkill.LoadFromDB(ref this._supportSkillDict);
			}
		}
		
		/// <summary>
		/// 敵リアクションスキル
		/// </summary>
		private void LoadDBEnemyReactSkillDict() {
			this._enemyReactSkillDict.Clear();
			// React skills are loaded whatever PreloadData is, and their getter reads only the
			// dictionary.
			DRDataEnemyReactSkill.LoadFromDB(ref this._enemyReactSkillDict);
		}
		
		/// <summary>
		/// 究極進化スキル
		/// </summary>
		private void LoadDBUtmostSkillDict() {
			this._utmostSkillDict.Clear();

			if (DRDataManager.PreloadData) {
				DRDataUtmostSkill.LoadFromDB(ref this._utmostSkillDict);
			}
		}
#endregion LOADER 
		
		#region GETTER
		/// <summary>
		/// リーダースキル取得
		/// </summary>
		public DRDataLeaderSkill GetLeaderSkill(long id)
		{
			// Loads on a cache miss and caches only results that are not null, so a missing ID
			// is never stored.
			DRDataLeaderSkill leaderSkill = this._leaderSkillDict.DRGetValue(id, false);
			if(leaderSkill == null) {
				leaderSkill = DRDataLeaderSkill.LoadFromDB(id);
				if(leaderSkill != null) {
					this._leaderSkillDict.Add(id, leaderSkill);
				}
			}

			return leaderSkill;
		}
		
		/// <summary>
		/// リーダースキル条件
		/// </summary>
		public DRDataLeaderSkillCondition GetLeaderSkillCondition(long id) {
			DRDataLeaderSkillCondition leaderSkillCond = this._leaderSkillConditionDict.DRGetValue(id, false);
			if (leaderSkillCond == null) {
				leaderSkillCond = DRDataLeaderSkillCondition.LoadFromDB(id);
				// Uses the loaded object's ID; a missing row is not cached.
				if (leaderSkillCond != null) {
					this._leaderSkillConditionDict.Add(leaderSkillCond.ID, leaderSkillCond);
				}
			}

			return leaderSkillCond;
		}
		
		/// <summary>
		/// 装備スキル
		/// </summary>
		public DRDataEquipmentSkill GetEquipmentSkill(long id) {
			DRDataEquipmentSkill equipmentSkill = this._equipmentSkillDict.DRGetValue(id, false);
			if (equipmentSkill == null) {
				equipmentSkill = DRDataEquipmentSkill.LoadFromDB(id);
				if (equipmentSkill != null) {
					this._equipmentSkillDict.Add(id, equipmentSkill);
				}
			}
			
			return equipmentSkill;
		}
		
		/// <summary>
		/// 装備スキル条件
		/// </summary>
		public DRDataEquipmentSkillCondition GetEquipmentSkillCondition(long id) {
			DRDataEquipmentSkillCondition equipmentSkillCond = this._equipmentSkillConditionDict.DRGetValue(id, false);
			if (equipmentSkillCond == null) {
				equipmentSkillCond = DRDataEquipmentSkillCondition.LoadFromDB(id);
				if (equipmentSkillCond != null) {
					this._equipmentSkillConditionDict.Add(equipmentSkillCond.ID, equipmentSkillCond);
				}
			}
			
			return equipmentSkillCond;
		}
		
		/// <summary>
		/// プレイヤーアクティブスキルを返す
		/// </summary>
		public DRDataActiveSkillPlayer GetPlayerActiveSkill(long id)
		{
			// Dictionary-only lookup, with LoadDBPlayerActiveSkills as the only thing that fills
			// it.
			return this._activeSkillPlayerDict.DRGetValue(id, false);
		}
		
		/// <summary>
		/// 敵用アクティブスキル取得
		/// </summary>
		public DRDataActiveSkillEnemy GetEnemyActiveSkill(long id)
		{
			DRDataActiveSkillEnemy activeSkill = this._activeSkillEnemyDict.DRGetValue(id, false);
			if(activeSkill == null) {
				activeSkill = DRDataActiveSkillEnemy.LoadFromDB(id);
				
				// スキルが無い場合はnull
				if(activeSkill != null) {
					this._activeSkillEnemyDict.Add(activeSkill.ID, activeSkill);
				}
			}
			
			return activeSkill;
		}
		
		/// <summary>
		/// 敵用アクティブスキルアクション取得
		/// </summary>
		public DRDataActiveSkillActionEnemy GetEnemyActiveSkillAction(long id)
		{
			DRDataActiveSkillActionEnemy activeSkillAction = this._activeSkillActionEnemyDict.DRGetValue(id, false);
			if(activeSkillAction == null) {
				activeSkillAction = DRDataActiveSkillActionEnemy.LoadFromDB(id);
				
				if(activeSkillAction != null) {
					this._activeSkillActionEnemyDict.Add(activeSkillAction.ID, activeSkillAction);
				}
			}
			
			return activeSkillAction;
		}
		
		/// <summary>
		/// プレイヤー用アクティブスキルアクション取得
		/// </summary>
		public DRDataActiveSkillActionPlayer GetPlayerActiveSkillAction(long id)
		{
			// The player skill linking code calls this. Each miss costs one query, and since null
			// is not cached, a missing action is queried again on every call.
			DRDataActiveSkillActionPlayer activeSkillAction = this._activeSkillActionPlayerDict.DRGetValue(id, false);
			if(activeSkillAction == null) {
				activeSkillAction = DRDataActiveSkillActionPlayer.LoadFromDB(id);
				
				if(activeSkillAction != null) {
					this._activeSkillActionPlayerDict.Add(activeSkillAction.ID, activeSkillAction);
				}
			}
			
			return activeSkillAction;
		}
		
		/// <summary>
		/// 有利・不利パターンの取得
		/// </summary>
		public DRDataEffectivePattern GetEffectivePattern(long id)
		{
			// A miss calls DRDataEffectivePattern.LoadFromDB(id), which returns null for a missing
			// row or after any exception.
			DRDataEffectivePattern effectivePattern = this._effectivePatternDict.DRGetValue(id, false);
			if (effectivePattern == null) {
				effectivePattern = DRDataEffectivePattern.LoadFromDB (id);

				if (effectivePattern != null) {
					this._effectivePatternDict.Add(effectivePattern.ID, effectivePattern);
				}
			}
			
			return effectivePattern;
		}
		
		/// <summary>
		/// サポートスキル取得
		/// </summary>
		public DRDataSupportSkill GetSupportSkill(long id) {
			DRDataSupportSkill supportSkill = this._supportSkillDict.DRGetValue(id, false);
			if (supportSkill == null) {
				supportSkill = DRDataSupportSkill.LoadFromDB(id);
				// A missing row makes supportSkill null, and it is then not cached.
				if (supportSkill != null) {
					this._supportSkillDict.Add(supportSkill.ID, supportSkill);
				}
			}
			
			return supportSkill;
		}
		
		/// <summary>
		/// 敵反撃スキル取得
		/// </summary>
		public DRDataEnemyReactSkill GetEnemyReactSkill(long id) {
			// No database fallback, so react skills have to be loaded by InitializeFromDB first.
			return (this._enemyReactSkillDict.DRGetValue(id, true));
		}
		
		/// <summary>
		/// 敵反撃スキルID取得
		/// </summary>
		public List<long> GetEnemyCounterAttackIDList(long groupID) {
			List<long> list = new List<long>();
			// A linear scan over every react skill. IDs come in the dictionary's enumeration
			// order, and the list is empty when no skill has this group ID.
			foreach (var kv in this._enemyReactSkillDict) {
				if (kv.Value.GroupID == groupID) {
					list.Add(kv.Value.ID);
				}
			}
			return list;
		}
		
		/// <summary>
		/// 敵デメリットスキル取得
		/// </summary>
		public DRDataEnemyPenaltySkill GetEnemyPenaltySkill(long id) {
			// No database fallback, so only the penalty kinds built in LoadDBEnemyPenaltySkills
			// can be found.
			return (this._enemyPenaltySkillDict.DRGetValue(id, true));
		}
		
		/// <summary>
		/// 究極進化スキル取得
		/// </summary>
		public DRDataUtmostSkill GetUtmostSkill(long id) {
			// Falls back to a single-row load on a miss, like the other caching getters.
			DRDataUtmostSkill skill = this._utmostSkillDict.DRGetValue(id, false);
			if (skill == null) {
				skill = DRDataUtmostSkill.LoadFromDB(id);
				// As with support skills, a missing row is not cached.
				if (skill != null) {
					this._utmostSkillDict.Add(skill.ID, skill);
				}
			}
			return skill;
		}
		#endregion GETTER
	}
}
