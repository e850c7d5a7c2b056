/*
 * Handles the home screen's other top buttons. The event list button first moves the saved
 * New-badge date forward, then opens an event information popup. That popup's close callback reads
 * the link and action it left behind and routes to a browser, a web view, the gacha top scene with
 * a preset tab, or the scene named by the link. On scene start it shows the achievement mission
 * popup when achieved mission IDs are waiting, and on scene finish it resets the scroll view.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 他のトップボタンを管理するクラス
/// </summary>
public class DROtherTopButtonManager : MonoBehaviour
{
    //========================================================================================================
    #region 変数

    public GameObject RefAchievementMissionPopUpObj = null;

    /// <summary>
    /// スクロールビュー
    /// </summary>
    [SerializeField] private UIScrollView _scrollView = null;

    /// <summary>
    /// イベント一覧ポップアップのプレハブ
    /// </summary>
    [SerializeField] private GameObject RefEventPopUpObj = null;

    /// <summary>
    /// 外部ページリンクURL
    /// </summary>
    private string WebPageURL = String.Empty;
    #endregion
    //========================================================================================================

    //========================================================================================================
    #region 関数

    // シーンが開始したら
    void OnStartScene()
    {
        this.CreateAchievementMissionPopUp();
    }

    /// <summary>
    /// シーンが終わる時
    /// </summary>
    void OnFinishScene()
    {
        // Resetting on finish puts the list back at its start position.
        _scrollView.ResetPosition();
    }

    /// <summary>
    /// 更新日時をＰｌｙｅｒＰｒｅｆｓに保存
    /// </summary>
    void SaveNewEventDate()
    {
        // The saved key holds the start date used by the New badge.
        // A saved text that is not a readable date is stored again from scratch, as with no key.
        DateTime SaveEventDateTime;
        if (DRPlayerPrefs.HasKey(DRCommonUIUtility.NewBadgeEventDateSaveKey) && DateTime.TryParse(DRPlayerPrefs.GetString(DRCommonUIUtility.NewBadgeEventDateSaveKey), out SaveEventDateTime)) {
            // Find returns the newest active event that started after the saved date.
            DRData.DRDataEvent FoundEventData = DRData.DRDataManager.Instance.MiscManager.GetActiveEvents().OrderByDescending((DRData.DRDataEvent EventData) => EventData.GetStartDate()).ToList().Find((DRData.DRDataEvent EventData) => {
                return EventData.GetStartDate() > SaveEventDateTime;
            });
            // When no active event is newer than the saved date, the stored value stays as it is;
            // e.g. saved 5 with events starting 3, 7 and 9 sorts to 9, 7, 3, Find returns 9, and 9
            // is saved.
            if (FoundEventData != null) {
                DRPlayerPrefs.SetString(DRCommonUIUtility.NewBadgeEventDateSaveKey, FoundEventData.GetStartDate().ToString());
            }
        }
        else {
            // With no key and no active events nothing is saved, so the key stays absent.
            if (DRData.DRDataManager.Instance.MiscManager.GetActiveEvents().Count > 0) {
                List<DRData.DRDataEvent> NewEventList = new List<DRData.DRDataEvent>(DRData.DRDataManager.Instance.MiscManager.GetActiveEvents().OrderByDescending((DRData.DRDataEvent EventData) => {
                    return EventData.GetStartDate();
                }).ToArray());
                // After the descending sort, index 0 holds the latest start date.
                DateTime NewEvnetDateTime = NewEventList[0].GetStartDate();
                DRPlayerPrefs.SetString(DRCommonUIUtility.NewBadgeEventDateSaveKey, NewEvnetDateTime.ToString());
            }
        }
    }

    /// <summary>
    /// インフォメーションポップアップ表示
    /// </summary>
    public void OnEventPopUpButtonClick()
    {
        //New表記の更新
        this.SaveNewEventDate();

        // The popup is created under this object and captured by the close callback, which reads
        // its result only after it has closed.
        GameObject PopUpObj = DRUtility.Instantiate(this.RefEventPopUpObj, this.gameObject.transform);

        DRPopUpAttachmentBox.Settings settings = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();

        // ポップアップ消えたとき
        DRCommonPopUpUIBase.OnCloseDelegateType OnCloseDelegate = () =>
        {
            // WebPageURL is read after the popup closes, so it holds whatever the event
            // information component set while open; an empty value ends here with no navigation.
            WebPageURL = PopUpObj.GetComponent<DREventInformationManager>().WebPageURL;
            DRData.EHomeEventActionType EventActionType = PopUpObj.GetComponent<DREventInformationManager>().EventActionType;
            if (string.IsNullOrEmpty(WebPageURL)) {
                return;
            }
            else if (WebPageURL.Contains("http")) {
                // Only the OpenUrlByBrowser action leaves for the browser; every other action
                // shows the page in the in-app web view.
                if (EventActionType == DRData.EHomeEventActionType.OpenUrlByBrowser) {
                    DRHomeTopEventBannerData.OpenUrlByBrowser(WebPageURL);
                }
                else {
                    DRWebViewSceneController.OpenWebViewScene(WebPageURL, Localization.Get("Event_Information"), true);
                }
            }
            else if (WebPageURL.Contains("GachaTopScene")) {
                // The suffix picks the forced tab: _1 gives index 0, _2 gives 1 and _3 gives 3;
                // any other text containing GachaTopScene changes scene without forcing a tab.
                if (WebPageURL.Equals("GachaTopScene_1")) {
                    DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = 0;
                    DRTemporaryGameData.GachaTopData.IsForcingSelectGachaIndex = true;
                }
                else if (WebPageURL.Equals("GachaTopScene_2")) {
                    DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = 1;
                    DRTemporaryGameData.GachaTopData.IsForcingSelectGachaIndex = true;
                }
                else if (WebPageURL.Equals("GachaTopScene_3")) {
                    DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = 3;
                    DRTemporaryGameData.GachaTopData.IsForcingSelectGachaIndex = true;
                }
                DRCommonUIUtility.ChangeScene("GachaTopScene");
            }
            else {
                // Anything else is taken as a scene name.
                DRCommonUIUtility.ChangeScene(WebPageURL);
            }
        };

        settings.Panel = PopUpObj.GetComponent<UIPanel>();
        settings.CenterPanel = false;
        settings.CenterX = true;
        settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
        settings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        settings.Button1Text = Localization.Get("Common_Close");
        settings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
        settings.SizeOverride = new Vector2(593.0f, 901.0f);
        settings.PanelPadding = new Vector4(30.0f, 70.0f, 30.0f, 30.0f);
        settings.ButtonPadding = new Vector4(42.0f, 0.0f, 42.0f, 28.0f);
        settings.OnCloseDelegate = OnCloseDelegate;
        // The popup component gets the same settings object that is queued below.
        PopUpObj.GetComponent<DREventInformationManager>().Settings = settings;

        DRPopUpUtility.Add(settings);
    }

    private void CreateAchievementMissionPopUp()
    {
        if (DRTemporaryGameData.Network.AchievedMissionIDs.Count <= 0) {
            return;
        }
        // This method is passed as its own callback, so each call re-checks the list and stops
        // once it is empty.
        DRCommonUIUtility.CreateAchievementMissionPopUp(RefAchievementMissionPopUpObj, this.gameObject.transform, CreateAchievementMissionPopUp, false);
    }
    #endregion
    //========================================================================================================
}
