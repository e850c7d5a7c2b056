/*
 * Drives the battle result screen as a queue of renditions built from the clear data held in
 * DRTemporaryGameData. OnStartScene calls Initialize, which fills RenditionDataQueue in a fixed
 * order (base, treasure box, clear reward, other entries) and seeds the header with pre-battle
 * user values, then calls NextRenditionStart. Each dequeued entry becomes NowRenditionData, and
 * only its group's component is left active. That component's Initialize receives this manager,
 * and the group calls NextRenditionStart again when it is done, as the treasure box group does.
 * Once the queue is empty, GoToNextSceneName picks the scene that follows the result.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DRData;

public class DRBattleResultManager : MonoBehaviour {

    // リザルト演出単位種別.
    public enum ResultRenditionGroupTypeID {
        /// <summary>
        /// Base entries are run by RefBaseRenditionData, and switching to one plays the slide sound
        /// every time.
        /// </summary>
        Base, //ベース演出
        /// <summary>
        /// TreasureBox entries are run by RefTreasureBoxRenditionData.
        /// </summary>
        TreasureBox, //宝箱演出.
        /// <summary>
        /// ClearReward entries are run by RefGetRewardRenditionData, including the best record,
        /// tips and review entries queued by SettingOtherRendition.
        /// </summary>
        ClearReward, //クリア報酬演出.
    }

    // リザルト演出種別.
    public enum ResultRenditionTypeID {
        /// <summary>
        /// Queued first for every result, ahead of all other entries.
        /// </summary>
        Start,                          // スタート演出 //.
        /// <summary>
        /// GetGold and GetSpecialPoint are never both queued, since one needs IsSpecialPointQuest
        /// to be false and the other needs it true.
        /// </summary>
        GetGold,                        // ゴールド獲得演出 //.
        GetSpecialPoint,                // スペシャルP獲得演出 //.
        /// <summary>
        /// Skipped for gate quests.
        /// </summary>
        GetExp,                         // 経験値獲得演出 //.
        /// <summary>
        /// Queued for every result, gate quests included.
        /// </summary>
        GetDropItem,                    // ドロップアイテム獲得演出 //.
        /// <summary>
        /// Chosen over GetTreasureInTreasureBox whenever treasure rewards exist, so the two never
        /// appear in the same result.
        /// </summary>
        GetGoldInTreasureBox,           // 宝箱演出：ゴールド獲得演出 //.
        GetTreasureInTreasureBox,       // 宝箱演出：宝箱獲得演出 //.
        /// <summary>
        /// OpenNewMission and AchieveMission are only ever queued right after
        /// GetTreasureInTreasureBox.
        /// </summary>
        OpenNewMission,                 // 宝箱演出：ミッション進行開始演出 //.
        AchieveMission,                 // 宝箱演出：ミッション達成演出 //.
        GetAllClearReward,              // クリア報酬演出：初回クリア報酬獲得 //.
        OpenSpecialClearCondition,      // クリア報酬演出：スペシャルクリア条件解放演出 //.
        GetClearCountReward,            // クリア報酬演出：クリアカウント報酬獲得演出 //.
        GetSpecialClearReward,          // クリア報酬演出：スペシャルクリア報酬獲得演出 //.
        GetConditionMissionClearReward, // クリア報酬演出：条件ミッション報酬獲得演出 //.
        ReleaseNewSortiePartySlot,      // クリア報酬演出：新しいパーティ枠解放演出 //.
        GetPresent,                     // クリア報酬演出：プレゼント獲得演出 //.
        /// <summary>
        /// Queued for every time attack quest, and for other quests only on a new best record when
        /// the quest has a time limit.
        /// </summary>
        BestRecord,                     // タイムアタック：ベストレコード更新演出 //.
        GetSerialCode,                  // クリア報酬演出 : 招待コード発行演出 //.
        VideoPost,                      // クリア報酬演出：動画投稿 //.
        QuestTips,                      // クリア報酬演出：クエストTips表示 //.
        NonIncentiveReview,             // クリア報酬演出 : ノーインセンティブ方式のレビュー依頼 //
        /// <summary>
        /// Queued only for time attack quests, and always right after their BestRecord entry.
        /// </summary>
        GetClearTimeReward,             // クリア報酬演出：クリアタイム報酬獲得演出 //.
        /// <summary>
        /// Queued once per unlocked function unit, so it can appear several times in a row.
        /// </summary>
        UnlockedFunctions,              // 機能解放（育成 or マーケット）演出
    }

    // リザルト演出データ.
    public class RenditionData {
        // リザルト演出単位種別.
        public ResultRenditionGroupTypeID RenditionGroupTypeID;
        // 演出種別.
        public ResultRenditionTypeID RenditionTypeID;
        /// <summary>
        /// Pairs the group, which picks the component that runs the entry, with the type, which
        /// that component uses to choose what to show.
        /// </summary>
        public RenditionData(ResultRenditionGroupTypeID groupType, ResultRenditionTypeID type) {
            this.RenditionGroupTypeID = groupType;
            this.RenditionTypeID = type;
        }
    }

	// 外部スクリプトから呼ばれる演出イベント種別.
	[System.Serializable]
	public class CallEvent {
		// 演出.
		public ResultRenditionTypeID EventType;
		// メッセージ名.
		public string EventFunctionName;
		// 呼び出すObject.
		public GameObject EventListenerObj;
	}

    //=========================================================//
	// ■ 開発用・出撃特別ポイントを取得させるクエストか判定 //.
    //=========================================================//
    public bool IsSpecialPointQuest { get; private set; }

    //=========================================================//
	// ■ 開発用・開放された機能の何番目か //.
    //=========================================================//
    public int UnlockedFunctionUnitIndex { get; set; }

	//=========================================================//
	// ■ 変数・参照 //.
	//=========================================================//
    //■ 単位参照.
    public DRBattleResultBaseRenditionGroup RefBaseRenditionData; // ベース演出単位参照.
    /// <summary>
    /// Only one of these three group objects is left active at a time; SwitchRenditionGroup toggles
    /// them for each entry.
    /// </summary>
    public DRBattleResultTreasureBoxRenditionGroup RefTreasureBoxRenditionData; //宝箱演出単位参照.
    public DRBattleResultGetRewardRenditionGroup RefGetRewardRenditionData; // クリア報酬演出単位参照.

    //=========================================================//
	// ■ 変数・計算 //.
	//=========================================================//
    // 表示データ.
    private DRPutQuestResultNetworkData ClearResultData;

    // 現在のレンディションデータ.
    private RenditionData NowRenditionData = null;

    // レンディション配列.
    private Queue<RenditionData> RenditionDataQueue = new Queue<RenditionData>();

	//=========================================================//
	// 　● システムイベント = スタートシーン //.
	//=========================================================//
	private void OnStartScene() {

        // Headerの表示状態を反映.
        DRSharedUIUtility.SwitchHeaderStatus(true);

        // アイテム獲得シーンから戻ってきたときのみ、初期化しない
        if (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "ItemAcquisitionScene") {
            // Returning from the item acquisition scene skips both Initialize and
            // NextRenditionStart, so the queue is not rebuilt and no rendition is started from
            // here.
            return;
        }

        // 初期化.
        this.Initialize();

        // 演出スタート.
        this.NextRenditionStart();
	}

	//=========================================================//
	// 　● システムイベント = 終了シーン //.
	//=========================================================//
	private void OnFinishScene() {

        // Headerの表示状態を非表示.
        DRSharedUIUtility.SwitchHeaderStatus(false);
	}

	//=========================================================//
	// ■ 　ゲーム処理 = 次の演出開始 //.
	//=========================================================//
    public void NextRenditionStart() {
        // 演出がもう無い？.
        if (RenditionDataQueue.Count <= 0) {
            // 次のシーンへ.
            this.GoToNextSceneName();
            // An empty queue ends the result flow and hands over to scene selection. Because
            // Initialize always queues Start, the first call after it never lands here.
            return;
        }

        // レンディションデータをキューから取り出し.
        NowRenditionData = RenditionDataQueue.Dequeue();

        // レンディション単位の更新処理.
        this.SwitchRenditionGroup();
    }

	//=========================================================//
	// ■ 　ゲーム処理 = 現在の演出データ取得 //.
	//=========================================================//
    public RenditionData GetNowRenditionData() {
        // Null until the first NextRenditionStart; group components read the current entry through
        // this.
        return NowRenditionData;
    }

	//=========================================================//
	// ■ 　ゲーム処理 = 現在のクエストリザルト取得 //.
	//=========================================================//
    public DRPutQuestResultNetworkData GetNowQuestResultData() {
        // Set in Initialize; the treasure box group reads rewards and treasure data through this.
        return ClearResultData;
    }

    //=========================================================//
	// ■ 　ゲーム処理 = 初期化 //.
	//========================================================//
    private void Initialize() {
        // ローカル通知の登録.
        DRCommonUIUtility.RegisterLocalNotification();

        // データ初期化.
        ClearResultData = DRTemporaryGameData.BattleClearResultData.ClearData;
        // Cleared so that NowRenditionData stays null until the first dequeue of this run.
        NowRenditionData = null;
        
        //開発用・出撃ポイント取得クエストかどうかの判定.
        IsSpecialPointQuest = ClearResultData.ClearQuest.QuestGroup.SpecialPointTable != null;
        
        // 演出配列リセット
        RenditionDataQueue.Clear();

        // 演出の順番をセットしていく.

        // スタート演出.
        RenditionDataQueue.Enqueue(new RenditionData(ResultRenditionGroupTypeID.Base, ResultRenditionTypeID.Start));

        // ゴールド獲得.
        this.SettingGetGoldRendition();
        
        // スペシャルP獲得.
        this.SettingGetSpecialPointRendition();

        // EXP獲得.
        this.SettingGetExpRendition();

        // ランダムドロップアイテムをセット.
        this.SettingGetDropItemRendition();

        // 宝箱報酬演出.
        this.SettingGetTreasureBoxRendition();

        // クエストクリア報酬演出.
        this.SettingGetClearRewardRendition();

        // それ以外の処理.
        this.SettingOtherRendition();
        
        // ヘッダーにデータセットする.
        this.SettingHeaderUserData();
    }

    //=========================================================//
	// ■ 　レンディションの設定 = ゴールド獲得 //.
	//========================================================//
    private void SettingGetGoldRendition() {
        // ゲートだったなら
        if ( ClearResultData.ClearQuestGroup.Type == EQuestType.Gate ) {
            // Gate quests queue neither the gold entry nor the special point entry.
            return;
        }

        //開発用・出撃ポイント取得クエストだったなら
        if ( IsSpecialPointQuest ) {
            return;
        }

        // Reached only for non-gate quests whose quest group has a null SpecialPointTable.
        RenditionDataQueue.Enqueue(new RenditionData(ResultRenditionGroupTypeID.Base, ResultRenditionTypeID.GetGold));
    }

    //=========================================================//
	// ■ 　レンディションの設定 = 出撃ポイント取得 //.
	//========================================================//
    private void SettingGetSpecialPointRendition() {
        // ゲートだったなら
        if ( ClearResultData.ClearQuestGroup.Type == EQuestType.Gate ) {
            return;
        }

        //開発用・出撃ポイント取得クエストでなかったなら
        if ( !IsSpecialPointQuest ) {
            return;
        }

        // Reached only for non-gate quests whose quest group has a special point table, which is
        // exactly the case where SettingGetGoldRendition returned early.
        RenditionDataQueue.Enqueue(new RenditionData(ResultRenditionGroupTypeID.Base, ResultRenditionTypeID.GetSpecialPoint));
    }

    //=========================================================//
	// ■ 　レンディションの設定 = EXP獲得 //.
	//========================================================//
    private void SettingGetExpRendition() {
        // Gate quests get no EXP entry.
        if ( ClearResultData.ClearQuestGroup.Type == EQuestType.Gate ) {
            return;
        }

        RenditionDataQueue.Enqueue(new RenditionData(ResultRenditionGroupTypeID.Base, ResultRenditionTypeID.GetExp));
    }

    //=========================================================//
	// ■ 　レンディションの設定 = ドロップアイテム獲得 //.
	//========================================================//
    private void SettingGetDropItemRendition() {
        // Unconditional: every result, gate or not, shows the drop item entry.
        RenditionDataQueue.Enqueue(new RenditionData(ResultRenditionGroupTypeID.Base, ResultRenditionTypeID.GetDropItem));
    }

    //=========================================================//
	// ■ 　レンディションの設定 = 宝箱報酬 //.
	//========================================================//
    private void SettingGetTreasureBoxRendition() {
        // ゲートだったなら.
        if (ClearResultData.ClearQuestGroup.Type == EQuestType.Gate) {
            // Gate quests get no treasure box entries at all.
            return;
        }

        // 宝箱のゴールド報酬演出.
        if (ClearResultData.GotTreasureRewards.Count > 0) {
            // Treasure rewards take priority: when any exist, GotTreasure is not examined and no
            // mission entry is queued. Otherwise, with a treasure, GetTreasureInTreasureBox is
            // queued and the collected count of its set picks the mission entry. For example, 5 of
            // 5 collected queues AchieveMission, 1 of 5 queues OpenNewMission, and 3 of 5 queues
            // neither. With a one-item set, 1 of 1 counts as achieved, because that test comes
            // first.
            RenditionDataQueue.Enqueue(new RenditionData(ResultRenditionGroupTypeID.TreasureBox, ResultRenditionTypeID.GetGoldInTreasureBox));
        }
        // 宝箱の宝箱報酬演出.
        else if (ClearResultData.GotTreasure != null) {

            // 宝箱の宝箱報酬演出.
            RenditionDataQueue.Enqueue(new RenditionData(ResultRenditionGroupTypeID.TreasureBox, ResultRenditionTypeID.GetTreasureInTreasureBox));

            // ミッションが完了したか.
            if (ClearResultData.GotTreasureSet.CollectedCount >= ClearResultData.GotTreasureSet.TreasureList.Count) {
                // ミッション達成の演出.
                RenditionDataQueue.Enqueue(new RenditionData(ResultRenditionGroupTypeID.TreasureBox, ResultRenditionTypeID.AchieveMission));
            }
            // ミッションが新規開始か.
            else if (ClearResultData.GotTreasureSet.CollectedCount == 1) {
                // ミッション開始の演出.
                RenditionDataQueue.Enqueue(new RenditionData(ResultRenditionGroupTypeID.TreasureBox, ResultRenditionTypeID.OpenNewMission));
            }
        }
    }

    //=========================================================//
	// ■ 　レンディションの設定 = クリア報酬 //.
	//========================================================//
    private void SettingGetClearRewardRendition() {
        // 初回クリア報酬の演出.
        if (ClearResultData.QuestAllClearRewards.Count > 0) {
            // Each clear reward check is independent, so several entries can be queued. They
            // follow this fixed order, one for each non-empty list or set flag.
            RenditionDataQueue.Enqueue(new RenditionData(ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.GetAllClearReward));
        }

        // スペシャルクリア条件解放の演出.
        if (ClearResultData.UnlockedQuestRewardCondition) {
            RenditionDataQueue.Enqueue(new RenditionData(ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.OpenSpecialClearCondition));
        }

        // クリア回数達成報酬の演出.
        if (ClearResultData.ClearCountRewards.Count > 0) {
            RenditionDataQueue.Enqueue(new RenditionData(ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.GetClearCountReward));
        }

        // スペシャルクリア報酬の演出.
        if (ClearResultData.ClearedSpecialClearList.Count > 0) {
            RenditionDataQueue.Enqueue(new RenditionData(ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.GetSpecialClearReward));
        }

        // 条件ミッション報酬の演出.
        if (DRTemporaryGameData.Network.AchievedMissionIDs.Count > 0 && DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial) {
            // Mission rewards come from the network temporary data rather than the clear result,
            // and are held back while the tutorial is unfinished.
            RenditionDataQueue.Enqueue(new RenditionData(ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.GetConditionMissionClearReward));
        }
    
        // 新しいパーティを解放する演出.
        if (ClearResultData.BeforeUserInfo.MaxSortieNumber < ClearResultData.AfterUserInfo.MaxSortieNumber) {
            // A rise in MaxSortieNumber between the before and after user info, for example from 3
            // to 4, queues the party slot entry.
            RenditionDataQueue.Enqueue(new RenditionData(ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.ReleaseNewSortiePartySlot));
        }

        // プレゼント獲得演出.
        if (ClearResultData.GotPresents.Count > 0) {
            RenditionDataQueue.Enqueue(new RenditionData(ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.GetPresent));
        }

        // 招待コード発行リザルトに表示されるクリア報酬演出.
        if (ClearResultData.ReceiveSerialCode) {
            RenditionDataQueue.Enqueue(new RenditionData(ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.GetSerialCode));
        }
        
        // 機能限定解放演出 (育成機能とか).
        this.UnlockedFunctionUnitIndex = 0;
        // UnlockedFunctionUnitIndex is reset to 0 just above. A null or empty list queues nothing,
        // while three units queue three UnlockedFunctions entries in a row.
        if (ClearResultData.UnlockedFunctionUnits != null && ClearResultData.UnlockedFunctionUnits.Count > 0) {
            for (int unlockedFunctionIndex = 0; unlockedFunctionIndex < ClearResultData.UnlockedFunctionUnits.Count; unlockedFunctionIndex ++) {
                RenditionDataQueue.Enqueue(new RenditionData(ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.UnlockedFunctions));
            }
        }
    }

    
    //=========================================================//
	// ■ 　レンディションの設定 = それ以外の処理 //.
	//========================================================//
    private void SettingOtherRendition() {
        // ベストレコードが新規更新されているか.
        bool isNewBestRecord = false;
        // A best record counts as new when none existed before and one exists after. It also
        // counts when the after value is smaller than the before value, for example before 95.0
        // and after 88.5. Two null records, or a record present only before, give false.
        if (ClearResultData.BeforeUserInfo.BestRecord == null &&
            ClearResultData.AfterUserInfo.BestRecord != null) {
            isNewBestRecord = true;
        }
        else if (ClearResultData.BeforeUserInfo.BestRecord != null &&
                 ClearResultData.AfterUserInfo.BestRecord != null) {
            if (ClearResultData.BeforeUserInfo.BestRecord.Value > ClearResultData.AfterUserInfo.BestRecord.Value) {
                isNewBestRecord = true;
            }
        }

        // タイムアタックならば
        // クリアタイム報酬獲得
        // ベストレコード更新
        if ( ClearResultData.ClearQuest.TimeAttack ) {
            // Time attack quests always get the BestRecord entry, whatever isNewBestRecord says.
            // The clear time reward entry follows when any clear time rewards exist.
            RenditionDataQueue.Enqueue(new RenditionData(ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.BestRecord));

            if ( ClearResultData.ClearTimeRewards.Count > 0 ) {
                RenditionDataQueue.Enqueue(new RenditionData(ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.GetClearTimeReward));
            }
        }
        // TimeAttackでないならば新規レコードの場合演出を入れる
        else if ( isNewBestRecord ) {
            // Outside time attack, a new best record is shown only when the quest has a time
            // limit.
            if ( ClearResultData.ClearQuest.TimeLimit != null ) {// 制限時間があったら
                RenditionDataQueue.Enqueue(new RenditionData(ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.BestRecord));
            }
        }
        
        // Tipsキューが残っているなら.
        if (DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Count > 0) {
            // Queued while the tips URL queue in the temporary clear data still holds entries.
            RenditionDataQueue.Enqueue(new RenditionData(ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.QuestTips));
        }

        // ストアレビュー依頼モーダル演出.
        if (ClearResultData.ClearQuest.ReviewType == EReviewType.AfterBattle && ClearResultData.ClearQuest.ClearCount == 1 && !DRCommonUIUtility.IsAlreadyStoreReview()) {
            // Queued only for quests flagged AfterBattle, on their first clear, and only when no
            // store review is already recorded.
            RenditionDataQueue.Enqueue(new RenditionData(ResultRenditionGroupTypeID.ClearReward, ResultRenditionTypeID.NonIncentiveReview));
        }
    }

    //=========================================================//
    // ■　ヘッダーのユーザーデータの設定
    //=========================================================//
    private void SettingHeaderUserData() {
        // The header is seeded with the before-battle values from BeforeUserInfo; only stamina is
        // read from the current user state.
        DRSharedUIUtility.GetHeaderResultData().Gold = ClearResultData.BeforeUserInfo.Gold;
        DRSharedUIUtility.GetHeaderResultData().Rank = ClearResultData.BeforeUserInfo.Lv;
        DRSharedUIUtility.GetHeaderResultData().Exp = ClearResultData.BeforeUserInfo.Exp;
        DRSharedUIUtility.GetHeaderResultData().MagicStone = ClearResultData.BeforeUserInfo.MagicStoneAmount;
        DRSharedUIUtility.GetHeaderResultData().UnitNum = ClearResultData.BeforeUserInfo.UnitCount;
        DRSharedUIUtility.GetHeaderResultData().EquipmentNum = ClearResultData.BeforeUserInfo.EquipmentCount;
        DRSharedUIUtility.GetHeaderResultData().Stamina = DRSharedUIUtility.GetNowUserStamina();
    }

    //=========================================================//
	// ■ 　ゲーム処理 = レンディション単位の更新処理 //.
	//========================================================//
    private bool SwitchRenditionGroup() {
        // Exactly one flag is set for a known group. An unknown group leaves all three false,
        // hides every group object and makes the return value false.
        bool isBaseRendition = false;           //ベース演出.
        bool isTreasureBoxRendition = false;    //宝箱演出.
        bool isGetRewardRendition = false;      //クリア報酬演出.
        bool isActiveRendition = true;          //演出中.
        switch (NowRenditionData.RenditionGroupTypeID) {
        case ResultRenditionGroupTypeID.Base:
            isBaseRendition = true;

            // スライドパネルの音再生.
            SysGame.Sound.PlaySE("SE_UI_Slide", null, 0.0f);
            break;
        case ResultRenditionGroupTypeID.TreasureBox:
            isTreasureBoxRendition = true;
            break;
        case ResultRenditionGroupTypeID.ClearReward:
            isGetRewardRendition = true;
            break;
        default:
            isActiveRendition = false;
            break;
        }

        // 演出用オブジェクトのアクティブステータス更新処理.
        if ( RefBaseRenditionData.gameObject.activeSelf != isBaseRendition ) {
            RefBaseRenditionData.gameObject.SetActive( isBaseRendition );
        }
        if ( RefTreasureBoxRenditionData.gameObject.activeSelf != isTreasureBoxRendition ) {
            RefTreasureBoxRenditionData.gameObject.SetActive( isTreasureBoxRendition );
        }
        if ( RefGetRewardRenditionData.gameObject.activeSelf != isGetRewardRendition ) {
            RefGetRewardRenditionData.gameObject.SetActive( isGetRewardRendition );
        }

        // Runs after activation, so the chosen group object is already active when its Initialize
        // is called. With all flags false nothing is started, and no component advances the queue
        // from this entry.
        this.StartRendition( isBaseRendition, isTreasureBoxRendition, isGetRewardRendition );
        
        return isActiveRendition;
    }

    //=========================================================//
    // ■ 　ゲーム処理 = 各演出開始 //.
    //========================================================//
    private void StartRendition(bool isBaseRendition, bool isTreasureBoxRendition, bool isGetRewardRendition){

        // The flags are exclusive, so at most one group receives Initialize with this manager and
        // the current entry.
        if (isBaseRendition) {
            this.RefBaseRenditionData.Initialize(this, NowRenditionData);

        }
        else if (isTreasureBoxRendition) {
            this.RefTreasureBoxRenditionData.Initialize(this, NowRenditionData);

        }
        else if (isGetRewardRendition) {
            this.RefGetRewardRenditionData.Initialize(this, NowRenditionData);
        }
    }

    //=========================================================//
	// ■ 　ゲーム処理 = 次のシーンへ遷移 //.
	//=========================================================//
    private void GoToNextSceneName() {
        // Gate and normal quests each have their own return scene in the quest select data. Each
        // falls back to MainQuestCategoryScene when the stored name is null or empty.
        string nextSceneName = string.Empty;

        // ゲートの場合.
        if ( ClearResultData.ClearQuestGroup.Type == EQuestType.Gate ) {
            nextSceneName = !string.IsNullOrEmpty(DRTemporaryGameData.DRQuestSelectData.GateQuestResultFinishBackSceneName) ? DRTemporaryGameData.DRQuestSelectData.GateQuestResultFinishBackSceneName : "MainQuestCategoryScene";
        }
        // クエストの場合.
        else {
            nextSceneName = !string.IsNullOrEmpty(DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName) ? DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName : "MainQuestCategoryScene";
        }
        
        // チュートリアル中はこっちを押し付ける.
        if (!DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial) {
            // While the tutorial is unfinished, the computed scene, the friend offer and all later
            // checks are bypassed.
            DRCommonUIUtility.ChangeScene("MainQuestCategoryScene");
            return;
        }

        // フレンド申請したかどうか.
        bool canOfferFriendRequest = false;
        // フレンド承認待ちかどうか.

        bool isWaitingFriendReq = false;
        // Looks for the selected helper among the incoming friend requests. With no selected
        // helper every iteration is skipped and the flag stays false.
        for (int i = 0;i < DRDataManager.Instance.UserManager.FriendRequestIncomingList.Count;i++) {

            if (DRTemporaryGameData.DRHelperSelectData.SelectPlayerData == null) { continue; }
            
            // プレイヤーIDが一致した.
            if (DRTemporaryGameData.DRHelperSelectData.SelectPlayerData.ID ==
                DRDataManager.Instance.UserManager.FriendRequestIncomingList[i].Player.ID) {
                isWaitingFriendReq = true;
                break;
            }
        }

        // A friend offer needs a helper who is neither a friend nor already waiting in the
        // incoming request list; dummy helpers are excluded just after.
        canOfferFriendRequest = !DRTemporaryGameData.DRHelperSelectData.SelectPlayerIsFriend && !isWaitingFriendReq;

        if (DRTemporaryGameData.DRHelperSelectData.SelectPlayerData != null && DRTemporaryGameData.DRHelperSelectData.SelectPlayerData.IsDummyUser) {
            canOfferFriendRequest = false;
        }

        // フレンドではなく　且つ　ゲートではない
        if (canOfferFriendRequest && ClearResultData.ClearQuestGroup.Type != EQuestType.Gate) {
            // Non-gate quests with an offerable helper go to the friend request scene, skipping
            // the date change, yell and overflow checks.
            nextSceneName = "BattleResultFriendScene";
        }
        else {

            // 日付変更判定.
            if (DRDateChangeCheck.Inst.CheckDateChange()) {
                // When the date change check returns true, this method returns without changing
                // scene itself.
                return;
            }

            // 発声受領通知シーンへ.
            if (DRTemporaryGameData.Network.ReceiveYellCountDuringLastBattle > 0) {
                // Yells received during the last battle send the player to the yell notice scene
                // instead of the return scene. Otherwise the unit and then the equipment overflow
                // checks run, and either one returning true ends the method before the final
                // ChangeScene.
                nextSceneName = "YellReceivingNoticeScene";
            }
            else {

                // ユニット所持数オーバー解消チェックを判定に入れる.
                if (DRCommonUIUtility.ChangeSceneWithUnitOverCheck(nextSceneName)) { return; }

                // 装備所持数オーバー解消チェックを判定に入れる.
                if (DRCommonUIUtility.ChangeSceneWithEquipmentOverCheck(nextSceneName)) { return; }
            }
        }

        // シーン遷移.
        DRCommonUIUtility.ChangeScene(nextSceneName);
    }
}
