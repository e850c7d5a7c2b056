/*
 * Shows one step of the battle result sequence as a pop-up and tells the manager when that step is
 * done. Initialize picks a creator method from the rendition type it is given. Most creators
 * instantiate a prefab under this object, build settings whose close delegate is OnClosePopUp,
 * configure the pop-up's script and queue it with DRPopUpUtility. OnClosePopUp then shows the next
 * item for the queue-driven types (special clear rewards, achieved missions, quest tips), or calls
 * NextRenditionStart on the manager. The review step uses a yes/no pop-up and may send a network
 * request first. Initialize must run before anything else, because every method relies on the
 * manager and rendition data it stores.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRBattleResultGetRewardRenditionGroup : MonoBehaviour
{
    /// <summary>
    /// One prefab shared by the all-clear, special-condition-open, present and serial-code pop-ups;
    /// CreateClearRewardPopUp fills it differently for each type.
    /// </summary>
    public GameObject RefBattleClearRewardPopUpObj;
    public GameObject RefBattleClearCountRewardPopUpObj;
    public GameObject RefBattleClearTimeRewardPopUpObj;
    public GameObject RefSpecialClearRewardPopUpObj;
    public GameObject RefConditionMissionClearRewardPopUpObj;
    public GameObject RefReleaseNewSortiePartySlotPopUpObj;
    public GameObject RefBestRecordPopUpObj;
    /// <summary>
    /// Used instead of RefBestRecordPopUpObj when the cleared quest is a time attack.
    /// </summary>
    public GameObject RefTimeAttackPopUpObj;
    public GameObject RefVideoPostPopUpObj;
    public GameObject RefTipsPopUpObj;
    public GameObject RefUnlockedFunctionUnitsPopUpObj;

    /// <summary>
    /// Set by Initialize. The quest result data and the unlocked-unit counter are read through this
    /// manager, and it is told when the step ends.
    /// </summary>
    DRBattleResultManager BattleResultManager;
    /// <summary>
    /// Its RenditionTypeID picks the creator in Initialize, and later tells OnClosePopUp whether to
    /// chain another pop-up.
    /// </summary>
    DRBattleResultManager.RenditionData RenditionData;

    /// <summary>
    /// Special clear conditions still to show, one pop-up each in queue order. It is filled only
    /// for GetSpecialClearReward.
    /// </summary>
    Queue<DRData.DRDataQuestClearConditionReward> SpecialClearConditionDataQueue = new Queue<DRData.DRDataQuestClearConditionReward>();

    public void Initialize(DRBattleResultManager manager, DRBattleResultManager.RenditionData renditionData)
    {
        this.BattleResultManager = manager;
        this.RenditionData = renditionData;

        // Reset on every call, so entries left from an earlier call are dropped and the queue
        // stays empty for every other type.
        this.SpecialClearConditionDataQueue = new Queue<DRData.DRDataQuestClearConditionReward>();

        // VideoPost creates nothing here.
        switch (this.RenditionData.RenditionTypeID)
        {
            case DRBattleResultManager.ResultRenditionTypeID.GetAllClearReward:
            case DRBattleResultManager.ResultRenditionTypeID.OpenSpecialClearCondition:
            case DRBattleResultManager.ResultRenditionTypeID.GetPresent:
            case DRBattleResultManager.ResultRenditionTypeID.GetSerialCode:
                this.CreateClearRewardPopUp(this.RenditionData.RenditionTypeID);
                break;
            case DRBattleResultManager.ResultRenditionTypeID.GetClearCountReward:
                this.CreateClearCountRewardPopUp();
                break;
            case DRBattleResultManager.ResultRenditionTypeID.GetSpecialClearReward:
                // The cleared list is copied into the queue before the first pop-up is made. If
                // the list is empty, CreateSpecialClearRewardPopUp ends the step at once.
                this.SpecialClearConditionDataQueue = new Queue<DRData.DRDataQuestClearConditionReward>(this.BattleResultManager.GetNowQuestResultData().ClearedSpecialClearList);
                this.CreateSpecialClearRewardPopUp();
                break;
            case DRBattleResultManager.ResultRenditionTypeID.GetConditionMissionClearReward:
                this.CreateConditionMissionClearRewardPopUp();
                break;
            case DRBattleResultManager.ResultRenditionTypeID.ReleaseNewSortiePartySlot:
                this.CreateReleaseNewSortiePartySlotPopUp();
                break;
            case DRBattleResultManager.ResultRenditionTypeID.BestRecord:
                this.CreateBestRecordPopUp();
                break;
            case DRBattleResultManager.ResultRenditionTypeID.VideoPost:
                break;
            case DRBattleResultManager.ResultRenditionTypeID.QuestTips:
                this.CreateQuestTipsPopUp();
                break;
            case DRBattleResultManager.ResultRenditionTypeID.NonIncentiveReview:
                this.CreateReviewInductionPopUp();
                break;
            case DRBattleResultManager.ResultRenditionTypeID.GetClearTimeReward:
                this.CreateClearTimeRewardPopUp();
                break;
            case DRBattleResultManager.ResultRenditionTypeID.UnlockedFunctions:
                this.CreateUnlockedFunctionsPopUp();
                break;
        }

        // Plays once per Initialize, whatever the type, even when the creator ended the step
        // immediately because its queue was empty.
        SysGame.Sound.PlaySE("SE_UI_GetReward");
    }

    /// <summary>
    /// Hands control back to the manager so it can start the next step of the sequence.
    /// </summary>
    void FinishedRendition()
    {
        this.BattleResultManager.NextRenditionStart();
    }

    void CreateClearRewardPopUp(DRBattleResultManager.ResultRenditionTypeID type)
    {
        GameObject popUpObj = DRUtility.Instantiate(this.RefBattleClearRewardPopUpObj, this.gameObject.transform);
        var popUpSettings = CreatePopUpSettingsData(popUpObj);
        var script = popUpObj.GetComponent<DRBattleResultClearRewardPopUp>();
        script.Settings = popUpSettings;

        // One prefab serves four types; only the data passed to the script differs. Serial code
        // needs no quest result data.
        switch (type)
        {
            case DRBattleResultManager.ResultRenditionTypeID.GetAllClearReward:
                script.SettingQuestGroupClearReward(this.BattleResultManager.GetNowQuestResultData().ClearQuestGroup, this.BattleResultManager.GetNowQuestResultData().QuestAllClearRewards);
                break;
            case DRBattleResultManager.ResultRenditionTypeID.OpenSpecialClearCondition:
                script.SettingOpenSpecialClearCondition(this.BattleResultManager.GetNowQuestResultData().ClearQuest);
                break;
            case DRBattleResultManager.ResultRenditionTypeID.GetPresent:
                script.SettingPresent(this.BattleResultManager.GetNowQuestResultData().GotPresents);
                break;
            case DRBattleResultManager.ResultRenditionTypeID.GetSerialCode:
                script.SettingSerialCode();
                break;
        }

        DRPopUpUtility.Add(popUpSettings);
    }

    void CreateClearCountRewardPopUp()
    {
        GameObject popUpObj = DRUtility.Instantiate(this.RefBattleClearCountRewardPopUpObj, this.gameObject.transform);
        var popUpSettings = CreatePopUpSettingsData(popUpObj);
        var script = popUpObj.GetComponent<DRClearCountRewardConditionPopUp>();
        script.Settings = popUpSettings;

        script.SettingClearCountRewardCondition(this.BattleResultManager.GetNowQuestResultData().ClearQuest, true);
        // These pop-ups are put on the Game priority layer explicitly, unlike the clear reward
        // pop-up above.
        script.SettingPopUpLayer(DRCommonPopUpUIBase.EPriorityLevel.Game);

        DRPopUpUtility.Add(popUpSettings);
    }

    void CreateClearTimeRewardPopUp()
    {
        GameObject popUpObj = DRUtility.Instantiate(this.RefBattleClearTimeRewardPopUpObj, this.gameObject.transform);
        var popUpSettings = CreatePopUpSettingsData(popUpObj);
        var script = popUpObj.GetComponent<DRClearTimeRewardConditionPopUp>();
        script.Settings = popUpSettings;

        script.SettingClearTimeRewardCondition(this.BattleResultManager.GetNowQuestResultData().ClearQuest, true);
        script.SettingPopUpLayer(DRCommonPopUpUIBase.EPriorityLevel.Game);

        DRPopUpUtility.Add(popUpSettings);
    }

    void CreateUnlockedFunctionsPopUp()
    {
        GameObject popUpObj = DRUtility.Instantiate(this.RefUnlockedFunctionUnitsPopUpObj, this.gameObject.transform);
        var popUpSettings = CreatePopUpSettingsData(popUpObj);
        // Overrides the default location of (0, 5) set in CreatePopUpSettingsData.
        popUpSettings.Location = new Vector2(0f, -23f);
        var script = popUpObj.GetComponent<DRBattleResultUnlockedFunctionUnitsPopUp>();
        script.Settings = popUpSettings;

        var unlockedDic = this.BattleResultManager.GetNowQuestResultData().UnlockedFunctionUnits;
        int i = 0;
        // Post-increment: this reads the manager's current index and advances it, so each call
        // picks the next unit. For example, with the counter at 0 the first entry is picked and
        // the counter is left at 1.
        var unlockedFunctionUnitIndex = this.BattleResultManager.UnlockedFunctionUnitIndex++;
        DRData.DRDataPlayerUnitInstance unlockedUnitInstance = null;
        // Walks the dictionary in enumeration order and keeps the key at that position. The index
        // must be below the entry count, otherwise no key is picked and the instance stays null.
        foreach (var unlockedEntry in unlockedDic) {
            if (i == unlockedFunctionUnitIndex) { unlockedUnitInstance = unlockedEntry.Key; }
            i++;
        }
        var prevTrustyRank = DRData.DRDataManager.Instance.TableManager.GetPrevTrustyRank(unlockedUnitInstance.Trusty);
        script.Initialize(unlockedUnitInstance, prevTrustyRank);

        DRPopUpUtility.Add(popUpSettings);
        // Plays the sound again, on top of the one in Initialize.
        SysGame.Sound.PlaySE("SE_UI_GetReward");
    }

    public void CreateSpecialClearRewardPopUp()
    {
        // An empty queue ends the step with no pop-up. This is also how chaining stops when
        // OnClosePopUp finds nothing left.
        if (this.SpecialClearConditionDataQueue.Count <= 0)
        {
            this.FinishedRendition();
            return;
        }

        GameObject popUpObj = DRUtility.Instantiate(this.RefSpecialClearRewardPopUpObj, this.gameObject.transform);
        var popUpSettings = CreatePopUpSettingsData(popUpObj);
        var script = popUpObj.GetComponent<DRClearRewardConditionPopUp>();
        script.Settings = popUpSettings;

        var uiManager = popUpObj.GetComponent<DRClearRewardConditionsUIManager>();
        // Dequeue removes the entry being shown. OnClosePopUp calls this method again while
        // entries remain.
        uiManager.SetClearConditionsData(this.SpecialClearConditionDataQueue.Dequeue(), true);

        DRPopUpUtility.Add(popUpSettings);
    }

    public void CreateConditionMissionClearRewardPopUp()
    {
        // With no achieved missions the step ends immediately. OnClosePopUp comes back here while
        // the list is not empty.
        if (DRTemporaryGameData.Network.AchievedMissionIDs.Count <= 0)
        {
            this.FinishedRendition();
            return;
        }

        // The helper builds the pop-up itself and is given OnClosePopUp as its close callback, so
        // chaining works as it does for the other pop-ups.
        DRCommonUIUtility.CreateAchievementMissionPopUp(this.RefConditionMissionClearRewardPopUpObj, this.gameObject.transform, this.OnClosePopUp, true);
    }

    public void CreateReleaseNewSortiePartySlotPopUp()
    {
        GameObject popUpObj = DRUtility.Instantiate(this.RefReleaseNewSortiePartySlotPopUpObj, this.gameObject.transform);
        var popUpSettings = CreatePopUpSettingsData(popUpObj);
        var script = popUpObj.GetComponent<DRReleaseNewSortiePartySlotPopUp>();
        script.Settings = popUpSettings;

        script.Initialize();

        DRPopUpUtility.Add(popUpSettings);
    }

    public void CreateBestRecordPopUp()
    {
        // This stored record is shown in yellow: for time attack the best before this clear, else
        // the best after it. If it is null, the placeholder dashes are shown instead.
        var beforeClearTime = this.BattleResultManager.GetNowQuestResultData().ClearQuest.TimeAttack ? DRTemporaryGameData.BattleClearResultData.FormerBestRecord : this.BattleResultManager.GetNowQuestResultData().AfterUserInfo.BestRecord;
        var yellowStr = GetRecordTimeStr(beforeClearTime, "[FFFF00]");

        if (this.BattleResultManager.GetNowQuestResultData().ClearQuest.TimeAttack)
        {
            // ClearTime holds ticks and must have a value whenever the quest is a time attack,
            // because .Value is read unchecked.
            var nowClearTime = new System.TimeSpan(DRTemporaryGameData.BattleClearResultData.ClearTime.Value);
            var whiteStr = GetRecordTimeStr(nowClearTime, "[FFFFFF]");

            // A new best requires a former record that is strictly slower. For example, a former
            // 1:30 and a clear of 1:20 give true. An equal time, or no former record, gives false.
            bool isBestRecord = DRTemporaryGameData.BattleClearResultData.FormerBestRecord.HasValue && DRTemporaryGameData.BattleClearResultData.FormerBestRecord.Value > nowClearTime;

            var popUpObj = DRUtility.Instantiate(this.RefTimeAttackPopUpObj, this.gameObject.transform);
            var popUpSettings = CreatePopUpSettingsData(popUpObj);
            var script = popUpObj.GetComponent<DRBattleResultTimeAttackPopUp>();
            script.Settings = popUpSettings;

            script.Initialize(yellowStr, whiteStr, isBestRecord);

            DRPopUpUtility.Add(popUpSettings);
        }
        else
        {
            var popUpObj = DRUtility.Instantiate(this.RefBestRecordPopUpObj, this.gameObject.transform);
            var popUpSettings = CreatePopUpSettingsData(popUpObj);
            var script = popUpObj.GetComponent<DRBattleResultBestRecordPopUp>();
            script.Settings = popUpSettings;

            script.Initialize(yellowStr);

            DRPopUpUtility.Add(popUpSettings);
        }
    }

    public void CreateQuestTipsPopUp()
    {
        // The queue holds one URL per tips pop-up and each call consumes one. An empty queue ends
        // the step.
        if (DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Count <= 0)
        {
            this.FinishedRendition();
            return;
        }

        DRWebViewSceneController.CreateWebViewPopUp(DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Dequeue()
                                                  , string.Empty
                                                  , this.RefTipsPopUpObj
                                                  , this.gameObject.transform
                                                  , true
                                                  , this.OnClosePopUp
                                                  , DRCommonPopUpUIBase.EPriorityLevel.Game
                                                  );
    }

    /// <summary>
    /// Carries the button choice from the click handler to the close handler, since the close
    /// callback gets no button information.
    /// </summary>
    bool IsStoreReview;

    public void CreateReviewInductionPopUp()
    {
        // Cleared so a Yes from an earlier review pop-up cannot carry over.
        this.IsStoreReview = false;

        var popUpSettings = DRPopUpUtility.CreateYesNoPopupNotAdd(
            this.BattleResultManager.GetNowQuestResultData().ClearQuest.ReviewTitle
          , this.BattleResultManager.GetNowQuestResultData().ClearQuest.ReviewDescription.Replace("\\n", "\n")
          , this.OnStoreReviewCheckPopUpClick
          , this.OnStoreReviewCheckPopUpClose
          , DRCommonPopUpUIBase.EBackKeyButtonType.Button2
          );

        popUpSettings.MessageSize = 23;
        popUpSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;

        DRPopUpUtility.Add(popUpSettings);
    }

    /// <summary>
    /// Only Button1 sets the flag. The pop-up is closed for every button, and the choice is acted
    /// on in OnStoreReviewCheckPopUpClose.
    /// </summary>
    void OnStoreReviewCheckPopUpClick(DRCommonPopUpFrameBase popup, DRCommonPopUpUIBase.EButtonType buttonType)
    {
        if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
        {
            this.IsStoreReview = true;
        }
        popup.Close();
    }

    /// <summary>
    /// No: the step ends through OnClosePopUp. Yes: a PutUserReviewVersion request is sent, and on
    /// that branch the step ends only through the success callback.
    /// </summary>
    void OnStoreReviewCheckPopUpClose()
    {
        if (!this.IsStoreReview)
        {
            this.OnClosePopUp();
        }
        else
        {
            var network = new DRNetworkEventFailed();
            network.OnSuccess = this.OnSuccessStoreReviewCommunication;
            var cm = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserReviewVersion, false, false) as DRPutUserReviewVersionNetworkCtrl;
            cm.Init(network);
        }
    }

    /// <summary>
    /// The store page is opened only after the request succeeds, and then the step ends.
    /// </summary>
    void OnSuccessStoreReviewCommunication()
    {
        DRCommonUIUtility.OpenStoreReviewPage();
        this.OnClosePopUp();
    }
    
    /// <summary>
    /// Builds the shared settings from the defaults: the panel comes from the instance's UIPanel,
    /// it is not centered and sits at (0, 5). OnClosePopUp is the close delegate, so closing any of
    /// these pop-ups drives the chaining.
    /// </summary>
    DRPopUpOriginalBox.Settings CreatePopUpSettingsData(GameObject popUpObj)
    {
        var popUpSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();

        popUpSettings.Panel = popUpObj.GetComponent<UIPanel>();
        popUpSettings.CenterPanel = false;
        popUpSettings.Location = new Vector2(0f, 5f);
        popUpSettings.OnCloseDelegate = this.OnClosePopUp;

        return popUpSettings;
    }

    /// <summary>
    /// Each branch applies only to its own type and only while its source still has items. For
    /// example, GetSpecialClearReward with two entries queued shows the next one, and with none
    /// left the step finishes.
    /// </summary>
    void OnClosePopUp()
    {
        if (this.RenditionData.RenditionTypeID == DRBattleResultManager.ResultRenditionTypeID.GetSpecialClearReward && this.SpecialClearConditionDataQueue.Count > 0)
        {
            this.CreateSpecialClearRewardPopUp();
        }
        else if (this.RenditionData.RenditionTypeID == DRBattleResultManager.ResultRenditionTypeID.GetConditionMissionClearReward && DRTemporaryGameData.Network.AchievedMissionIDs.Count > 0)
        {
            this.CreateConditionMissionClearRewardPopUp();
        }
        else if (this.RenditionData.RenditionTypeID == DRBattleResultManager.ResultRenditionTypeID.QuestTips && DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Count > 0)
        {
            this.CreateQuestTipsPopUp();
        }
        else
        {
            this.FinishedRendition();
        }
    }

    /// <summary>
    /// Formats a record as hour : min : sec inside the color markup. Null gives the placeholder "-
    /// - : - - : - - - -", so the parts are overwritten only when a value exists.
    /// </summary>
    string GetRecordTimeStr(System.TimeSpan? timeSpan, string color = "[FFFFFF]")
    {
        string hour = "- -", min = "- -", sec = "- - - -";

        if (timeSpan.HasValue)
        {
            DRCommonUIUtility.ConvertTimeRecordToString(timeSpan.Value, out hour, out min, out sec, 4);
        }

        return "[c]" + color + hour + " : " + min + " : " + sec + "[-][/c]";
    }
}
