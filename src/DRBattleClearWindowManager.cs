using UnityEngine;
using System;
using System.Collections.Generic;
using DRData;

public class DRBattleClearWindowManager : MonoBehaviour
{
    public TweenScale           RefWindowTweenScale;
    public GameObject           RefTextPrefab;
    private const float         NextTime = 1.5f;

    private float               LocalTime;
    private bool                IsStart;

    // クリアボタンを押したときにどのシーンに移行するかを表す。
    private bool IsUseGateQuestVideoPost = false;
    private string BeforeQuestName = string.Empty;
    public GameObject RefVideoPostPopUpObj = null;

    void Update()
    {
        if (NextTime > LocalTime)
        {
            LocalTime += Time.deltaTime;
        }
        else if (!IsStart)
        {
            IsStart = true;

            RefTextPrefab.SetActive(true);
        }
    }

    void OnEnable()
    {
        RefWindowTweenScale.ResetToBeginning();
        RefWindowTweenScale.enabled = true;
        RefWindowTweenScale.Play(true);
        LocalTime = 0;
        IsStart = false;
        RefTextPrefab.SetActive(false);
    }

    void OnStartScene()
    {
    }

    //モバ対応：別クエストに移行するためここにクリアボタンを押したときの挙動を記載
    public void OnClearButtonClick()
    {
        if (!IsStart) return;
        DRPutQuestResultNetworkCtrl refNetCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutQuestResult, false, false) as DRPutQuestResultNetworkCtrl;

        ///// リザルトデータ作成 /////
        // ユニットIDリスト
        List<long> unitIDList = new List<long>();
        for (int i = 0; i < DRPlayerManager.Inst.GetUnitDataList.Count; i++)
        {
            unitIDList.Add(DRPlayerManager.Inst.GetUnitDataList[i].UnitData.ID);
        }

        DRTemporaryGameData.BattleClearResultData.ClearData = null;
        DRTemporaryGameData.BattleClearResultData.ClearTime = 0;
        DRTemporaryGameData.BattleClearResultData.FormerBestRecord = null;

        //リザルトの種類の宣言
        DRPutQuestResultNetworkCtrl.ResultType resultType = DRPutQuestResultNetworkCtrl.ResultType.Clear;

        // ドロップユニット保存処理
        DRPlayerManager.Inst.GetBattleDrop.SortBattleDropList();

        var currentQuest = DRDataManager.Instance.QuestManager.PlayerCurrentQuest;
        long questID = (currentQuest != null) ? currentQuest.Quest.ID : 1;

        IsUseGateQuestVideoPost = false;

        long? dataClearTime = DRBattleStopwatchManager.Inst.GetPaintedTicks();
        DRTemporaryGameData.BattleClearResultData.ClearTime = dataClearTime;
        if (currentQuest != null)
            DRTemporaryGameData.BattleClearResultData.FormerBestRecord = currentQuest.Quest.BestRecord;
        if (currentQuest != null && currentQuest.Group.Type == EQuestType.Gate)
        {
            BeforeQuestName = DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest.Name;

            DRNetworkEventDefault eventBase = new DRNetworkEventDefault();
            eventBase.OnSuccess = OnGateQuestResultSuccess;
            refNetCtrl.Init(questID, DRPlayerManager.Inst.RefMoney, dataClearTime, DRBattleUtility.Inst.SpecialClearConditionManager.GetSucceedSpecialClearConditionIDs(),
                  resultType, DRPlayerManager.Inst.GetBattleDrop.GetBattleDropList, DRBattleItemManager.Inst.GetInformationOfUsedItems(), eventBase);
        }
        else
        {
            DRNetworkEvent<DRPutQuestResultNetworkData> eventData = new DRNetworkEvent<DRPutQuestResultNetworkData>();
            eventData.OnSuccess = OnQuestResultSuccess;
            refNetCtrl.Init(questID, DRPlayerManager.Inst.RefMoney, dataClearTime, DRBattleUtility.Inst.SpecialClearConditionManager.GetSucceedSpecialClearConditionIDs(),
                   resultType, DRPlayerManager.Inst.GetBattleDrop.GetBattleDropList, DRBattleItemManager.Inst.GetInformationOfUsedItems(), eventData);
        }
    }

    private void OnQuestResultSuccess(DRPutQuestResultNetworkData resultData)
    {
        DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(false);
        DRTemporaryGameData.BattleClearResultData.ClearData = resultData;

        // Check wether clear-talk exists (none without a current quest)
        var currentQuest = DRDataManager.Instance.QuestManager.PlayerCurrentQuest;
        DRDataTalk clearTalk  = (currentQuest != null) ? DRDataManager.Instance.TalkManager.GetTalk(ETalkPurposeType.AfterBattle, currentQuest.Route.ID) : null;
        bool       isShowTalk = (clearTalk != null) && (clearTalk.TalkTimelineList != null) && (clearTalk.TalkTimelineList.Count != 0) && (DRTalkSystemPlayerPrefs.HasKeyValue(DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest.ID, clearTalk.TalkManagedID) != true);

        // Move to appropriate scene
        if (isShowTalk == true){
            DRCommonUIUtility.ChangeScene("AfterBattleTalkScene");
        }else{
            DRCommonUIUtility.ChangeScene(DRCommonUIUtility.BattleResultSceneName);
        }
    }

    /// <summary>
    /// クエストを終了するイベント。シーン・ポップアップ処理を行い、再生後シーン遷移を行う。
    /// </summary>
    void OnGateQuestResultSuccess()
    {
        DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(false);
        DRCommonUIUtility.RegisterLocalNotification();

        if (IsUseGateQuestVideoPost == true)
           return;
        else
            FinishGateQuestBattle();
    }

    #if UNITY_EDITOR
    private void OnQuestGoEditButtonClick()
    {
        FinishGateQuestBattle();
    }
    #endif
    
    private void FinishGateQuestBattle()
    {
        DRUtility.UnloadUnusedAssets();
        string sceneName = (!string.IsNullOrEmpty(DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName)) ? DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName : "MainQuestCategoryScene";

        bool isFriendBattle = false;
        bool isFriend = false;
        for (var i = 0; i < DRDataManager.Instance.UserManager.FriendRequestIncomingList.Count; i++){
            if (DRTemporaryGameData.DRHelperSelectData.SelectPlayerData.ID != DRDataManager.Instance.UserManager.FriendRequestIncomingList[i].Player.ID) continue;
            isFriend = true;
            break;
        }

        isFriendBattle = (!DRTemporaryGameData.DRHelperSelectData.SelectPlayerIsFriend) && (!isFriend);
        if(isFriendBattle == true){
            sceneName = "BattleResultFriendScene";
        }
        
        DRCommonUIUtility.ChangeScene(sceneName);
    }
}
