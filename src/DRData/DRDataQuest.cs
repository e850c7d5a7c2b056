/*
 * Holds one quest's master data from the quests table and derives its display and progress state
 * from linked records. Loading runs in three phases. LoadFromDB groups treasure, name-change and
 * open-condition IDs by their parent key, then builds one DRDataQuest per quests row, and each
 * constructor calls InitializeFromDB to find the quest's user_quests row. LinkDataReferences later
 * turns the stored IDs into objects through the quest, economy and misc managers. Most getters
 * compute their answer on each read from the linked DRDataQuestStatus and lists, so they reflect
 * user progress only after linking. Query exceptions are logged and not rethrown.
 */
using System;
using System.Text;
using System.Collections.Generic;

using UnityEngine;

using Mono.Data.Sqlite;

namespace DRData {

	public class DRDataQuest : ADRDatabaseInitializedData
	{
		private bool _isFirstQuest = false;  // チュートリアル中に選択されたクエストかどうか
		/// <summary>
		/// Reads -1 until something assigns it through StaminaUsedInBattle.
		/// </summary>
		private int _staminaUsedInBattle = -1;  // バトル中に消費したスタミナ

		private string _name;
		/// <summary>
		/// Uses the linked clear count, so the shown name reflects progress only once
		/// LinkDataReferences has attached the status and the transformation list.
		/// </summary>
		public string Name {  // UI表示：クエストクリア回数による名前の変更に対応
			get {
				return GetName(ClearCount);
			}
		}
		/// <summary>
		/// Walks QuestTransformationList in list order and takes the first entry whose
		/// ClearCountFrom is at or below the count and whose ClearCountTo is at or above it, or
		/// which is endless. That entry's Name is used as a format string with the count plus one:
		/// an entry 3..5 named "Round {0}" with count 4 gives "Round 5". Overlapping ranges resolve
		/// to the earlier entry. With no entries, or no match, the plain _name is returned.
		/// </summary>
		public string GetName(int questClearCount) {  // 指定された数値における_nameを変更して返す
			string name = null;
			if (QuestTransformationList.Count == 0) {  // 名前を変更する設定がされていない場合
				name = _name;
			}
			else {  // それ以外
				string tmpName = null;
				foreach(DRDataQuestTransformation questTransformation in QuestTransformationList) {
					if (questTransformation.ClearCountFrom <= questClearCount) {
						if(questTransformation.IsEndless || questTransformation.ClearCountTo >= questClearCount) {  // 設定している変更先の範囲内 or エンドレス変更の場合
							tmpName = questTransformation.Name;
							break;
						}
					}
				}
				if (tmpName == null) {  // 変更先が見つからなかった場合
					name = _name;
				} else {
					name = string.Format(tmpName, questClearCount + 1);
				}
			}
			return name;
		}

		/// <summary>
		/// Always the raw name from the quests row, ignoring any transformation.
		/// </summary>
		public string OriginalName  // 変更前の名前
		{
			get { return _name; }
			private set { }
		}
		public int StaminaRequired { get; private set; }  // スタミナ消費数

		private int _difficulty;

		/// <summary>
		/// Applies the quest group's event that is active at server time. The Stamina effect is the
		/// fraction taken off the base cost, and the result is floored: base 10 with effect 0.25
		/// gives 10 * 0.75 = 7.5, floored to 7. Without an active event or a Stamina effect, the
		/// base cost is returned. Needs QuestGroup, which only LinkDataReferences sets.
		/// </summary>
		public int StaminaRequiredWithEvent {  // イベント込みのスタミナ消費数
			get {
				int staminaRequired = StaminaRequired;
				DRDataQuestEvent questEvent = QuestGroup.GetActiveEvent(DRServerTime.Time);
				if(questEvent != null) {
					if(questEvent.Effects.ContainsKey(EQuestEventType.Stamina)) {
						float multiplier = StaminaRequired * (1f - (float)questEvent.Effects[EQuestEventType.Stamina]);
						staminaRequired = Mathf.FloorToInt(multiplier);
					}
				}
				return staminaRequired;
			}
		}
		
		/// <summary>
		/// The row's base difficulty, plus AddLevel only when IsEnemyLevelUp is set, so repeated
		/// clears raise it. Example: base 40 with AddLevel 8 gives 48.
		/// </summary>
		public int Difficulty
		{
			get
			{
				int difficulty = _difficulty;

				if (IsEnemyLevelUp)
				{
					difficulty += AddLevel;
				}

				return difficulty;
			}
		}  // 難易度(値はEnemyのLevelとほぼ同じ)
		/// <summary>
		/// Scans the inclusive ranges in order and returns the matching row index plus one.
		/// Example: difficulty 120 falls in 106..180, which is row 2, so 3 stars. A difficulty
		/// above 9999 matches no row and takes the final return, giving 7.
		/// </summary>
		public int DifficultyStar
		{
			get
			{
				int difficulty = Difficulty;

				// ★ 0~30
				// ★★ 31~105
				// ★★★ 106~180
				// ★★★★ 181~255
				// ★★★★★ 256~330
				// ★★★★★★ 331~450
				// ★★★★★★★ 451~
				int[,] BORDER_ARRAY = new int[7, 2]{
					{0, 30},
					{31, 105},
					{106, 180},
					{181, 255},
					{256, 330},
					{331, 450},
					{451, 9999},
				};

				for (int i = 0; i < BORDER_ARRAY.GetLength(0); i++)
				{
					if (BORDER_ARRAY[i, 0] <= difficulty && difficulty <= BORDER_ARRAY[i, 1])
					{
						return i + 1;
					}
				}

				return BORDER_ARRAY.GetLength(0);
			}
		}  // ★のデフォルト値（今は確定ではない） ★数： 0以下なら表示しない
		public EQuestRoutineType RoutineType { get; private set; }  // ルーチン
		public int WaveCount { get; private set; }  // ウェーブの数

		/// <summary>
		/// Starts from a default chosen by quest type, then lets the stored user status override it
		/// when access is allowed.
		/// </summary>
		public EQuestStatus Status
		{
			get
			{
				//取得するQuestから、ActiveかUnavailableを得る
				EQuestStatus status = default(EQuestStatus);
				bool accessCondition = true;
				// DRData内にuser_quests以下のテーブルが無い状態で、このGetterがコールされるので、あらかじめクエスト種別を確認して
				//以下は条件未達成状態のUnavailableを上書きする形にする。
				//Main、Subは常にUnavailable、Special、Challenge、Triathlonで、BeginnerQuestか、PreviousQuest持ちだったらUnavailable取得
				switch (QuestGroup.Type) {
				case EQuestType.Main:
				case EQuestType.Sub:
					status = EQuestStatus.Unavailable;
					break;
				case EQuestType.Special:
				case EQuestType.Gate:
				case EQuestType.Challenge:
				case EQuestType.Triathlon:
					if (IsBeginner || HasPreviousQuestsId)
					{
						status = EQuestStatus.Unavailable;
						if(PreviousQuestsCleared == false)
                        {
							accessCondition = false;
                        }
					}
					else
						status = EQuestStatus.New;
					break;
				default:
					break;
				}
				// A finished daily quest is Unavailable whatever its type or stored status,
				// because accessCondition is cleared as well.
				if (DailyStatus == EQuestDailyStatus.Finished)
				{
					status = EQuestStatus.Unavailable;
					accessCondition = false;
				}
				// Only here does the stored status win; with no linked status, the type-based
				// value from above is returned.
				if (accessCondition && _questStatus != null) {
					status = _questStatus.Status;
					//戦前クイズの場合は後からUnavailableに。（再チャレンジ時にもUnavailableを返す為。）
					if(ReviewType == EReviewType.BeforeBattle) {
						if(status == EQuestStatus.Cleared || status == EQuestStatus.SpecialCleared)
							status = EQuestStatus.Unavailable;
					}
					
				}
				return status;
			}
		}  // ステータス

		/// <summary>
		/// Each of four reward categories counts only when its list is non-empty. The quest is all
		/// cleared only when at least one category exists and every existing one is complete, so a
		/// quest with no reward lists at all returns false.
		/// </summary>
		public bool IsAllCleared { get {
				bool? allClearedClearTimeReward = null;
				// Complete when the number of received best-record reward IDs equals the number of
				// time rewards; the two are compared by count, not by matching IDs.
				if(QuestClearTimeRewardList != null && QuestClearTimeRewardList.Count > 0)
					allClearedClearTimeReward = (QuestClearTimeRewardList.Count == ReceivedBestRecordRewardIds.Count);

				bool? allClearedClearCountReward = null;
				// Uses the last list entry's ClearCount as the final threshold, so the order of
				// the list returned by the manager matters. Example: thresholds 1, 5 and 10 with
				// 10 clears gives true.
				if (QuestClearCountRewardList != null && QuestClearCountRewardList.Count > 0)
					allClearedClearCountReward = (ClearCount >= QuestClearCountRewardList[QuestClearCountRewardList.Count - 1].ClearCount);

				bool? allClearedTreasure = null;
				if (TreasureList != null && TreasureList.Count > 0)
					allClearedTreasure = TreasureList.TrueForAll(delegate (DRDataTreasure x) {   // 全ての項目が条件を満たしているかどうか
						return x.Collected == true;
					});

				bool? allClearedSpecialReward = null;
				if (SpecialClearConditionRewardList != null && SpecialClearConditionRewardList.Count > 0)
					allClearedSpecialReward = SpecialClearConditionRewardList.TrueForAll(delegate (DRDataQuestClearConditionReward x) {   // 全ての項目が条件を満たしているかどうか
						return x.Status == ESpecialClearConditionStatus.Cleared;
					});


				List<bool> clearList = new List<bool>();
				if (allClearedClearTimeReward != null)
					clearList.Add((bool)allClearedClearTimeReward);
				if (allClearedClearCountReward != null)
					clearList.Add((bool)allClearedClearCountReward);
				if (allClearedTreasure != null)
					clearList.Add((bool)allClearedTreasure);
				if (allClearedSpecialReward != null)
					clearList.Add((bool)allClearedSpecialReward);

				return clearList.Count > 0 && clearList.TrueForAll(delegate (bool x) {   // 全ての項目が条件を満たしているかどうか
					return x == true;
				});
			}
		}

		public int ClearCount
		{
			get
			{
				// 0 until a user_quests status is linked, so GetName, AddLevel and the reward
				// checks treat the quest as never cleared.
				return (_questStatus == null) ? 0 : _questStatus.ClearCount;
			}
		}  // クエストクリア回数
		/// <summary>
		/// Set by InitializeFromDB when a user_quests row exists; LinkDataReferences uses it to
		/// resolve _questStatus.
		/// </summary>
		private long? _questStatusID = null;
		private long _questGroupID;
		public List<long> ReceivedBestRecordRewardIds
		{
			get
			{
				// Returns a new empty list on each call when no status is linked, so anything
				// added to that list is not kept.
				return (_questStatus == null) ? new List<long>() : _questStatus.ReceivedBestRecordRewardIds;
			}
		}  // 受け取ったベストレコード報酬報酬のQuestBestRecordRewardテーブルのID郡

		/// <summary>
		/// Read from quest_reward_condition_open_clear_count, defaulting to 1 when the column is
		/// null.
		/// </summary>
		public int SpecialClearConditionOpenClearCount { get; private set; }  // 特殊条件クリア開放のための必要クリア回数

		/// <summary>
		/// Values start at 1. Unavailable is also the result when the quest has no
		/// special-condition rewards.
		/// </summary>
		public enum ESpecialClearConditionStatus
		{
			Unavailable = 1,
			Active,
			Cleared
		}
		public List<DRDataQuestClearConditionReward> SpecialClearConditionRewardList { get; private set; }  // 特殊条件クリア報酬リスト
		/// <summary>
		/// Checks in this order: no special rewards, then a stored SpecialCleared status, then
		/// whether ClearCount has reached SpecialClearConditionOpenClearCount. Example: open count
		/// 3 with 3 clears and no SpecialCleared gives Active, while 2 clears gives Unavailable.
		/// </summary>
		public ESpecialClearConditionStatus SpecialClearConditionStatus  // 特殊条件クリアクエストの現在of状態（非profileのデータ参照のため取得順注意）
		{
			get
			{
				ESpecialClearConditionStatus status = ESpecialClearConditionStatus.Unavailable;

				if (SpecialClearConditionRewardList == null || SpecialClearConditionRewardList.Count == 0)
				{
					//特殊条件クリアクエスト無し
					status = ESpecialClearConditionStatus.Unavailable;
				}
				else if (_questStatus != null && _questStatus.Status == EQuestStatus.SpecialCleared)
				{
					//達成済み
					status = ESpecialClearConditionStatus.Cleared;
				}
				else if (ClearCount >= SpecialClearConditionOpenClearCount)
				{
					//未達成で、解放条件達成済み（報酬受け取りも達成もしていない）
					status = ESpecialClearConditionStatus.Active;
				}
				else
				{
					//未達成で、解放条件未達成
					status = ESpecialClearConditionStatus.Unavailable;
				}

				return status;
			}
		}
		/// <summary>
		/// Raw child IDs passed to the constructor; LinkDataReferences resolves them into the
		/// public lists below.
		/// </summary>
		private List<long> _treasureIDs = new List<long>();
		private List<long> _transformationIDs = new List<long>();
		private List<long> _openConditionIds = new List<long>();
		/// <summary>
		/// Null until LinkDataReferences fills it from the quest manager; readers such as
		/// IsAllCleared and LastClearCountReward null-check it.
		/// </summary>
		public List <DRDataQuestClearCountReward> QuestClearCountRewardList { get; private set; } // クリア回数報酬リストでセットした回数ごとに報酬が貰える
		public List <DRDataQuestBestRecordReward> QuestClearTimeRewardList { get; private set; } // ベストレコード報酬リスト 秒数ごとに報酬が貰える
		public List<DRDataTreasure> TreasureList { get; private set; }
		public List<DRDataQuestTransformation> QuestTransformationList { get; private set; }  // クエストの名前が変化する予定の値
		/// <summary>
		/// Filled only by LinkDataReferences, so before linking HasPreviousQuestsId depends on
		/// _previousQuestId alone.
		/// </summary>
		private List<DRDataQuestOpenCondition> _openConditions = new List<DRDataQuestOpenCondition>();
		public DRDataRewardSet RewardSet { get; private set; }

		public int OrderNumber { get { return _orderNumber; } }  // 順番
		private int _orderNumber;
		private long? _rewardSetID;
		public Vector2 MapPosition { get; private set; }  // マップのアイコン表示位置
		public int BGID { get; private set; }  // 使用背景

		public ESubQuestType SubQuestType { get; private set; }  // サブクエスト表示種別
		public DRDataQuestGroup QuestGroup { get; private set; }

		public bool IsEnemyLevelUp { get; private set; }  // 敵のレベルが上がるかどうか

		public bool IsRouteTransformation { get; private set; }  // ルート変化の有無

		/// <summary>
		/// ClearCount times the coefficient, truncated toward zero by the int cast, then capped at
		/// LevelUpLimit when one is set. Example: 7 clears with coefficient 1.5 gives 10 (10.5
		/// truncated), and a limit of 8 lowers it to 8. A null coefficient logs a message and
		/// yields 0.
		/// </summary>
		public int AddLevel
		{
			get
			{
				int addLevel = 0;

				if (!_difficultyCoefficient.HasValue)
				{
					Debug.Log("_difficultyCoefficient is null in DRDataQuest.");
				}
				else
				{
					addLevel = (int)(ClearCount * _difficultyCoefficient.Value);
				}

				if (LevelUpLimit.HasValue)
				{
					if (LevelUpLimit.HasValue && addLevel > LevelUpLimit)
					{
						addLevel = LevelUpLimit.Value;
					}
				}

				return addLevel;
			}
		}  // 加算される値
		/// <summary>
		/// Read from difficulty_coefficient through DBIntegerToFloat; null when the column is null.
		/// </summary>
		private float? _difficultyCoefficient;

		private long? _previousQuestId;
		private long? _openConditionSetId;
		/// <summary>
		/// True only when there are no prerequisites; beginner quests also need a user_quests row
		/// found by InitializeFromDB. Non-beginner quests without prerequisites always pass.
		/// </summary>
		public bool CanDefaultAccess
		{
			get
			{
				return !HasPreviousQuestsId && (!IsBeginner || _questStatusID != null);
			}
		}  // 進入可能状態か
		public bool HasPreviousQuestsId { get { return _previousQuestId != null || _openConditions.Count > 0; } }  // 前提条件クエストの値を保持しているかどうか
		/// <summary>
		/// Both checks must pass: the single previous quest, when linked, needs at least one clear,
		/// and every open condition must report IsCleared. If _previousQuestId is set but
		/// PreviousQuest was not resolved, the first check is skipped.
		/// </summary>
		public bool PreviousQuestsCleared
		{
			get
			{
				if (!HasPreviousQuestsId)
					return true;

				//クエストクリア回数が1未満
				if (PreviousQuest != null && PreviousQuest.ClearCount <= 0)
					return false;

				//複合条件のクエストが未クリア
				for (int i = 0; i < _openConditions.Count; i++)
				{
					DRDataQuestOpenCondition condition = _openConditions[i];
					if (condition.IsCleared == false)
						return false;
				}

				
				return true;
			}
		}  // 前提条件クエストをクリアしているか
		/// <summary>
		/// Null when there are no prerequisites. A linked single previous quest takes precedence
		/// and yields its current, possibly transformed, name. Otherwise only the names of
		/// uncleared open conditions are returned, which may be an empty array.
		/// </summary>
		public string[] PreviousQuestNames
		{
			get
			{
				if (!HasPreviousQuestsId)
					return null;

				if (PreviousQuest != null)
					return new string[] { PreviousQuest.Name };

				List<string> names = new List<string>();
				for (int i = 0; i < _openConditions.Count; i++)
				{
					if(!_openConditions[i].IsCleared)
						names.Add(_openConditions[i].QuestName);
				}
				return names.ToArray();
			}
		}  // 前提条件クエストの名前
		/// <summary>
		/// Unlike PreviousQuestNames, falls back to the last open condition whether or not it is
		/// cleared.
		/// </summary>
		public string PreviousQuestNamesLast
		{
			get
			{
				if (!HasPreviousQuestsId)
					return null;

				if (PreviousQuest != null)
					return PreviousQuest.Name;

				return _openConditions[OpenConditions.Count - 1].QuestName;
			}
		}
		public DRDataQuest PreviousQuest { get; private set; }  // 前提条件クエスト

		private long? _timeConditionSetID;
		public DRDataTimeConditionGroupSet TimeConditionGroupSet { get; private set; }

		public bool IsContinueImpossible { get; private set; }  // 開始時の自周目・図鑑引き継ぎ禁止かどうか
		public bool IsSpecialContinueImpossible { get; private set; }  // 開始時の特殊継続禁止かどうか

		/// <summary>
		/// With no time condition set the quest is always available; otherwise the set decides for
		/// the given time.
		/// </summary>
		public bool IsAvailable(DateTime checkTime)
		{
			bool target = true;
			return TimeConditionGroupSet == null || TimeConditionGroupSet.IsConditionMet(checkTime) == target;
		}

		public bool IsBeginner { get; private set; }

		public int DailyClearLimit { get; private set; }
		public bool IsDaily { get { return DailyClearLimit > 0; } }  // デイリークエストかどうか
		public EQuestDailyStatus DailyStatus  // デイリークエストの状態を取得
		{
			get
			{
				// NotCleared when no status is linked.
				return _questStatus != null ? _questStatus.DailyStatus : EQuestDailyStatus.NotCleared;
			}
		}

		public TimeSpan? BestRecord  // 1クエスト始めた時からの最速経過ミリ時間（秒での計算をして、最後にmsに変換）
		{
			get
			{
				// Null when no status is linked or the status holds no best record.
				return (_questStatus == null || !_questStatus.BestRecord.HasValue) ? null : (TimeSpan?)(_questStatus.BestRecord.Value);
			}
		}

		public EReviewType ReviewType { get; private set; }  // クイズ演出のタイプ(1次ミッション用)
		public string ReviewTitle { get; private set; }  // クイズタイトル
		public string ReviewDescription { get; private set; }  // クイズ説明文

		public bool TimeAttack { get; private set; }  // タイムアタック制限する場合がtrue
		public int? TimeLimit { get; private set; }  // 制限時間(秒)
		public ETimeLimitType? TimeLimitType { get; private set; }  // 制限時間の種別

		public bool IsEntriedRanking  // ランカークエストに設定されてるかどうか
		{
			get
			{
				// True only when the group names this quest's ID as its ranking quest; a null
				// group ID never matches.
				long? entriedRankingQuestID = QuestGroup.EntriedRankingQuestID;
				return entriedRankingQuestID != null && entriedRankingQuestID == ID;
			}
		}

		/// <summary>
		/// The last entry of the clear-count reward list, or null when the list is missing or
		/// empty.
		/// </summary>
		public DRDataQuestClearCountReward LastClearCountReward  // 最終のクリア回数報酬
		{
			get
			{
				if (QuestClearCountRewardList == null || QuestClearCountRewardList.Count == 0)
					return null;

				return QuestClearCountRewardList[QuestClearCountRewardList.Count - 1];
			}
		}

		/// <summary>
		/// True for clears past the last reward's threshold that land on a loop step, and only for
		/// looping rewards; short-circuit evaluation checks IsLooping before the modulo runs.
		/// Example: threshold 10 with LoopPoints 5 gives true at 15 and 20, and false at 10 and 12.
		/// </summary>
		public bool IsAchievedInClearCountLoop
		{
			get
			{
				DRDataQuestClearCountReward lastClearCountReward = LastClearCountReward;
				if (lastClearCountReward == null)
					return false;

				return ClearCount > lastClearCountReward.ClearCount && lastClearCountReward.IsLooping && (ClearCount - lastClearCountReward.ClearCount) % lastClearCountReward.LoopPoints == 0;
			}
		}

		public bool IsPlayerSkillNotCritical { get; private set; }  // プレイヤースキルの必殺技表示禁止/　

		public int? LevelUpLimit { get; private set; }  // レベルの上限

		public int Trusty { get; private set; }  // 俺の信用度UP値

		/// <summary>
		/// Starts false; within this class only this setter changes it.
		/// </summary>
		public bool IsFirstQuest
		{
			get { return _isFirstQuest; }
			set { _isFirstQuest = value; }
		}

		public int StaminaUsedInBattle
		{
			get { return _staminaUsedInBattle; }
			set { _staminaUsedInBattle = value; }
		}
		public int? WinBgmId { get; private set; }  // 勝利BGM

		/// <summary>
		/// Returns the internal list itself, so callers see the entries LinkDataReferences adds.
		/// </summary>
		public List<DRDataQuestOpenCondition> OpenConditions
		{
			get { return _openConditions; }
		}

		/// <summary>
		/// Copies the row values and creates empty treasure and transformation lists so that
		/// GetName and IsAllCleared work before linking. It then queries user_quests straight away.
		/// Object links such as QuestGroup, RewardSet and PreviousQuest stay null until
		/// LinkDataReferences runs.
		/// </summary>
		public DRDataQuest(long id, string name, int difficulty, int staminaRequired, int waveCount, long? rewardSetID, int orderNumber, Vector2 mapPosition, int bgID, ESubQuestType subQuestType, long questGroupID, EQuestRoutineType routineType, bool isEnemyLevelUp, bool isRouteTransformation,
			float? difficultyCoefficient, long? previousQuestId, long? timeConditionSetID, bool isContinueImpossible, bool isSpecialContinueImpossible, int? levelUpLimit, bool isBeginner, int dailyClearLimit, int specialClearConditionOpenClearCount, EReviewType reviewType, string reviewTitle, string reviewDescription, int? timeLimit, bool timeAttack,　ETimeLimitType? timeLimitType, List<long> treasureIDs, List<long> transformIDs, List<long> openConditionIDs, bool isImpossibleSuperSkill, int trusty, int? win_bgm_id)
            : base(id)
        {
            _name = name;
            _difficulty = difficulty;
            StaminaRequired = staminaRequired;
            WaveCount = waveCount;
            _rewardSetID = rewardSetID;
            _orderNumber = orderNumber;
            MapPosition = mapPosition;
            BGID = bgID;
            SubQuestType = subQuestType;
            _questGroupID = questGroupID;
            RoutineType = routineType;
            IsEnemyLevelUp = isEnemyLevelUp;
            IsRouteTransformation = isRouteTransformation;
            _difficultyCoefficient = difficultyCoefficient;
            _previousQuestId = previousQuestId;
            _timeConditionSetID = timeConditionSetID;
            IsContinueImpossible = isContinueImpossible;
            IsSpecialContinueImpossible = isSpecialContinueImpossible;
            LevelUpLimit = levelUpLimit;
            IsBeginner = isBeginner;
            DailyClearLimit = dailyClearLimit;
            SpecialClearConditionOpenClearCount = specialClearConditionOpenClearCount;
            ReviewType = reviewType;
            ReviewTitle = reviewTitle;
            ReviewDescription = reviewDescription;
            TimeLimit = timeLimit;
			TimeAttack = timeAttack;		
			TimeLimitType = timeLimitType;
            IsPlayerSkillNotCritical = isImpossibleSuperSkill;
            _treasureIDs = treasureIDs;
            _transformationIDs = transformIDs;
            _openConditionIds = openConditionIDs;
            Trusty = trusty;
			WinBgmId = win_bgm_id;

			TreasureList = new List<DRDataTreasure>();
            QuestTransformationList = new List<DRDataQuestTransformation>();

            // Runs during construction, so loading all quests issues one user_quests query per
            // quest.
            InitializeFromDB();
        }  

		/// <summary>
		/// Looks up this quest's user_quests row and keeps only the first row's id. With no row, or
		/// when an exception is thrown and logged, _questStatusID stays null and the quest reads as
		/// having no user progress.
		/// </summary>
		public override void InitializeFromDB()
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

			try
			{
				// The builder is a shared static, so its length is reset to drop text left over
				// from a previous query.
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.AppendFormat("SELECT id FROM user_quests WHERE quest_id={0} ", ID);

				using (SqliteDataReader sqliteData = databaseManager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString()))
				{
					if (sqliteData.HasRows)
					{
						sqliteData.Read();
						_questStatusID = sqliteData.GetInt64(0);
					}
				}
			}
			catch (Exception e)
			{
				DebugUtility.DebugErrorLog(e.ToString());
			}
		}

		/// <summary>
		/// Must run after every quest is loaded, because PreviousQuest is fetched through GetQuest.
		/// It must also run after InitializeFromDB, which supplies the ID used for the status link.
		/// </summary>
		public override void LinkDataReferences()
		{
			DRDataQuestManager questManager = DRDataManager.Instance.QuestManager;
			DRDataEconomyManager economyManager = DRDataManager.Instance.EconomyManager;

			if(_rewardSetID != null)
				RewardSet = economyManager.GetRewardSet((long)_rewardSetID);		
			if (_questStatusID != null)
				_questStatus = questManager.GetQuestStatus((long)_questStatusID);		

			QuestGroup = questManager.GetQuestGroup(_questGroupID);			

			// Lists are cleared before refilling so that calling this again does not duplicate
			// entries.
			TreasureList.Clear();
			for (int i = 0; i < _treasureIDs.Count; i++)
			{
				 TreasureList.Add(economyManager.GetTreasure(_treasureIDs[i]));
			}
			// The reward lists and the sortie set are fetched by this quest's own ID rather than
			// by stored IDs, and each replaces the previous list outright.
			QuestClearCountRewardList = questManager.GetQuestClearCountRewardList(ID);
			QuestClearTimeRewardList = questManager.GetQuestClearTimeRewardList(ID);
			SpecialClearConditionRewardList = questManager.GetQuestSpecialClearRewardList(ID);
			SortieConditionSet = questManager.GetQuestSortieConditionSet(ID);

            QuestTransformationList.Clear();
			for (int i = 0; i < _transformationIDs.Count; i++)
			{
				QuestTransformationList.Add(questManager.GetQuestTransformation(_transformationIDs[i]));
			}

			if (_previousQuestId != null)
				PreviousQuest = questManager.GetQuest((long)_previousQuestId);
			
            _openConditions.Clear();
			for (int i = 0; i < _openConditionIds.Count; i++)
			{
				_openConditions.Add(questManager.GetQuestOpenCondition(_openConditionIds[i]));
			}

			TimeConditionGroupSet = (_timeConditionSetID == null) ? null : DRDataManager.Instance.MiscManager.GetTimeConditionGroupSet((long)_timeConditionSetID);

		}

		/// <summary>
		/// Resolved by LinkDataReferences from _questStatusID; null means no user progress, which
		/// the getters read as zero clears.
		/// </summary>
		private DRDataQuestStatus _questStatus;  // クエストステータスのリンク
		/// <summary>
		/// Builds the three ID groupings first so each quests row can be given its child ID lists,
		/// then reads the rows and adds each quest to questDict keyed by ID. An empty quests table
		/// only logs an error. An exception stops the loop and is logged, and the quests already
		/// added stay in the dictionary.
		/// </summary>
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataQuest> questDict)
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

			//QuestTreasureのデータから、Questごとに配列で保持している宝箱を紐付けるように初期化

			//<questId, List<TreasureId>>
			DRDataDictionary<long, List<long>> questTreasurePair = new DRDataDictionary<long, List<long>>();
			LoadQuestTreasureIDsFromDB(ref questTreasurePair);

			//Questのクエストの名前変化を紐付けるように初期化
			//<questId, List<TransformId>>
			DRDataDictionary<long, List<long>> questTransformPair = new DRDataDictionary<long, List<long>>();
			LoadQuestTransformIDsFromDB(ref questTransformPair);

			//Questのクエスト解放条件を紐付けするように初期化
			//<questId, List<OpenConditionId>>
			DRDataDictionary<long, List<long>> questOpenConditionPair = new DRDataDictionary<long, List<long>>();
			LoadQuestOpenConditionIDsFromDB(ref questOpenConditionPair);

			try
			{
				using (SqliteDataReader sqliteData = databaseManager.ExecuteQuery(SELECT_ALL))
				{
					if (sqliteData.HasRows)
					{
						while (sqliteData.Read())
						{
							// index follows the column order of SELECT_ALL, so adding or moving a
							// column there needs the same change in this read sequence.
							int index = 0;

							long id = sqliteData.GetInt64(index);
							++index;
							string name = sqliteData.GetString(index);
							++index;
							int difficulty = sqliteData.GetInt32(index);
							++index;
							int requiredStamina = sqliteData.GetInt32(index);
							++index;
							int waveCount = sqliteData.GetInt32(index);
							++index;
							long? rewardSetID = sqliteData.IsDBNull(index) ? null : (long?)sqliteData.GetInt64(index);
							++index;
							int orderNumber = sqliteData.GetInt32(index);
							++index;
							int x = sqliteData.GetInt32(index);
							++index;
							int y = sqliteData.GetInt32(index);
							++index;
							int bgID = sqliteData.GetInt32(index);
							++index;
							// secret_type supplies SubQuestType and technical supplies the routine
							// type; a null column becomes enum value 0.
							ESubQuestType subQuestType = (ESubQuestType)(sqliteData.IsDBNull(index) ? 0 : sqliteData.GetInt32(index));
							++index;
							long questGroupID = sqliteData.GetInt64(index);
							++index;
							EQuestRoutineType routineType = (EQuestRoutineType)(sqliteData.IsDBNull(index) ? 0 : sqliteData.GetInt32(index));
							++index;
							bool isEnemyLevelUp = sqliteData.IsDBNull(index) ? false : DRUtility.Data.DBIntegerToBool(sqliteData.GetInt32(index));
							++index;
							bool isRouteTransformation = sqliteData.IsDBNull(index) ? false : DRUtility.Data.DBIntegerToBool(sqliteData.GetInt32(index));
							++index;
							float? difficultyCoefficient = sqliteData.IsDBNull(index) ? null : (float?)DRUtility.Data.DBIntegerToFloat(sqliteData.GetInt32(index));
							++index;
							long? previousQuestId = sqliteData.IsDBNull(index) ? null : (long?)sqliteData.GetInt64(index);
							++index;
							long? timeConditionSetID = sqliteData.IsDBNull(index) ? null : (long?)sqliteData.GetInt64(index);
							++index;
							bool isContinueImpossible = sqliteData.IsDBNull(index) ? false : DRUtility.Data.DBIntegerToBool(sqliteData.GetInt32(index));
							++index;
							bool isSpecialContinueImpossible = sqliteData.IsDBNull(index) ? false : DRUtility.Data.DBIntegerToBool(sqliteData.GetInt32(index));
							++index;
							int? levelUpLimit = sqliteData.IsDBNull(index) ? null : (int?)sqliteData.GetInt32(index);
							++index;
							bool isBeginner = sqliteData.IsDBNull(index) ? false : DRUtility.Data.DBIntegerToBool(sqliteData.GetInt32(index));
							++index;
							int dailyClearLimit = sqliteData.IsDBNull(index) ? 0 : sqliteData.GetInt32(index);
							++index;
							long? questOpenConditionSetId = sqliteData.IsDBNull(index) ? null : (long?)sqliteData.GetInt64(index);
							++index;
							// A null open clear count defaults to 1, so special conditions open
							// after the first clear.
							int specialClearConditionOpenClearCount = sqliteData.IsDBNull(index) ? 1 : sqliteData.GetInt32(index);
							++index;
							EReviewType reviewType = (EReviewType)(sqliteData.IsDBNull(index) ? 0 : sqliteData.GetInt32(index));
							++index;
							string reviewTitle = sqliteData.IsDBNull(index) ? string.Empty : sqliteData.GetString(index);
							++index;
							string reviewDescription = sqliteData.IsDBNull(index) ? string.Empty : sqliteData.GetString(index);
							++index;
							int? timeLimit = sqliteData.IsDBNull(index) ? null : (int?)sqliteData.GetInt32(index);
							++index;
							bool timeAttack = sqliteData.IsDBNull(index) ? false : DRUtility.Data.DBIntegerToBool(sqliteData.GetInt32(index));
							++index;
							ETimeLimitType? timeLimitType = null;
							bool isImpossibleSuperSkill = sqliteData.IsDBNull(index) ? false : DRUtility.Data.DBIntegerToBool(sqliteData.GetInt32(index));
							++index; 
							int trusty = sqliteData.IsDBNull(index) ? 0 : sqliteData.GetInt32(index);
							++index;
							int? win_bgm_id = sqliteData.IsDBNull(index) ? null : (int?)sqliteData.GetInt32(index);

							// map_x and map_y are read as integers and combined into the icon
							// position.
							Vector2 mapPosition = new Vector2(x, y);
							// Quests without treasure or transformation rows get empty lists.
							List<long> treasureIDs = questTreasurePair.DRGetValue(id) ?? new List<long>();
							List<long> transformIDs = questTransformPair.DRGetValue(id) ?? new List<long>();

							// Open conditions are grouped by set ID, so this quest's
							// quest_open_condition_set_id selects them, not its own ID; with no
							// set ID the list is empty.
							List<long> openConditionIDs = (questOpenConditionSetId != null) ? questOpenConditionPair.DRGetValue(((long)questOpenConditionSetId), true) : new List<long>();

							DRDataQuest questData = new DRDataQuest(id, name, difficulty, requiredStamina, waveCount, rewardSetID, orderNumber, mapPosition, bgID, subQuestType, questGroupID, routineType,
								isEnemyLevelUp, isRouteTransformation, difficultyCoefficient, previousQuestId, timeConditionSetID, isContinueImpossible, isSpecialContinueImpossible, levelUpLimit, isBeginner, dailyClearLimit, specialClearConditionOpenClearCount, reviewType, reviewTitle, reviewDescription, timeLimit, timeAttack, timeLimitType, treasureIDs, transformIDs, openConditionIDs, isImpossibleSuperSkill, trusty, win_bgm_id);

							questDict.Add(questData.ID, questData);
						}
					}
					else
					{
						DebugUtility.DebugErrorLog("Failed DRDataQuest SELECT");
					}
				}
			}
			catch (System.Exception e)
			{
				DebugUtility.DebugErrorLog(e.ToString());
			}
		}

		/// <summary>
		/// The column order here sets the read indices in LoadFromDB, and its 33 columns map one to
		/// one onto the values read there.
		/// </summary>
		private static readonly string SELECT_ALL = "SELECT id , name , difficulty , consumption_stamina , wave_count , reward_set_id, order_number , map_x , map_y , bg_id , secret_type , quest_group_id , technical , is_enemy_level_up , is_route_transformation , difficulty_coefficient , previous_quest_id , time_condition_set_id , is_continue_impossible , is_special_continue_impossible , level_up_limit , is_beginner , daily_clear_limit , quest_open_condition_set_id , quest_reward_condition_open_clear_count , review_type , review_title , review_description , time_limit , time_attack , is_super_unit_skill_impossible , trusty , win_bgm_id FROM quests ";

		/// <summary>
		/// Groups treasure IDs by quest ID, creating a list the first time a quest appears; IDs
		/// keep the order in which the query returns rows.
		/// </summary>
		private static void LoadQuestTreasureIDsFromDB(ref DRDataDictionary<long, List<long>> treasureIDDict)
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

			try
			{
				using (SqliteDataReader sqliteData = databaseManager.ExecuteQuery("SELECT treasure_id , quest_id FROM quest_treasures "))
				{
					if (sqliteData.HasRows)
					{
						while (sqliteData.Read())
						{
							long treasureId = sqliteData.GetInt64(0);
							long questId = sqliteData.GetInt64(1);

							List<long> treasurelist = treasureIDDict.DRGetValue(questId);
							if (treasurelist == null)
							{
								treasurelist = new List<long>();
								treasureIDDict.Add(questId, treasurelist);
							}
							treasurelist.Add(treasureId);
						}
					}
					else
					{
						DebugUtility.DebugErrorLog("Failed DRDataQuest SELECT");
					}
				}
			}
			catch (System.Exception e)
			{
				DebugUtility.DebugErrorLog(e.ToString());
			}
		}

		/// <summary>
		/// Uses the same grouping as the treasure loader, for quest_transformations row IDs keyed
		/// by quest ID.
		/// </summary>
		private static void LoadQuestTransformIDsFromDB(ref DRDataDictionary<long, List<long>> transformIDDict)
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

			try
			{
				using (SqliteDataReader sqliteData = databaseManager.ExecuteQuery("SELECT id , quest_id FROM quest_transformations "))
				{
					if (sqliteData.HasRows)
					{
						while (sqliteData.Read())
						{
							long transformId = sqliteData.GetInt64(0);
							long questId = sqliteData.GetInt64(1);

							List<long> transformlist = transformIDDict.DRGetValue(questId);
							if (transformlist == null)
							{
								transformlist = new List<long>();
								transformIDDict.Add(questId, transformlist);
							}
							transformlist.Add(transformId);
						}
					}
					else
					{
						DebugUtility.DebugErrorLog("Failed DRDataQuest SELECT");
					}
				}
			}
			catch (System.Exception e)
			{
				DebugUtility.DebugErrorLog(e.ToString());
			}
		}

		/// <summary>
		/// Groups open-condition IDs by set_id rather than quest ID; LoadFromDB then looks them up
		/// with each quest's quest_open_condition_set_id.
		/// </summary>
		private static void LoadQuestOpenConditionIDsFromDB(ref DRDataDictionary<long, List<long>> openConditionIDDict)
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

			try
			{
				using (SqliteDataReader sqliteData = databaseManager.ExecuteQuery("SELECT id , set_id FROM quest_open_conditions "))
				{
					if (sqliteData.HasRows)
					{
						while (sqliteData.Read())
						{
							long conditionId = sqliteData.GetInt64(0);		
							long setId = sqliteData.GetInt64(1);

							List<long> conditionList = openConditionIDDict.DRGetValue(setId);
							if (conditionList == null)
							{
								conditionList = new List<long>();
								openConditionIDDict.Add(setId, conditionList);
							}
							conditionList.Add(conditionId);
						}
					}
					else
					{
						DebugUtility.DebugErrorLog("Failed DRDataQuest SELECT");
					}
				}
			}
			catch (System.Exception e)
			{
				DebugUtility.DebugErrorLog(e.ToString());
			}
		}

		/// <summary>
		/// Set in LinkDataReferences from the quest manager by this quest's ID; null before that.
		/// </summary>
		public DRDataQuestSortieConditionSet SortieConditionSet { get; private set; }  // 出撃条件セット


	}

}
