/*
 * Drives the home screen's top menu: on scene start it sizes the bar, dims or enables buttons,
 * sets badges from game data and saved player prefs, then runs a chain of startup popups. The
 * chain shows queued event-topic web views one after another, then achievement mission popups
 * while any remain, then the guerrilla quest notice at most once per saved day. Button handlers
 * open the notice or event popups, the ranking page, or fetch data from the server before
 * switching to the gift box or mission scene. Player prefs keys remember the newest seen event
 * start, the last splash date and the last guerrilla notice day.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class DRHomeUpsideMenuManager : MonoBehaviour
{
    public UISprite RefMenuBackgroundSprite;

    public GameObject RefNoticeButtonObj;
    public UISprite RefNoticeIconSprite;

    public GameObject RefEventButtonObj;
    public GameObject RefEventBadgeIconObj;
    public UISprite RefEventIconSprite;

    public GameObject RefGiftBoxButtonObj;
    public GameObject RefGiftBoxBadgeIconObj;
    public UISprite RefGiftBoxIconSprite;

    public GameObject RefRankingButtonObj;

    public GameObject RefNoticePopUpObj;
    public GameObject RefEventPopUpObj;
    public GameObject RefGiftBoxPopUpObj;
    public GameObject RefMainQuestBadgeIconObj;
    public GameObject RefSpecialQuestBadgeIconObj;
    public GameObject RefItemRecipeBadgeIconObj;
    public GameObject RefMissionBadgeIconObj;
    public GameObject RefFirstTipsPopUpObj;
    public GameObject RefAchievementMissionPopUpObj;
    public GameObject RefGuerrillaNoticePopUpObj;
    public GameObject RefLobiCommunityButtonObj;
    public GameObject RefShopButtonObj;

    /// <summary>
    /// Target chosen inside the event popup, read back when that popup closes.
    /// </summary>
    private string WebPageURL = string.Empty;
    /// <summary>
    /// Startup web view popups, consumed from the front by CreateWebViewPopUp.
    /// </summary>
    private List<WebViewPopUpData> WebViewPopUpDataList = new List<WebViewPopUpData>();

    private enum WebViewPopUpType
    {
        ComeBack,
        Campaign
    }

    /// <summary>
    /// The queue is cleared before CheckActiveStartEvent fills it, and CreateWebViewPopUp starts
    /// consuming it only after that.
    /// </summary>
    private void OnStartScene()
    {
        this.WebPageURL = string.Empty;

        this.Initialize();

        this.CheckEventDataNum();
        this.CheckGiftBoxItemNum();
        this.CheckMainQuestBadge();
        this.CheckSpecialQuestBadge();
        this.CheckItemRecipeBadge();
        this.CheckMissionBadge();

        this.WebViewPopUpDataList.Clear();
        this.CheckActiveStartEvent();
        this.CreateWebViewPopUp();

        DRGlobalCalculateManager.Inst.StartPreCheckFileterUnits();

        // The shop button is hidden while payment is disabled in the user parameters.
        if (DRData.DRDataManager.Instance.ParameterManager.UserParameters.DisablePayment)
        {
            RefShopButtonObj.SetActive(false);
        }
        else
        {
            RefShopButtonObj.SetActive(true);
        }
    }

    public void OnAnnouncementPopUpButtonClick()
    {
        DRWebViewSceneController.CreateWebViewPopUp(DRCommonUIUtility.AnnouncementsPageUrl, Localization.Get("Common_Notice"), this.RefNoticePopUpObj, base.gameObject.transform);
    }

    public void OnEventPopUpButtonClick()
    {
        // Records the newest active event start before the popup opens, so the stored date
        // reflects what the player has now seen.
        this.SaveNewEventDate();

        GameObject PopUpObj = DRUtility.Instantiate(RefEventPopUpObj, base.gameObject.transform);

        DRPopUpAttachmentBox.Settings PopUpSettings = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();
        DRCommonPopUpUIBase.OnCloseDelegateType OnCloseDelegate;
        // On close, routes by the chosen value: empty does nothing; a value containing "http"
        // opens the browser or the in-app web view depending on the action type; a value
        // containing "GachaTopScene" opens the gacha scene; anything else is used as a scene name.
        OnCloseDelegate = delegate()
        {
            this.WebPageURL = PopUpObj.GetComponent<DREventInformationManager>().WebPageURL;
            DRData.EHomeEventActionType actionType = PopUpObj.GetComponent<DREventInformationManager>().EventActionType;  
            
            if (!string.IsNullOrEmpty(this.WebPageURL))
            {
                if (WebPageURL.Contains("http"))
                {
                    if ( actionType == DRData.EHomeEventActionType.OpenUrlByBrowser)
                    {
                        //compliance対応　ブラウザを起動
                        DRHomeTopEventBannerData.OpenUrlByBrowser(WebPageURL);
                    }
                    else
                    {  
                        DRWebViewSceneController.OpenWebViewScene(this.WebPageURL, Localization.Get("Event_Information"), true);
                    }
                }
                else if (this.WebPageURL.Contains("GachaTopScene"))
                {         
                    //ガチャ系(TOPへスキップする処理の場合のみ)
                    if (this.WebPageURL.Equals("GachaTopScene_1"))
                    {
                        
                        DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex  = 0;
                        DRTemporaryGameData.GachaTopData.IsForcingSelectGachaIndex = true;
                    }
                    else if (this.WebPageURL.Equals("GachaTopScene_2"))
                    {
                        DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex  = 1;
                        DRTemporaryGameData.GachaTopData.IsForcingSelectGachaIndex = true;
                    }
                    else if (this.WebPageURL.Equals("GachaTopScene_3"))
                    {
                        DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = 3;
                        DRTemporaryGameData.GachaTopData.IsForcingSelectGachaIndex = true;
                    }
                    
                    DRCommonUIUtility.ChangeScene("GachaTopScene");
                }
                else
                {
                    DRCommonUIUtility.ChangeScene(this.WebPageURL);
                }
            }
        };

        PopUpSettings.Panel = PopUpObj.GetComponent<UIPanel>();
        PopUpSettings.CenterPanel = false;
        PopUpSettings.CenterX = true;
        PopUpSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
        PopUpSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        PopUpSettings.Button1Text = Localization.Get("Common_Close");
        PopUpSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
        PopUpSettings.SizeOverride = new Vector2(593f, 901f);
        PopUpSettings.PanelPadding = new Vector4(30f, 70f, 30f, 30f);
        PopUpSettings.ButtonPadding = new Vector4(42f, 0f, 42f, 28f);
        PopUpSettings.OnCloseDelegate = OnCloseDelegate;

        // The popup's manager keeps the settings, and its WebPageURL and EventActionType are read
        // in the close delegate above.
        DREventInformationManager manager = PopUpObj.GetComponent<DREventInformationManager>();
        manager.Settings = PopUpSettings;

        DRPopUpUtility.Add(PopUpSettings);
    }

    public void OnGiftPopUpButtonClick()
    {
        // When CheckDateChange returns true, nothing is requested.
        if (DRDateChangeCheck.Inst.CheckDateChange()) return;

        // The scene only changes in OnSuccessGiftBox, after the presents have been fetched.
        DRGetUserPresentsNetworkCtrl Sender = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetUserPresents, false, false) as DRGetUserPresentsNetworkCtrl;
        DRNetworkEventDefault Event = new DRNetworkEventDefault();
        Event.OnSuccess = OnSuccessGiftBox;

        Sender.Init(Event);
    }

    public void OnRankingButtonClick()
    {
        DRWebViewSceneController.OpenWebViewScene(DRData.DRDataManager.Instance.ParameterManager.QuestParameters.TimeAttackRankingUrl, Localization.Get("Common_Ranking"));
    }

    public void OnMissionButtonClick()
    {
        if (DRDateChangeCheck.Inst.CheckDateChange()) return;

        DRGetUserMissionNetworkCtrl Sender = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetUserMission, false, false) as DRGetUserMissionNetworkCtrl;
        DRNetworkEventDefault Event = new DRNetworkEventDefault();
        Event.OnSuccess = OnSuccessMission;

        Sender.Init(Event);
    }

    private void Initialize()
    {
        // The community button is always hidden here.
        this.RefLobiCommunityButtonObj.SetActive(false);

        // The background is 383 wide when the ranking button is shown and 293 otherwise.
        this.RefMenuBackgroundSprite.width = DRData.DRDataManager.Instance.ParameterManager.QuestParameters.IsEnableTimeAttackRankingURL() ? 383 : 293;
        this.RefRankingButtonObj.SetActive(DRData.DRDataManager.Instance.ParameterManager.QuestParameters.IsEnableTimeAttackRankingURL());
    }

    private void CheckEventDataNum()
    {
        // With no active events the icon is drawn at half brightness and the collider is disabled,
        // so the button cannot be tapped.
        if (DRData.DRDataManager.Instance.MiscManager.GetActiveEvents().Count >= 1)
        {
            this.RefEventIconSprite.color = new Color(1f, 1f, 1f, 1f);
            this.RefEventButtonObj.collider2D.enabled = true;
        }
        else
        {
            this.RefEventIconSprite.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            this.RefEventButtonObj.collider2D.enabled = false;
        }
    }

    private void CheckGiftBoxItemNum()
    {

        // The badge shows when any of the present, yell or serial code counters is positive.
        RefGiftBoxBadgeIconObj.SetActive(DRTemporaryGameData.Network.PresentCount > 0 ||
                                          DRTemporaryGameData.Network.YellCount > 0 ||
                                          DRTemporaryGameData.Network.SerialCodeCount > 0);
    }

    /// <summary>
    /// The first call stores the newest active event start; later calls move the stored date
    /// forward only when an event started after it.
    /// </summary>
    private void SaveNewEventDate()
    {
        if (!DRPlayerPrefs.HasKey(DRCommonUIUtility.NewBadgeEventDateSaveKey))
        {
            // With no key and no active events, nothing is saved.
            if (DRData.DRDataManager.Instance.MiscManager.GetActiveEvents().Count <= 0) return;

            List<DRData.DRDataEvent> eventList = new List<DRData.DRDataEvent>(DRData.DRDataManager.Instance.MiscManager.GetActiveEvents().OrderByDescending(EventData => EventData.GetStartDate()).ToArray());
            DateTime maxDate = eventList[0].GetStartDate();

            DRPlayerPrefs.SetString(DRCommonUIUtility.NewBadgeEventDateSaveKey, maxDate.ToString());

            return;
        }

        // The saved value was written with DateTime.ToString and is read back with
        // DateTime.TryParse, so both depend on the same culture settings.
        DateTime SaveEventDateTime;
        if (!DateTime.TryParse(DRPlayerPrefs.GetString(DRCommonUIUtility.NewBadgeEventDateSaveKey), out SaveEventDateTime))
        {
            // A value that no longer parses under the current culture is stored again from scratch.
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.NewBadgeEventDateSaveKey);
            // After DeleteKey, HasKey is false, so this call takes the first-time branch and does
            // not recurse again.
            this.SaveNewEventDate();
            return;
        }

        // The newest active event that started after the saved date.
        DRData.DRDataEvent newEventData = DRData.DRDataManager.Instance.MiscManager.GetActiveEvents().OrderByDescending(EventData => EventData.GetStartDate()).ToList().Find(EventData => EventData.GetStartDate() > SaveEventDateTime);

        // If no event is newer than the stored date, the stored value is left unchanged.
        if (newEventData != null)
        {
            DRPlayerPrefs.SetString(DRCommonUIUtility.NewBadgeEventDateSaveKey, newEventData.GetStartDate().ToString());
        }
    }

    private void CheckMainQuestBadge()
    {
        List<DRData.DRDataQuestGroup> mainQuestGroupList = new List<DRData.DRDataQuestGroup>(DRData.DRDataManager.Instance.QuestManager.GetActiveMainQuestGroupList());

        bool isBadge = false;

        for (int i = 0; i < mainQuestGroupList.Count; i++)
        {
            if (mainQuestGroupList[i].Status != DRData.EQuestStatus.New) continue;

            isBadge = true;
            break;
        }
    }

    private void CheckSpecialQuestBadge()
    {
        List<DRData.DRDataQuestGroup> specialQuestGroupList = new List<DRData.DRDataQuestGroup>(DRData.DRDataManager.Instance.QuestManager.GetActiveSpecialQuestGroupList());

        bool isBadge = false;

        for (int i = 0; i < specialQuestGroupList.Count; i++)
        {
            DRData.DRDataQuestGroup questGroup = specialQuestGroupList[i];

            if (questGroup.Status != DRData.EQuestStatus.New) continue;

            if (questGroup.OrderNumber <= DRData.DRDataQuestGroup.SPECIAL_QUEST_REGULARS) continue;

            isBadge = true;
            break;
        }
    }

    private void CheckItemRecipeBadge()
    {
        List<DRData.DRDataBattleItemRecipeOwned> battleItemRecipeOwnedList = new List<DRData.DRDataBattleItemRecipeOwned>(DRData.DRDataManager.Instance.BattleItemManager.GetSortedBattleItemRecipeOwnedList());

        bool isNew = false;

        for (int i = 0; i < battleItemRecipeOwnedList.Count; i++)
        {
            if (!battleItemRecipeOwnedList[i].IsNew) continue;

            isNew = true;
            break;
        }

        // SetActive is called only when the state actually changes.
        if (RefItemRecipeBadgeIconObj.activeSelf != isNew)
        {
            RefItemRecipeBadgeIconObj.SetActive(isNew);
        }
    }

    private void CheckMissionBadge()
    {
        List<DRData.DRDataMissionStatus> missionStatusList = DRData.DRDataManager.Instance.EconomyManager.GetMissionStatuses();

        bool isNew = false;

        for (int i = 0; i < missionStatusList.Count; i++)
        {
            // Daily missions never light the badge.
            if (missionStatusList[i].Mission.Term != DRData.EMissionTermType.Daily
                && missionStatusList[i].IsNew)
            {
                isNew = true;
                break;
            }
        }

        // Treasure sets are checked only when no mission qualified; only sets with at least one
        // collected treasure count, and they light the badge when new or when a completion reward
        // is available.
        if (!isNew)
        {
            var treasureSetList = new List<DRData.DRDataTreasureSet>(DRData.DRDataManager.Instance.EconomyManager.TreasureSetDict.Values);
            treasureSetList = treasureSetList.FindAll(data => (data.TreasureList.Find(treasure => treasure.Collected == true) != null));
            for (int i = 0; i < treasureSetList.Count; i++)
            {
                if (treasureSetList[i].IsNew || treasureSetList[i].Status == DRData.DRDataTreasureSet.EStatus.CompleteRewardAvailable)
                {
                    isNew = true;
                    break;
                }
            }
        }

        if (RefMissionBadgeIconObj.activeSelf != isNew)
        {
            RefMissionBadgeIconObj.SetActive(isNew);
        }
    }

    private void CheckActiveStartEvent()
    {
        List<DRData.DRDataEventTopics> eventTopicList = new List<DRData.DRDataEventTopics>(DRData.DRDataManager.Instance.MiscManager.GetActiveEventTopics());

        // A missing key gives an empty string, TryParse fails, isSave is false, and no topic is
        // skipped by date.
        string lastEventStartSplashDateString = DRPlayerPrefs.HasKey(DRCommonUIUtility.LastEventStartSplashDateSaveKey) ? DRPlayerPrefs.GetString(DRCommonUIUtility.LastEventStartSplashDateSaveKey) : string.Empty;

        int popUpCount = 0;

        DateTime lastEventStartSplashDate;
        bool isSave = DateTime.TryParse(lastEventStartSplashDateString, out lastEventStartSplashDate);

        WebViewPopUpData popUpData = null;

        for (int i = 0; i < eventTopicList.Count; i++)
        {
            // Topics for which IsAvailable returns true for the last splash date are skipped.
            if (isSave && eventTopicList[i].IsAvailable(lastEventStartSplashDate)) continue;

            // Tutorial topics are queued only while the first-home-tips key exists, and that key
            // is deleted below, so they are queued on that run only.
            if (eventTopicList[i].IsTutorial && !DRPlayerPrefs.HasKey(DRCommonUIUtility.ViewFirstHomeTipsSaveKey)) continue;

            popUpData = new WebViewPopUpData();
            popUpData.Title = eventTopicList[i].Title;
            popUpData.Url = eventTopicList[i].URL;
            this.WebViewPopUpDataList.Add(popUpData);

            ++popUpCount;
        }

        if (DRPlayerPrefs.HasKey(DRCommonUIUtility.ViewFirstHomeTipsSaveKey))
        {
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.ViewFirstHomeTipsSaveKey);
        }

        // The splash date is set to the current server time on every run, whether or not anything
        // was queued.
        DRPlayerPrefs.SetString(DRCommonUIUtility.LastEventStartSplashDateSaveKey, DRServerTime.Time.ToString());
    }

    /// <summary>
    /// Shows the front entry and passes itself as the callback, so the chain walks the queue and,
    /// once it is empty, moves on to the achievement popups.
    /// </summary>
    private void CreateWebViewPopUp()
    {
        if (this.WebViewPopUpDataList.Count <= 0)
        {
            this.CreateAchievementMissionPopUp();
            return;
        }

        DRWebViewSceneController.CreateWebViewPopUp(this.WebViewPopUpDataList[0].Url, this.WebViewPopUpDataList[0].Title, this.RefNoticePopUpObj, base.gameObject.transform, true, CreateWebViewPopUp);

        this.WebViewPopUpDataList.RemoveAt(0);
    }

    private void CreateAchievementMissionPopUp()
    {
        // With no achieved mission IDs left, the chain moves on to the guerrilla notice; otherwise
        // another popup is shown with this method as its callback.
        if (DRTemporaryGameData.Network.AchievedMissionIDs.Count <= 0)
        {
            this.CheckGuerrillaNotice();
            return;
        }

        DRCommonUIUtility.CreateAchievementMissionPopUp(this.RefAchievementMissionPopUpObj, base.gameObject.transform, CreateAchievementMissionPopUp);
    }

    private void CheckGuerrillaNotice()
    {
        // The notice is never shown before the tutorial is finished.
        if (!DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial) return;

        if (DRPlayerPrefs.HasKey(DRCommonUIUtility.LastDataGuerrillaNoticeSaveKey))
        {
            string nowNoticeData = DRPlayerPrefs.GetString(DRCommonUIUtility.LastDataGuerrillaNoticeSaveKey);
            DateTime currentTime = DRServerTime.Time;
            // The stored value was written with the same "yyyyMMdd" format at the end of this
            // method.
            DateTime preTime = DateTime.ParseExact(nowNoticeData, "yyyyMMdd", null);

            int year = preTime.Year;
            int month = preTime.Month;
            int day = preTime.Day;

            // The notice is skipped when the current year, month and day are each no greater than
            // the saved ones.
            if (currentTime.Year <= year
                && currentTime.Month <= month
                && currentTime.Day <= day)
            {
                return;
            }
        }

        DRData.DRScheduledQuest guerrillaSchedule = DRData.DRDataManager.Instance.QuestManager.GetTodayGuerrillaSchedule();

        // With no guerrilla schedule today, no popup is shown and no date is saved.
        if (guerrillaSchedule.ScheduleList.Count <= 0) return;

        GameObject PopUpObj = DRUtility.Instantiate(RefGuerrillaNoticePopUpObj, base.gameObject.transform);

        DRPopUpOriginalBox.Settings PopUpSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        PopUpSettings.Panel = PopUpObj.GetComponent<UIPanel>();
        PopUpSettings.CenterPanel = false;
        PopUpSettings.Location = new Vector2(0f, 5f);

        DRGuerrillaNoticePopUp manager = PopUpObj.GetComponent<DRGuerrillaNoticePopUp>();
        manager.Settings = PopUpSettings;

        DRPopUpUtility.Add(PopUpSettings);

        // Saving today's server date lets the check above suppress the notice on later starts.
        DRPlayerPrefs.SetString(DRCommonUIUtility.LastDataGuerrillaNoticeSaveKey, DRServerTime.Time.ToString("yyyyMMdd"));
    }

    #region コールバック

    private void OnSuccessGiftBox()
    {
        DRCommonUIUtility.ChangeScene("PresentBoxScene");
    }

    private void OnSuccessMission()
    {
        DRCommonUIUtility.ChangeScene("MissionScene");
    }

    #endregion


    /// <summary>
    /// Title and URL of one queued startup web view popup.
    /// </summary>
    private class WebViewPopUpData
    {
        public string Title = string.Empty;
        public string Url = string.Empty;
    }
}
