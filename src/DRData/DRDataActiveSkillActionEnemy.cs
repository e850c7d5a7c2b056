/*
 * Loads enemy skill actions from the enemy_skills table and builds the subclass chosen by each
 * row's kind column. A loader first reads id and kind, and CreateInstance picks the subclass.
 * InitializeFromDB then fills the shared kind, effect, motion and drop-set id, and each subclass
 * override, called after base, runs its own query on the same id. LinkDataReferences later turns
 * the stored drop-set id into a DropSet object. Every query is assembled in one static builder
 * that all these classes share and that each step clears before use.
 */
using System;
using System.Data;
using System.Linq;
using Mono.Data.Sqlite;
using UnityEngine;
using DRData;

namespace DRData {
	/// <summary>
	/// 敵の発動スキルのアクションのベースクラス
	/// </summary>
	public abstract class DRDataActiveSkillActionEnemy : DRDataActiveSkillAction {
		
		public DRDataActiveSkillActionEnemy(Int64 id) : base(id) {
		}
		/// <summary>
		/// Selects only id and kind, in that order, and CreateInstance reads them by position. The
		/// single-row loader appends a WHERE clause to it, so the trailing space is needed.
		/// </summary>
		static readonly string SELECT_TYPE =
			"SELECT id , kind FROM enemy_skills ";
		public EEnemySkillType Type { get; private set; }
        public DRDataDropSet DropSet { get; private set; }
		/// <summary>
		/// Holds the drop-set id between InitializeFromDB and LinkDataReferences; null means the
		/// row had no drop set.
		/// </summary>
		private Int64? _dropSetID;


		/// <summary>
		/// Fills the given dictionary with every row, keyed by ID. References are not linked here,
		/// so DropSet stays null until LinkDataReferences is called on each entry.
		/// </summary>
		public static void LoadFromDB(ref DRDataDictionary<Int64, DRDataActiveSkillActionEnemy> _activeSkillActionEnemyDict) {
			DRDatabaseManager dbmanager = DRDatabaseManager.Instance;

			try {
				using ( SqliteDataReader dataReader = dbmanager.ExecuteQuery(SELECT_TYPE) ) {
					if ( dataReader.HasRows ) {
						// Any exception thrown inside this loop goes to the empty catch below and
						// ends the load; entries added so far stay in the dictionary.
						while (dataReader.Read()) {
							DRDataActiveSkillActionEnemy activeSkillActionEnemyData = CreateInstance( dataReader );
							activeSkillActionEnemyData.InitializeFromDB();
							_activeSkillActionEnemyDict.Add(activeSkillActionEnemyData.ID, activeSkillActionEnemyData);
						}
					}
				}
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Loads one action by id and also links its references. Returns null when no row matches
		/// or any step throws.
		/// </summary>
		public static DRDataActiveSkillActionEnemy LoadFromDB(Int64 id) {
			DRDatabaseManager dbmanager = DRDatabaseManager.Instance;

			DRDataActiveSkillActionEnemy activeSkillActionEnemyData = null;
			try {

				// The builder is static and shared, so it is emptied first. Its text is turned
				// into a string before InitializeFromDB reuses the builder below.
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Length = 0;
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append(SELECT_TYPE);
				// Example: id 42 gives "SELECT id , kind FROM enemy_skills WHERE id = 42 ".
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.AppendFormat("WHERE id = {0} ", id);

				// データベースからの情報を取得 SqliteDataReaderにかき集める
				using ( SqliteDataReader dataReader = dbmanager.ExecuteQuery(DRDataActiveSkillActionEnemy.CommandStatementBuilder.ToString()) ) {
					if ( dataReader.HasRows ) {
						// データベースから得られた情報でインスタンスを生成する
						dataReader.Read();
						activeSkillActionEnemyData = CreateInstance( dataReader );
						activeSkillActionEnemyData.InitializeFromDB();
						activeSkillActionEnemyData.LinkDataReferences();
					}
				}
			} catch (Exception) {
			}
			return activeSkillActionEnemyData;
		}
		
		
		/// <summary>
		/// Maps a row's kind to a concrete subclass, reading columns by position, so the order must
		/// match SELECT_TYPE: id first, then kind. Only the id is passed on; each subclass's
		/// InitializeFromDB reads everything else.
		/// </summary>
		private static DRDataActiveSkillActionEnemy CreateInstance(SqliteDataReader reader) {
			int idx = 0;

			Int64 id = reader.GetInt64(idx++);
			EEnemySkillType type = (EEnemySkillType)reader.GetInt32(idx++);

			DRDataActiveSkillActionEnemy activeSkillActionEnemyData = null;
            switch (type) {
				case EEnemySkillType.Damage:
                    activeSkillActionEnemyData = new DRDataActiveSkillActionEnemyDamage(id);
					break;
				case EEnemySkillType.Recover:
					activeSkillActionEnemyData = new DRDataActiveSkillActionEnemyHeal(id);
					break;
				case EEnemySkillType.Shield:
					activeSkillActionEnemyData = new DRDataActiveSkillActionEnemyShield(id);
					break;
				case EEnemySkillType.SpeedUp:
					activeSkillActionEnemyData = new DRDataActiveSkillActionEnemySpeedUp(id);
					break;
				case EEnemySkillType.Delay:
					activeSkillActionEnemyData = new DRDataActiveSkillActionEnemyDelay(id);
					break;
				case EEnemySkillType.Flee:
					activeSkillActionEnemyData = new DRDataActiveSkillActionEnemyFlee(id);
					break;
				case EEnemySkillType.Fever:
					activeSkillActionEnemyData = new DRDataActiveSkillActionEnemyFever(id);
					break;
				case EEnemySkillType.BlackCurtain:
					activeSkillActionEnemyData = new DRDataActiveSkillActionEnemyBlackCurtain(id);
					break;
				// SpecialAttack uses the same damage class as Damage; the two differ only in the
				// Type value read later.
				case EEnemySkillType.SpecialAttack:
					activeSkillActionEnemyData = new DRDataActiveSkillActionEnemyDamage(id);
					break;
				case EEnemySkillType.Barrier:
					activeSkillActionEnemyData = new DRDataActiveSkillActionEnemyBarrier(id);
					break;
				case EEnemySkillType.DecreaseSkill:
					activeSkillActionEnemyData = new DRDataActiveSkillActionEnemyDecreaseSkill(id);
					break;
				case EEnemySkillType.EnhancementCancel:
					activeSkillActionEnemyData = new DRDataActiveSkillActionEnemyEnhancementCancel(id);
					break;
				case EEnemySkillType.Bind:
					activeSkillActionEnemyData = new DRDataActiveSkillActionEnemyBind(id);
					break;
				case EEnemySkillType.ReduceShotTime:
					activeSkillActionEnemyData = new DRDataActiveSkillActionEnemyReduceShotTime(id);
					break;
				case EEnemySkillType.IncreaseWaitTime:
					activeSkillActionEnemyData = new DRDataActiveSkillActionEnemyIncreaseWaitTime(id);
					break;
				case EEnemySkillType.SlowPlayer:
					activeSkillActionEnemyData = new DRDataActiveSkillActionEnemySlowPlayer(id);
					break;
				case EEnemySkillType.DecreaseShotChangeTime:
					activeSkillActionEnemyData = new DRDataActiveSkillActionEnemyDecreaseShotChangeTime(id);
					break;
			}

			// A kind with no case above returns null.
			return activeSkillActionEnemyData;
		}

		
		/// <summary>
		/// Called by every subclass override before its own query. Fills the fields common to all
		/// enemy actions from a separate query on this.ID; if no row matches they keep their
		/// defaults, and errors are swallowed.
		/// </summary>
		public override void InitializeFromDB ()
		{
			base.InitializeFromDB();

			// enemy_skillsテーブルから追加の初期化
			DRDatabaseManager dbmanager = DRDatabaseManager.Instance;
			
			try {
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Length = 0;
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append("SELECT kind , skill_effect , skill_motion , enemy_drop_items_sets_id ");
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append("FROM enemy_skills WHERE id = ");
				DRDataActiveSkillActionEnemy.CommandStatementBuilder.Append(this.ID);
				
				using ( SqliteDataReader dataReader = dbmanager.ExecuteQuery(DRDataActiveSkillActionEnemy.CommandStatementBuilder.ToString()) )
				{
					if ( dataReader.HasRows )
					{
						int idx = 0;
						
						dataReader.Read();

						// Columns are read by position in the order selected: kind, effect,
						// motion, drop-set id.
						Type = (EEnemySkillType)dataReader.GetInt32(idx++);
						// A null skill_effect becomes 0; the idx++ after the semicolon runs in
						// either branch.
						EffectID = dataReader.IsDBNull(idx) ? 0 : dataReader.GetInt32(idx); idx++;
						Motion = (ESkillMotion)dataReader.GetInt32(idx++);

						// A null enemy_drop_items_sets_id stays null, which LinkDataReferences
						// reads as having no drop set.
						_dropSetID = dataReader.IsDBNull(idx) ? (Int64?)null : dataReader.GetInt64(idx); idx++;
					}
				}
			} catch (Exception) {
			}
		}

		public override void LinkDataReferences ()
		{
			base.LinkDataReferences();

			DRDataManager dataManager = DRDataManager.Instance;
            
            // Needs InitializeFromDB to have run first. A null id gives a null DropSet; otherwise
            // the unit manager's drop set for that id is used.
            DropSet = _dropSetID == null ? null : dataManager.UnitManager.GetDropSet( _dropSetID.Value );
		}
	} // public abstract class DRDataActiveSkillActionEnemy : DRDataActiveSkillAction
} // namespace DRData
