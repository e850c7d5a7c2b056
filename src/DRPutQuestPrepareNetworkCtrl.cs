/*
 * Prepares a quest before battle. It sends a prepare request, then a second request for the quest
 * route master, and loads both replies into the local data managers, including the drops for each
 * enemy. Init with parameters starts a new quest. Init(eventData) resumes an interrupted quest by
 * loading saved parameters and rebuilding the helper selection, then calls the first Init. Before
 * any request, the main game path saves resume data and downloads skill textures for each distinct
 * party and helper unit, one at a time; the tutorial path skips the network entirely. A static
 * lock keeps one instance active, and a saved "QuestPrepareTime" timestamp limits retries.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DRData;
using WebApi;
using static WWWTemplete;

/// <summary>
/// クエスト準備処理ネットワーククラス
/// </summary>
public class DRPutQuestPrepareNetworkCtrl : DRNetworkCtrl
{
	public DRPutQuestPrepareNetworkCtrl () : base ()
	{
	}

    /// <summary>
    /// Shared by every instance of this class. GetLock sets it in Init, and only the holder's
    /// ReleaseLock in OnDestroy clears it.
    /// </summary>
    private static DRPutQuestPrepareNetworkCtrl CommunicationLockedObj = null;  // 特定の機能間でロックすることによって複数同時実行を防ぐ

    // ========================================
    // QuestPrepare & QuestRouteMaster Template Method
    // 通信周り
    // ========================================
    private string QuestKey = string.Empty;
    private long AssistUserID;
    private long AssistUserUnitID;
    private long AssistBaseUnitID;
    private long QuestID;
    private long UserPartyID;
    /// <summary>
    /// Maps battle item ID to amount. Init builds it from the current formation items, and it is
    /// sent with the prepare request.
    /// </summary>
    private Dictionary<long, int> BattleItemDict;
    private long SpecialSallyID = 0;
    private bool RequestSubQuest;
    private bool IsResume;  // 中断復帰の場合は、Ctrlの変数を参照し（サーバに保持されていない場合もあり）、DB保存は行わない。
    
    private WWWTemplete.QuestPrepare prepareTemplate = new WWWTemplete.QuestPrepare();
    private WWWTemplete.QuestRouteMaster routeTemplate = new WWWTemplete.QuestRouteMaster();
    
    /// <summary>
    /// Null until the prepare reply arrives. GetWWW, DeserializeJSON and Finish use it to tell the
    /// first request from the route request.
    /// </summary>
    private WebApi.PostQuestPrepare prepareResponse = null;
    private WebApi.GetQuestRouteMaster routeResponse = null;

    /// <summary>
    /// Units whose skill texture bundles still have to be downloaded. SetWaitDownloadImageUnits
    /// fills it, and each download removes one unit.
    /// </summary>
    private Queue<DRDataPlayerUnitInstance> WaitDownloadImageUnits;
    
    // ネットワークの失敗理由の詳細
    private enum EErrorDetail
	{
        /// <summary>
        /// SetErrorCode stores these values as ints in errorDetail, so the step that failed can be
        /// read from there.
        /// </summary>
        Unknown = -1,

		// ネットワーク処理
        SaveResumeData,

        // コールバック
        LoadResumeData,
        EnemyDropSetting,

        // レスポンスまわり
        UpdateDatabase
	}
	
	/// <summary>
	/// Entry point for a new quest. The resume Init also calls it with values read from the saved
	/// file, and in that case IsResume is already true.
	/// </summary>
	public void Init(DRNetworkEventQuestResume eventData,
                    long assistUserId,
                    long assistUserUnitId,
                    long assistBaseUnitId,
                    long questId,
                    long userPartyId,
                    bool requestSubQuest,
                    long specialSallyId)
    {		
		//特定の機能間でロックすることによって複数同時実行を防ぐ
		if(!GetLock())
		{
			//自身がロックしていないなら止める
			if(!HasLock())
			{
				// Another instance holds the lock, so this one is stopped. If this instance
				// already holds it, Init just returns and the running request continues.
				DRCommunicationManager.StopCommunication(this);
			}
			
			//一つが通信中なので新しい通信は止める
			return;
		}
		
        AssistUserID = assistUserId;
        AssistUserUnitID = assistUserUnitId;
        AssistBaseUnitID = assistBaseUnitId;
        QuestID = questId;
        UserPartyID = userPartyId;
        SpecialSallyID = specialSallyId;
        EventData = eventData;
        RequestSubQuest = requestSubQuest;

        // バトルアイテムの情報を数字に直す

        BattleItemDict = new Dictionary<long, int>();
		foreach (DRDataBattleItemManager.FormationItem item in DRDataManager.Instance.BattleItemManager.CurrentFormationItems)
        {
            if (item != null)
            {
                // Dictionary.Add throws on a repeated item ID, so each formation item must carry a
                // distinct ID. Null entries are skipped.
                BattleItemDict.Add(item.Item.ID, item.Amount); ;
            }
        }

		// 通常の場合に限り
        if (!IsResume)
        {
			// A new quest gets a fresh key, while a resume keeps the existing one. Either way, the
			// key is sent as a string with the prepare request.
			DRNetworkUtility.Quest.ResetQuestKey();
        }
        QuestKey = DRNetworkUtility.Quest.GetQuestKey().ToString();

        ConnectionErrorBefavior = EConnectionErrorBehavior.Retry;

        StartPrepare();
    }

	// 再開時
    public void Init(DRNetworkEventQuestResume eventData)
    {
        // Set before anything else so that the full Init, SaveBattleParam and the failure paths
        // all take their resume branches.
        IsResume = true;
        ConnectionErrorBefavior = EConnectionErrorBehavior.Retry;

        // 復帰用データの設定
        try
        {
            // Recorded first so that a failure while reading the saved data is reported as
            // LoadResumeData.
            SetErrorCode(EErrorDetail.LoadResumeData);

            string helperDataCsv = string.Empty;
			string helperUnitDataCsv = string.Empty;
			string accessLogCsv = string.Empty;
            long resumeQuestID = 0;
            long resumeUserPartyID = 0;
            bool resumeRequestSubQuest = false;
            long resumeSpecialSallyID = 0;

			// 保存ファイル読み込み
            DRNetworkUtility.Quest.LoadQuestParams(
				ref helperDataCsv,
				ref helperUnitDataCsv,
				ref accessLogCsv,
				ref resumeQuestID,
				ref resumeUserPartyID,
				ref resumeRequestSubQuest,
				ref resumeSpecialSallyID);

            // The helper records saved as CSV are put back into the local data before the helper
            // is looked up by ID below.
            DRNetworkUtility.User.ReplaceOtherPlayerData(
                helperDataCsv,
                helperUnitDataCsv,
                accessLogCsv,
                false
                );

			long helperID = DRUtility.Data.GetIDFromCsv(helperDataCsv);
			long helperUnitID = DRUtility.Data.GetIDFromCsv(helperUnitDataCsv);
			
			// 復帰のための応援データ作成
			DRDataUserManager helperUserManager = DRDataManager.Instance.UserManager;
			// The helper selection is rebuilt here because SetWaitDownloadImageUnits later reads
			// SelectPlayerUnitData.
			DRTemporaryGameData.DRHelperSelectData.SelectPlayerData = helperUserManager.GetPlayer(helperID, true);
			DRTemporaryGameData.DRHelperSelectData.SelectPlayerIsFriend = helperUserManager.FriendDict.ContainsKey(helperID);
			
			DRDataUnitManager helperUnitManager = DRDataManager.Instance.UnitManager;
			DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData = helperUnitManager.GetOtherPlayerUnit(helperUnitID, true);
			
            // ミラー対策
			if (helperID == DRDataManager.Instance.ParameterManager.UserParameters.MirrorHeroID) 
			{
                DRTemporaryGameData.DRHelperSelectData.SelectPlayerData.SetCloneDummyUserData(DRDataManager.Instance.UserManager.Player.Level);
                DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData = DRDataPlayerUnitInstance.ClonePlayerUnitInstance(helperUnitID, DRTemporaryGameData.DRHelperSelectData.SelectPlayerData.ID);
			}

			if (DRTemporaryGameData.DRHelperSelectData.SelectPlayerData == null || DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData == null) 
			{
				// This exception, like any other thrown in the try block, is caught below and
				// reported as BrokenNetworkData.
				throw new System.NullReferenceException("Helper or LeaderUnit is null");
			}
            long helperBaseUnitId = DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.UnitBase.ID;

            // 復帰実行
            Init(eventData, helperID, helperUnitID, helperBaseUnitId, resumeQuestID, resumeUserPartyID, resumeRequestSubQuest, resumeSpecialSallyID);
        }
        catch (System.Exception ex)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("Quest resume failed.\n" + ex);
            }
            // The resume caller is told the saved data is broken, and communication for this
            // controller is stopped.
            eventData.OnFailed(DRConstant.EQuestResumeState.BrokenNetworkData);
		    DRCommunicationManager.StopCommunication(this);
        }
    }

    // ローカルでリトライするメソッド（初期化はしない）
    public override void Retry()
    {
        // The retry window runs from the last time saved under QuestPrepareTime. A resume reports
        // TimeLimit through FailResume, and a new quest shows the expire message.
        if (DRNetworkUtility.Transaction.IsOverTimeFromBeforeCommunication("QuestPrepareTime"))
        {
            if (IsResume)
            {
                FailResume(DRConstant.EQuestResumeState.TimeLimit);
            }
            else
            {
                OnFailedFatal(Localization.Get("Communication_Retry_Expire"));
                DRCommunicationManager.StopCommunication(this);
            }
            return;
        }

        base.Retry();

        // StartPrepare repeats the master data check, the resume save and the image downloads
        // before resending. The request sent is whichever phase prepareResponse shows as still
        // pending.
        StartPrepare();
    }

    // クエスト準備処理
    private void StartPrepare()
    {
        // 最初からチュートリアル中の場合はネットワークを通さずに処理をする
        if (DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
        {
            StartForMain();
        }
        else
        {
            StartForTutorial();
        }
    }

    private void StartForMain()
    {
        // A pending master data update ends the prepare. The saved quest parameters are kept only
        // while their state is still Resumable.
        if (IsMasterDataUpdate)
        {
            // クエスト準備・中断復帰処理を終了するときには、バトルアイテムの設定を不整合になるため、記録を消す
            if (DRNetworkUtility.Quest.GetQuestResumeNetworkState() != DRConstant.EQuestResumeState.Resumable)
            {
                DRNetworkUtility.Quest.DeleteQuestParams();
            }
            OnFailed(FailMode.MasterUpdate);

        }
        else
        {
            // 中断復帰用データの保存
            SetErrorCode(EErrorDetail.SaveResumeData);
            // Resume data is written before any download or request starts. If saving fails,
            // nothing is sent.
            if (!SaveBattleParam())
            {
	            if (IsResume)
	            {
	                FailResume(DRConstant.EQuestResumeState.BrokenNetworkData);
	            }
	            else
	            {
                    OnFailed(FailMode.Fatal);
				}
                return;
            }

            StartDownloadUnitImages();
        }
    }

    private void StartForTutorial()
    {
        TutorialPutQuestPrepare();

        // The tutorial path prepares from bundled data and reports success without a request.
        // Unlike Finish, it registers no SuccessEvent here.
        OnSuccess(false, false, false);
    }

    private void SetWaitDownloadImageUnits()
    {
        WaitDownloadImageUnits = new Queue<DRDataPlayerUnitInstance>();
        List<long> baseIDList = new List<long>();
        // リーダーユニットとメンバーユニットを取ってくる
        List<DRDataPlayerUnitInstance> unitList = new List<DRDataPlayerUnitInstance>(DRDataManager.Instance.UnitManager.GetPlayerParty(UserPartyID).PlayerUnitList);
        // 友達ユニットを加える
        unitList.Add(DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData);

        // Example: party units with base IDs 10, 10 and 12, plus a helper with base ID 12, queue
        // only two units, the first unit of each base ID.
        foreach (DRDataPlayerUnitInstance unit in unitList)
        {
            // 同じユニットのものがとってこない
            if (!baseIDList.Contains(unit.UnitBase.ID))
            {
                WaitDownloadImageUnits.Enqueue(unit);
                baseIDList.Add(unit.UnitBase.ID);
            }
        }
    }

    private void StartDownloadUnitImages()
    {
        // アセットバンドルのダウンロード開始
        SetWaitDownloadImageUnits();
        // DownloadUnitImage starts only the first download; the rest follow from its callback.
        DownloadUnitImage();
    }

    // Queueにたまっているやつをダウンロードして1個ずつ消化する
    private void DownloadUnitImage()
    {
        // A missing or empty queue goes straight to the completion path, which then starts the
        // request.
        if (WaitDownloadImageUnits == null || WaitDownloadImageUnits.Count == 0)
        {
            OnSuccessDownloadUnitImage();
        }
        else
        {
            DRDataPlayerUnitInstance unit = WaitDownloadImageUnits.Dequeue();
            // OnSuccessDownloadUnitImage is the completion callback, so downloads run one at a
            // time and the request starts only after the last one finishes.
            DRUtility.AsyncDownloadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitSkill, unit, OnSuccessDownloadUnitImage);
        }
    }

    private void OnSuccessDownloadUnitImage()
    {
        // 全てのユニットのダウンロードが終わったら
        if (WaitDownloadImageUnits == null || WaitDownloadImageUnits.Count == 0)
        {
            // Only a new quest saves the retry timestamp and clears the last history ID. A resume
            // keeps whatever was stored before.
            if (!IsResume)
            {
                //通信処理の時間保存
                DRNetworkUtility.Transaction.SaveCommunicationTime("QuestPrepareTime");

                // 強制エラー終了の防止処理
                DRNetworkUtility.Quest.RemoveLastQuestHistoryID();
            }

            StartCommunication();
        }
        // ユニットがあったら消化する
        else
        {
            DownloadUnitImage();
        }
    }

    // ========================================
    // 通信処理の究極のOverwrite
    // ========================================
    protected override WWW GetWWW()
    {
        // 以下、TemplateMethodのOverwrite

        if (prepareResponse == null)
        {
            // First phase: the quest, party, helper, battle items, special sally ID, quest key and
            // sub quest flag go to the prepare template.
            return prepareTemplate.GetWWW(
                this.AssistUserID,
                this.AssistUserUnitID,
                this.AssistBaseUnitID,
                this.QuestID,
                this.UserPartyID,
                this.BattleItemDict,
                this.SpecialSallyID,
                this.QuestKey,
                this.RequestSubQuest
            );
        }
        else
        {
            // Second phase: only the route ID from the prepare reply is needed to fetch the route
            // master.
            return routeTemplate.GetWWW(prepareResponse.quest_route_id);
        }
    }

    protected override HttpResponse DeserializeJSON(WWW www)
    {
        if (prepareResponse == null)
        {
            return prepareTemplate.DeserializeJSON(www);
        }
        else
        {
            return routeTemplate.DeserializeJSON(www);
        }
    }

    protected override void Finish()
    {
        if (json != null)
        {
            // 初回受信時
            if (prepareResponse == null && json.isOk<PostQuestPrepare>())
            {
                // Storing the reply switches GetWWW and DeserializeJSON to the route request,
                // which StartCommunication sends next. The retry timestamp is not refreshed here.
                prepareResponse = json as PostQuestPrepare;
                StartCommunication();
            }
            // 2回目受信時
            else if (routeResponse == null && json.isOk<GetQuestRouteMaster>())
            {
                routeResponse = json as GetQuestRouteMaster;

                // 成功した時の処理の登録
                SuccessEvent += new NetworkBase.FinishEvent(UpdateData);
                bool isEmergency = !IsResume;

                OnSuccess(isEmergency, isEmergency, isEmergency);
            }
            else
            {
				// 復帰時にロック情報を壊すのは避ける
				//   1.復帰：     正常復帰               → PutQuestPrepareCtrl.Resume()
                //   2.復帰：     緊急リトライの中止     → PutQuestPrepareCtrl.Finish(), Modal:"retry", Tap(RETRY_CANCEL)
				//   3.クエスト： 緊急リトライの中止     → PutQuestPrepareCtrl.Finish(), Modal:"retry", Tap(RETRY_CANCEL)
				//   4.クエスト： ネットワーク速度が遅い → PutQuestPrepareCtrl.Finish(), Modal:"retry", Tap(RETRY)
                if (!IsResume && string.IsNullOrEmpty(connectionErrorMessage))
                {
                    // Saved quest parameters are dropped only for a new quest that failed without
                    // a connection error message. A resume keeps its file.
                    DRNetworkUtility.Quest.DeleteQuestParams();
                }

                OnFailed();
            }
        }
    }

    // クエスト準備を終えた時のクエスト情報を登録する
    private void UpdateData()
    {
        SetErrorCode(EErrorDetail.Unknown);

        try
        {
            // Each step records its own error code first, so errorDetail names the stage that
            // threw.
            SetErrorCode(EErrorDetail.UpdateDatabase);

            UpdateQuestDatas(prepareResponse, routeResponse);

            SetErrorCode(EErrorDetail.EnemyDropSetting);

            UpdateWaveEnemyDrops(prepareResponse); // UpdateQuestDatasが先に実行されている事を前提に動作するので、APIのレスポンスが来る順番変更に要注意

            // The history ID is saved only after both data updates have succeeded.
            DRNetworkUtility.Quest.SaveLastQuestHistoryID(prepareResponse.user_quest_history_id);

            (EventData as DRNetworkEventQuestResume).OnSuccess();
        }
        catch (System.Exception e)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning(e);
            }
            // A failed update on resume reports ServerError to the resume caller, and a new quest
            // fails fatally.
            if (IsResume)
            {
                FailResume(DRConstant.EQuestResumeState.ServerError);
            }
            else
            {
				OnFailed(FailMode.Fatal);
            }
        }
    }

    // エラーコードをセットする
    private void SetErrorCode(EErrorDetail error)
    {
        errorDetail = (int)error;
    }

    // 中断復帰の失敗を通知して通信を止める
    private void FailResume(DRConstant.EQuestResumeState state)
    {
        DRNetworkEventQuestResume resumeEvent = EventData as DRNetworkEventQuestResume;
        // EventData is expected to be a DRNetworkEventQuestResume, since both Init overloads take
        // one. OnFailed is skipped when no handler is set.
        if (resumeEvent.OnFailed != null)
        {
            resumeEvent.OnFailed(state);
        }
        DRCommunicationManager.StopCommunication(this);
    }

    // 中断復帰用のファイル保存
    private bool SaveBattleParam()
    {
        try
        {
            // The assist base unit is not saved, because the resume Init recomputes it from the
            // helper unit's UnitBase.
            DRNetworkUtility.Quest.SaveQuestParams(AssistUserID, AssistUserUnitID, QuestID, UserPartyID, RequestSubQuest, SpecialSallyID);
			if (!IsResume) 
			{
            	// Only a new quest records a fresh battle resume entry; a resume keeps the
            	// existing one.
            	DRBattleResumeManager.Save(DRConstant.BattleResumeType.New);
			}
        }
        catch (System.Exception e)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("QuestPrepare failed. \n" + e);
            }
            return false;
        }
        return true;
    }

    // クエストに関する情報の更新
    private void UpdateQuestDatas (WebApi.PostQuestPrepare resp, WebApi.GetQuestRouteMaster master)
    {
        // The quest key is copied into DRTemporaryGameData only at the end of this method, after a
        // successful prepare. The quest continue request reads it from there.
        DRDataManager dataMgr = DRDataManager.Instance;
        
        // クエストライブラリの更新
        dataMgr.QuestManager.UpdatePlayerCurrentQuest
        (
            QuestID,
            master.quest_routes,
            master.quest_routes_waves,
            master.waves,
            master.battle_schedules,
            master.battle_schedule_lots,
            master.discreate_waves,
            master.discreate_battle_schedules,
            master.discreate_battle_schedule_lots,
            master.is_first_quest,
            master.staminaUsedInBattle
        );

        // Enemy records from the prepare reply are loaded after the route data.
        // UpdateWaveEnemyDrops later sets drops on the formations it looks up by wave ID.
        dataMgr.QuestManager.InitializeFromPutQuestPrepareNetwork(resp.wave_enemies);

        // 所持プレイヤーユニットの更新
        dataMgr.UnitManager.ReplaceUserUnitRecords(new string[] { resp.user_unit_record });

        // クエスト情報の更新
        dataMgr.QuestManager.ReplaceData("user_quests", resp.user_quest);

        // クエストグループの更新
        dataMgr.QuestManager.ReplaceData("user_quest_groups", resp.user_quest_group);

        // ユーザ情報の更新
        dataMgr.UserManager.ReplacePlayerRecord(resp.user);

        // 編成情報の更新
        dataMgr.UnitManager.ReplaceUserParties(resp.user_parties);

        // クエストキーの更新
        DRTemporaryGameData.Network.QuestKey = QuestKey;

        // 支援者情報の分類
        DRNetworkUtility.User.UpdateAssistUsers(resp.already_acquired_point_friend_user_ids, resp.not_yet_acquired_point_friend_user_ids, resp.not_friend_users);
    }

    // ネットワーク上で指定された倒したら落とすEnemy情報を設定する
    private void UpdateWaveEnemyDrops(WebApi.PostQuestPrepare resp)
    {
        // Array.Find and FindIndex throw on a null array, so each grid's drop_enemies,
        // drop_candidates, drop_equipments and drop_items must be arrays, possibly empty.
        foreach (WebApi.PostQuestPrepare.DropEnemyGrid grid in resp.drop_enemy_grid)
        {
            // 該当Waveの取得
            DRData.DRDataBattleFormation form = DRData.DRDataManager.Instance.QuestManager.GetBattleFormation(grid.wave_id);

            // A wave ID with no loaded formation is skipped, and its enemies' drop settings are
            // left untouched.
            if (form == null)
            {
                continue;
            }

            // 該当Waveの全てのWaveEnemyに対して処理
            foreach (long wave_enemy_id in form.EnemyBattleInfoDict.Keys)
            {
                DREnemyBattleInfo info = form.EnemyBattleInfoDict[wave_enemy_id];

                WebApi.PostQuestPrepare.DropEnemyGrid.DropEnemy drop_enemy = Array.Find(grid.drop_enemies, (WebApi.PostQuestPrepare.DropEnemyGrid.DropEnemy e) => { return e.wave_enemy_id == wave_enemy_id; });
                WebApi.PostQuestPrepare.DropEnemyGrid.DropCandidate drop_candidate = Array.Find(grid.drop_candidates, (WebApi.PostQuestPrepare.DropEnemyGrid.DropCandidate e) => { return e.wave_enemy_id == wave_enemy_id; });

                // ユニットのドロップ箇所の決定
                if (drop_candidate != null)
                {
                    // Dividing by 100f makes the expression float, and the grid's percentage is
                    // shared out by candidate weight. For example, drop_rate 30, weight 2 and
                    // total_weight 8 give 0.30 * 2 / 8 = 0.075.
                    info.DropRate = grid.drop_rate / 100f * drop_candidate.weight / grid.total_weight;
                }
                else
                {
                    info.DropRate = 0;
                }

                // なぜか最後の敵にだけドロップ情報しかない時があるので、回避
                if (drop_enemy != null)
                {
                    // A drop of 0 means no unit drops. Otherwise a non-empty doping string marks
                    // the unit as Doped, and an empty or null one as Normal.
                    if (drop_enemy.drop == 0)
                    {
                        // 何も落とさない敵
                        info.DropUnitType = DRData.DREnemyBattleInfo.EDropUnitType.None;
                    }
                    else if (drop_enemy.doping == null || drop_enemy.doping == string.Empty)
                    {
                        // 通常のユニット（ドーピングしてない）
                        info.DropUnitType = DRData.DREnemyBattleInfo.EDropUnitType.Normal;
                    }
                    else
                    {
                        // ドーピングしたユニット
                        info.DropUnitType = DRData.DREnemyBattleInfo.EDropUnitType.Doped;
                    }
                }
                else
                {
                    info.DropUnitType = DRData.DREnemyBattleInfo.EDropUnitType.None;
                }
                //アイテムの指定
                info.dropItem = DREnemyBattleInfo.EDropItemType.None;
                // FindIndex returns -1 when nothing matches, so dropItem stays None. An equipment
                // match is overwritten when an item match for the same enemy is found next.
                int searchIndex=Array.FindIndex<WebApi.PostQuestPrepare.DropEnemyGrid.DropEquipment>(grid.drop_equipments, (WebApi.PostQuestPrepare.DropEnemyGrid.DropEquipment item) => { return (item.wave_enemy_id == wave_enemy_id); });
                if(searchIndex>=0 && searchIndex<grid.drop_equipments.Length){
                    info.dropItem = DREnemyBattleInfo.EDropItemType.Equipment;
                    info.dropItemID = grid.drop_equipments[searchIndex].equipment_id;
                }
                searchIndex=Array.FindIndex<WebApi.PostQuestPrepare.DropEnemyGrid.DropItem>(grid.drop_items, (WebApi.PostQuestPrepare.DropEnemyGrid.DropItem item) => { return (item.wave_enemy_id == wave_enemy_id); });
                if(searchIndex>=0 && searchIndex<grid.drop_items.Length){
                    info.dropItem = DREnemyBattleInfo.EDropItemType.Item;
                    info.dropItemID = grid.drop_items[searchIndex].reward_set_id;
                }
            }
        }
    }

    // チュートリアル用のPutQuestPrepare処理
    private void TutorialPutQuestPrepare()
    {
        DRDataManager dataMgr = DRDataManager.Instance;
        long questRootId = dataMgr.MiscManager.Tutorial.CurrentTutorialQuestRootId;
        // チュートリアルのルート情報は、進行度04より前のステップだけ同梱のデータから読む
        // （進行度04のルートも同梱のデータにあり、それより前のステップで入れた行をそのまま使う）
        if (dataMgr.MiscManager.Tutorial.TutorialProgress != ETutorialProgress.Progress04)
        {
            dataMgr.QuestManager.TutorialQuestRouteSetup();
        }

        // 進行状態データの更新
        dataMgr.QuestManager.UpdatePlayerCurrentQuest(dataMgr.MiscManager.Tutorial.CurrentTutorialQuestId, questRootId);

        // チュートリアルの敵情報は同梱のデータから読む（敵のレベルは進行中のクエストから決まるのでその更新の後、ドロップ設定はこの敵情報に行うのでその前）
        dataMgr.QuestManager.TutorialInitializeFromDB();
        dataMgr.QuestManager.TutorialLinkDataReferences();

        // チュートリアルの進捗度を元にドロップ設定を処理する
        if (DRDataManager.Instance.MiscManager.Tutorial.TutorialProgress == ETutorialProgress.Progress04)
        {
            // ドロップの設定は0%
            List<DRDataWave> waveList = dataMgr.QuestManager.GetRoute(questRootId).WaveList;

            // At Progress04, every enemy on every wave of the tutorial route drops no unit, which
            // overrides the bundled data loaded above.
            foreach (DRDataWave wave in waveList)
            {
                DRData.DRDataBattleFormation form = DRData.DRDataManager.Instance.QuestManager.GetBattleFormation(wave.ID);
                if (form == null)
                {
                    continue;
                }

                foreach (long wave_enemy_id in form.EnemyBattleInfoDict.Keys)
                {
                    form.EnemyBattleInfoDict[wave_enemy_id].DropUnitType = DREnemyBattleInfo.EDropUnitType.None; 
                }
            }
        }

        // メインパーティの再設定
        dataMgr.UnitManager.ResetMainParty();

        // クエストの通信データ復帰ようのデータ削除
        DRNetworkUtility.Quest.DeleteQuestParams();
    }

    // ========================================
    // 特定の機能間でロックすることによって複数同時実行を防ぐ
    // ========================================
    protected void OnDestroy()
    {
        // ロック開放
        ReleaseLock();
    }
    private bool HasLock()
    {
        //ロック済み確認
        return (CommunicationLockedObj == this);
    }
    private bool GetLock()
    {
        // 排他ロックされている場合:エラー
        if (CommunicationLockedObj != null)
        {
            // Fails whenever any instance, this one included, holds the lock.
            return false;
        }

        //ロック
        CommunicationLockedObj = this;

        return true;
    }
    /// <summary>
    /// Only the holder can clear the lock, so destroying an instance that was refused leaves the
    /// running instance's lock in place.
    /// </summary>
    private bool ReleaseLock()
    {
        // ロック済み確認:ロックされているものがない(現時点で、データがおかしくなることはないが、念の為確認)
        if (CommunicationLockedObj != this)
        {
            return false;
        }

        //ロック解除
        CommunicationLockedObj = null;

        return true;
    }
}
