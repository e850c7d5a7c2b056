/*
 * Holds a player active skill row and works out which player skill actions it uses. LoadFromDB
 * reads every unit_skills row into a dictionary and keeps the raw action IDs, combo thresholds and
 * combo action IDs in private fields. The Action and SuperAction getters later turn those IDs into
 * action objects through DRDataManager.Instance.SkillManager, the first time they are read. How
 * they link depends on Type: a combo skill picks its action from the current hit combo count, a
 * random skill goes through a DRDataActiveSkillActionPlayerRandom, and any other skill looks up
 * its normal and super action IDs directly. The leader/helper setters overwrite both cached
 * actions with those of another skill.
 */
#region USING
using System;
using System.Text;
using UnityEngine;
using Mono.Data.Sqlite;
#endregion USING

namespace DRData
{
	/// <summary>
	/// プレイヤー用アクティブスキル
	/// </summary>
	public class DRDataActiveSkillPlayer : DRDataActiveSkill {
#region PROPERTY
		/// <summary>
		/// スキルの種類
		/// </summary>
		public EPlayerSkillType Type {
			get;
			private set;
		}

		/// <summary>
		/// 発動に求められるゲージ量
		/// </summary>
		public int? GaugeRequired {
			get;
			private set;
		}

		/// <summary>
		/// 最大スキル発動レベル
		/// </summary>
		public int? MaxSkillLevel {
			get;
			private set;
		}

		/// <summary>
		/// スキルアクション
		/// </summary>
		public DRDataActiveSkillActionPlayer Action {
			// Links on first access. For a combo skill, an action that is already linked is picked
			// again on every read, so the result follows DRHitComboUtility.HitComboCount at the
			// moment of the call.
			get {
				if (this._action == null) {
					this.LinkSkillAcition();
				} else if (this.IsComboSkill()) {
					this.LinkComboSkillAction();
				}
				return this._action;
			}
		}

		/// <summary>
		/// スーパースキルアクション
		/// </summary>
		public DRDataActiveSkillActionPlayer SuperAction {
			// Links the same way as Action, but checks the super action field. If linking leaves
			// the super action null, as it does for a row with no super_unit_skill_id, the link
			// step runs again on every read.
			get { 
				if (this._superAction == null) {
					this.LinkSkillAcition();
				} else if (this.IsComboSkill()) {
					this.LinkComboSkillAction();
				}
				return this._superAction;
			}
		}
		
		/// <summary>
		/// スーパースキル説明文 ゲーム中使用
		/// </summary>
		public string SuperActionDescription {
			// Reading SuperAction here can run the linking step as a side effect.
			get { return (this.SuperAction == null) ? null : this.SuperAction.Description; }
		}

		public long? UnitSkillGroupID {
			get;
			private set;
		}

	    /// <summary>ニンジャバトルで選んだキャラクターになっていたらTrue </summary>
	    public bool MeetsConditions { get; set; }
#endregion PROPERTY

#region PRIVATE
#endregion PRIVATE

		/// <summary>
		/// InitializeFromDB is overridden with an empty body, so the constructor only stores the ID
		/// and LoadFromDB fills in everything else.
		/// </summary>
		public DRDataActiveSkillPlayer(long id) : base(id) {
			this.InitializeFromDB();
		}
#region IDRDatabaseInitialized implementation
		/// <summary>
		/// The column order here is the read order in LoadFromDB, so adding or moving a column
		/// means changing both.
		/// </summary>
		private static string SELECT_ALL = "SELECT id, name, description , kind , gauge_require , max_skill_level , normal_unit_skill_id , super_unit_skill_id , unit_skill_group_id"
									+ ", combo_counts, combo_unit_skill_ids"
									+ " FROM unit_skills ";

		/// <summary>
		/// DBから初期化します。
		/// </summary>
		public override void InitializeFromDB() {
		}
#endregion IDRDatabaseInitialized implementation

        /// <summary>
        /// Reads every unit_skills row into activeSkillDict without linking any actions. Any
        /// exception is swallowed, so a failure partway through leaves the dictionary holding only
        /// the rows added before it.
        /// </summary>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataActiveSkillPlayer> activeSkillDict) {
	        var manager = DRDatabaseManager.Instance;

	        try {
	            using (SqliteDataReader dataReader = manager.ExecuteQuery(SELECT_ALL)) {
	                if (dataReader.HasRows) {
	                    while (dataReader.Read()) {
	                        // readerIndex walks the SELECT_ALL columns in order, starting with id
	                        // at 0 and going up by one per column.
	                        int readerIndex = 0;

	                        var activeSkill = new DRDataActiveSkillPlayer(dataReader.GetInt64(readerIndex++));

	                        activeSkill.Name = dataReader.IsDBNull(readerIndex) ? null : dataReader.GetString(readerIndex);
	                        readerIndex++;

	                        activeSkill.Description = dataReader.IsDBNull(readerIndex)
	                            ? null
	                            : dataReader.GetString(readerIndex);
	                        readerIndex++;

	                        // kind has no null check: a null kind throws, and the catch below ends
	                        // the whole load. The integer is cast straight onto EPlayerSkillType.
	                        activeSkill.Type = (EPlayerSkillType)dataReader.GetInt32(readerIndex);
	                        readerIndex++;

	                        activeSkill.GaugeRequired = dataReader.IsDBNull(readerIndex)
	                            ? (int?)null
	                            : dataReader.GetInt32(readerIndex);
	                        readerIndex++;

	                        activeSkill.MaxSkillLevel = dataReader.IsDBNull(readerIndex)
	                            ? (int?)null
	                            : dataReader.GetInt32(readerIndex);
	                        readerIndex++;

	                        // A null action ID makes LinkSkillAcition fall back to the skill's own
	                        // ID for the normal action. A null super action ID leaves the super
	                        // action null.
	                        activeSkill._actionID = dataReader.IsDBNull(readerIndex)
	                            ? (long?)null
	                            : dataReader.GetInt64(readerIndex);
	                        readerIndex++;

	                        activeSkill._superActionID = dataReader.IsDBNull(readerIndex)
	                            ? (long?)null
	                            : dataReader.GetInt64(readerIndex);
	                        readerIndex++;

	                        activeSkill.UnitSkillGroupID = dataReader.IsDBNull(readerIndex)
	                            ? (long?)null
	                            : dataReader.GetInt64(readerIndex);
	                        readerIndex++;

	                        // The combo thresholds and the combo action IDs are parallel arrays,
	                        // both converted by DRUtility.Data.StringCSVToLongArray.
	                        // LinkComboSkillAction reads index i of both together.
	                        activeSkill._comboCounts = dataReader.IsDBNull(readerIndex)
	                            ? null
	                            : DRUtility.Data.StringCSVToLongArray(dataReader.GetString(readerIndex));
	                        readerIndex++;

	                        activeSkill._actionIDS = dataReader.IsDBNull(readerIndex)
	                            ? null
	                            : DRUtility.Data.StringCSVToLongArray(dataReader.GetString(readerIndex));
	                        readerIndex++;

	                        // The key is the row id, the same value that was passed to the
	                        // constructor.
	                        activeSkillDict.Add(activeSkill.ID, activeSkill);
	                    }
	                }
	                else {
	                }
	            }
	        }
	        catch (Exception) {
	        }
	    }

		/// <summary>
		/// 参照しているデータと リンクを作ります。
		/// </summary>
		public override void LinkDataReferences() {
			base.LinkDataReferences();
		}

		/// <summary>
		/// The initializers give 0, but LoadFromDB overwrites both fields with the column value or
		/// null.
		/// </summary>
		private long? _actionID = 0;
		private long? _superActionID = 0;
		/// <summary>
		/// These stay null unless combo_counts and combo_unit_skill_ids are set, and combo linking
		/// indexes into them.
		/// </summary>
		private long[] _comboCounts = null;
		private long[] _actionIDS = null;
		/// <summary>
		/// These cache the linking results. SetSelectedSkill and SetLeaderHelperExtraActionSkill
		/// also overwrite them directly.
		/// </summary>
		private DRDataActiveSkillActionPlayer _action = null;
		private DRDataActiveSkillActionPlayer _superAction = null;

		/// <summary>
		/// スキルアクションとのリンクを作る
		/// </summary>
		public override void LinkSkillAcition () {
			base.LinkSkillAcition ();
			var manager = DRDataManager.Instance;
			// Only three branches exist. A leader/helper skill takes the last branch when its
			// actions are linked through this method.
			if (this.IsComboSkill()) {
				this.LinkComboSkillAction();
			} else if (this.IsRandomSkill()) {
				this.LinkRandomSkillAction();
			} else {
				// Without an explicit action ID, the action uses the skill's own ID.
				if (this._actionID != null) {
					this._action = manager.SkillManager.GetPlayerActiveSkillAction((long)this._actionID);
				} else {
					this._action = manager.SkillManager.GetPlayerActiveSkillAction(this.ID);
				}
				
				this._superAction = (this._superActionID != null)
					? manager.SkillManager.GetPlayerActiveSkillAction((long)this._superActionID)
						: null;
			}
		}

		/// <summary>
		/// コンボスキルのActionとのリンクを作る
		/// </summary>
		public void LinkComboSkillAction() {
			// HitComboCount is read once, so a single call uses one count for the whole scan.
			var combocount = DRHitComboUtility.HitComboCount;
			var manager = DRDataManager.Instance;
			for (var i = 0; i < this._comboCounts.Length; i++) {
				// The first threshold that the count is still below wins. Example: with thresholds
				// {10, 30} and IDs {A, B, C}, a count of 5 picks A, and a count of 10 or 15 picks
				// B.
				if (combocount < this._comboCounts[i]) {
					this._action = manager.SkillManager.GetPlayerActiveSkillAction (this._actionIDS[i]);
					// The same ID is also looked up as a player active skill, and that skill's own
					// SuperAction getter supplies the super action.
					var skill = manager.SkillManager.GetPlayerActiveSkill(this._actionIDS[i]);
					this._superAction = skill.SuperAction;
					return;
				}
			}

			// Reached when no threshold is above the count, such as a count of 40 in the example
			// above. The last ID is then used, which is C when there is one more ID than there are
			// thresholds.
			this._action = manager.SkillManager.GetPlayerActiveSkillAction (this._actionIDS[this._actionIDS.Length - 1]);
			var lastSkill = manager.SkillManager.GetPlayerActiveSkill(this._actionIDS[this._actionIDS.Length - 1]);
			this._superAction = lastSkill.SuperAction;
		}

		/// <summary>
		/// ランダムスキルのActionとのリンクを作る
		/// </summary>
		public void LinkRandomSkillAction() {
			// Once both actions are cached, an earlier selection made by SetSelectedSkill is kept.
			if (this._action != null && this._superAction != null) {
				return;
			}

			var manager = DRDataManager.Instance;
			// A random skill's action has the same ID as the skill. If the action is not a
			// DRDataActiveSkillActionPlayerRandom, the cast gives null and nothing is linked.
			var skill = manager.SkillManager.GetPlayerActiveSkillAction(this.ID) as DRDataActiveSkillActionPlayerRandom;
			if (skill != null) {
				// Starts with the first element, so its normalUnitSkillId decides the initial
				// actions.
				this.SetSelectedSkill(skill.SkillElements[0].normalUnitSkillId);
			}
		}

		/// <summary>
		/// シャットチェンジの種類のスキルかどうか
		/// </summary>
		public bool IsShotChangeCategory() {
			return this.Type == EPlayerSkillType.ShotChange || this.Type == EPlayerSkillType.FlyingAttack
				|| this.Type == EPlayerSkillType.Unison;
		}

		/// <summary>
		/// コンボスキルかどうか
		/// </summary>
		public bool IsComboSkill() {
			return this.Type == EPlayerSkillType.Combo;
		}

		/// <summary>
		/// ランダムスキルかどうか
		/// </summary>
		public bool IsRandomSkill() {
			return this.Type == EPlayerSkillType.Random;
		}

		/// <summary>
		/// 選択可能スキルかどうか
		/// </summary>
		public bool IsSelectableSkill() {
			// The && short-circuits, so the random action lookup and cast only run for random
			// skills.
			return this.IsRandomSkill() && (DRDataManager.Instance.SkillManager.GetPlayerActiveSkillAction(this.ID) as DRDataActiveSkillActionPlayerRandom).IsSelectable;
		}
		
		/// <summary>
		/// 動的スキルかどうか
		/// </summary>
		public bool IsDynamicSkill() {
			// These are the types whose cached actions can change after loading: combo through the
			// hit count, random through SetSelectedSkill, and leader/helper through its setters.
			return this.IsComboSkill() || this.IsRandomSkill() || this.IsLeaderHelperExtraActionSkill();
		}

		/// <summary>
		/// ランダムスキルをセット
		/// </summary>
		public void SetSelectedSkill(long skillID) {
			// SelectSkill fills both cache fields through out parameters and replaces any earlier
			// selection.
			var activeSkill = DRDataManager.Instance.SkillManager.GetPlayerActiveSkillAction(this.ID) as DRDataActiveSkillActionPlayerRandom;
			activeSkill.SelectSkill(skillID, out this._action, out this._superAction);
		}

		/// <summary>
		/// チャージスキルを含むかどうか 手動発動は除外 リーダースキル用
		/// </summary>
		public bool ContainsChargeSkill() {
			// A ChargeSkill type answers true at once. A random skill asks its random action, and
			// any other type asks its Action, which may run linking first.
			if (this.Type == EPlayerSkillType.ChargeSkill) {
				return true;
			} else if (this.IsRandomSkill()) {
				var manager = DRDataManager.Instance;
				var randomSkillAction = manager.SkillManager.GetPlayerActiveSkillAction(this.ID) as DRDataActiveSkillActionPlayerRandom;
				return randomSkillAction.ContainsChargeSkill();
			} else {
				return this.Action.ContainsChargeSkill ();
			}
		}

		/// <summary>
		/// リーダー助っ人共通スキルかどうか
		/// </summary>
		public bool IsLeaderHelperExtraActionSkill() {
			return this.Type == EPlayerSkillType.LeaderHelperExtraAction;
		}

		/// <summary>
		/// リーダー助っ人共通スキルのアクションをセット
		/// </summary>
		public void SetLeaderHelperExtraActionSkill(bool isLeader) {
			// Uses this skill's own stored action and super action IDs.
			this.SetLeaderHelperExtraActionSkill(this, isLeader);
		}

		/// <summary>
		/// リーダー助っ人共通スキルのアクションをセット
		/// </summary>
		public void SetLeaderHelperExtraActionSkill(long ID, bool isLeader) {
			// Uses the IDs stored on another skill that has already been loaded, but writes the
			// result into this one.
			var baseSkill = DRDataManager.Instance.SkillManager.GetPlayerActiveSkill(ID);
			this.SetLeaderHelperExtraActionSkill(baseSkill, isLeader);
		}

		private void SetLeaderHelperExtraActionSkill(DRDataActiveSkillPlayer baseSkill, bool isLeader) {
			DRDataActiveSkillPlayer customSkill;
			
			// The leader uses the base skill's super action ID and the helper uses its normal
			// action ID. Each ID is looked up as a player active skill, not as an action, and
			// .Value throws InvalidOperationException when that ID is null.
			if (isLeader) {
				customSkill = DRDataManager.Instance.SkillManager.GetPlayerActiveSkill(baseSkill._superActionID.Value);
			} else {
				customSkill = DRDataManager.Instance.SkillManager.GetPlayerActiveSkill(baseSkill._actionID.Value);
			}
			// Both values come from the looked-up skill's getters, which may link that skill
			// first.
			this._action =  customSkill.Action;
			this._superAction = customSkill.SuperAction;
		}
	}
}
