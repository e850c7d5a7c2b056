/*
 * Shows one quest group as a list entry and opens it when selected. SetQuestGroupData is the entry
 * point: it stores the group, picks a sprite or streamed texture icon, builds the active event's
 * effect texts, starts a 5-second timer that refreshes the remaining-time label, and sets the
 * status and user-grade icons. When there are several effect texts, the TweenAlpha and
 * QuestEventDispacheText rotate them through one label, resizing the balloon each time. The
 * talk-history button opens a popup. Picking a talk there closes popups, hides the scene UI, plays
 * the talk, and then restores the shared UI and back-button input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DRQuestGroupDataWindow : DRQuestDataWindowBase
{
    /// <summary>
    /// Shows one effect text from DataQuestTexts at a time; its alpha is 0 when the active event
    /// has no effect text.
    /// </summary>
    public UILabel RefSpecialEffectLabel;
    /// <summary>
    /// Holds either the remaining time, a start date or the limit text, and is refreshed by
    /// CheckQuestTimeConditionData.
    /// </summary>
    public UILabel RefLimitTimeLabel;

    public Transform RefStateIconObj;    //!< クエストステータスアイコン
    public UISprite RefStateNewIcon;     //!< クエストステータス「NEW」
    public UISprite RefStateClearIcon;   //!< クエストステータス「CLEAR」
    public UISprite RefStateSpecialClearIcon;   //!< クエストステータス「SpecialClear」

    public UISprite RefStateCompleteIcon;//!< クエストステータス「COMPLETE」

    public UISprite RefAreaIconSprite;   //!< エリアアイコン(Spriteは9スライスで可変なもの)
    public UITexture RefAreaIconTexture; //!< エリアアイコン(画像データがあるもの)
    public GameObject RefHintsAndTipsButtonObj; //!< ヒントボタン

    public GameObject RefTalkHistoryButton; //!< トーク履歴ボタン
    public GameObject RefTalkHistoryPopUpObj; //!< 右下の小さいポップアップオブジェクト
    public DRTalkController RefTalkController; //!< トーク

    /// <summary>
    /// Its enabled state drives the rotation of effect texts, and SetLabelVisible switches its
    /// GameObject on or off together with the effect label.
    /// </summary>
    public TweenAlpha RefTweenObj;  //!< TweenAlpha
    public UISprite RefSpecialEffectBalloon;    //!< 特別効果のフキダシ

    [SerializeField]
    private DRQuestGroupUserGradeIcon _userGradeIcon;

    /// <summary>
    /// Set only through SetQuestGroupData; most methods below read it without a null check, so they
    /// need that call first.
    /// </summary>
    protected DRData.DRDataQuestGroup QuestGroupData;
    /// <summary>
    /// The event active at server time when SetQuestGroupData ran; it is not re-fetched by the
    /// 5-second timer.
    /// </summary>
    protected DRData.DRDataQuestEvent QuestEventData;
    /// <summary>
    /// Filled by SettingQuestEventData in a fixed order: Stamina, Drop, Gold or special point, Exp,
    /// Treasure.
    /// </summary>
    protected List<string> DataQuestTexts = new List<string>();
    /// <summary>
    /// Written by OnSelectTalk and read later by StartTalk, once the scene UI has been hidden.
    /// </summary>
    private long TalkManagedID;

    private DRQuestGroupDataManager QuestGroupDataManager;
    private DRAndroidBackButtonInput AndroidBackButtonInput;
    /// <summary>
    /// Position in DataQuestTexts of the text now on the label; QuestEventDispacheText advances it
    /// and wraps it to 0.
    /// </summary>
    protected int DataQuestIndex = 0;

    /// <summary>
    /// Stops the repeating time refresh started in SetQuestGroupData so it does not run while the
    /// object is disabled.
    /// </summary>
    protected virtual void OnDisable()
    {
        if (IsInvoking("CheckQuestTimeConditionData"))
        {
            CancelInvoke("CheckQuestTimeConditionData");
        }
    }

    protected virtual void OnFinishScene()
    {
        if (IsInvoking("CheckQuestTimeConditionData"))
        {
            CancelInvoke("CheckQuestTimeConditionData");
        }
    }

    /// <summary>
    /// リリースビルドでエラーが出るので回避
    /// </summary>
    private void Update()
    {
        // Switches the tween back on whenever it has stopped while two or more texts still need
        // rotating.
        if(RefTweenObj != null && DataQuestTexts.Count > 1 && !RefTweenObj.enabled)
        {
            RefTweenObj.enabled = true;
        }
    }

    /// <summary>
    /// 選択した時の処理(派生クラスで上書き)
    /// </summary>
    public override void OnSelectQuest()
    {
        // If the date has changed, the selection is dropped so stale quest data is not carried
        // into the next scene.
        if (DRDateChangeCheck.Inst.CheckDateChange())
        {
            return;
        }

        // Saves the list's scroll position for the QuestGroup list, or 0 when the scroll data is
        // fully transparent.
        float prevScrollValue = RefListManager.RefScrollData.alpha > 0 ? RefListManager.RefScrollView.verticalScrollBar.value : 0.0f;
        DRTemporaryGameData.PreviousScrollData.SettingPreviousScrollValue(prevScrollValue, DRTemporaryGameData.PreviousScrollData.ScrollType.QuestGroup);
        DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData = QuestGroupData;

        // The selected group and the previous scene name are stored before the scene change so the
        // next scene can read them.
        RefListManager.SetQuestDataOutMove();
        DRTemporaryGameData.DRQuestSelectData.UpdatePrevSceneName(DRTemporaryGameData.DRSceneNameHistory.NowSceneName);
        RefSceneChanger.OnSceneChange();
    }

    /// <summary>
    /// Rebuilds every part of the entry from the given group; calling it again with another group
    /// resets the texts, icons and label colour.
    /// </summary>
    public virtual void SetQuestGroupData(DRData.DRDataQuestGroup inQuestGroupData)
    {
        QuestGroupData = inQuestGroupData;

        // フキダシのPivotを変更して寄せようとしたが、そうするとフキダシ同士が重なるので上書く
        bool hasTalkHistory = HasTalkHistory();
        // SetActive is called only when the state differs, so calling this again leaves the button
        // alone.
        if (RefTalkHistoryButton != null && RefTalkHistoryButton.activeSelf != hasTalkHistory)
        {
            RefTalkHistoryButton.SetActive(hasTalkHistory);
        }
        
        // A null ImageIconPath means a 9-slice sprite chosen by element; any other value loads a
        // texture from an asset bundle.
        if (QuestGroupData.ImageIconPath == null)
        {
            RefAreaIconSprite.gameObject.SetActive(true);
            RefAreaIconTexture.gameObject.SetActive(false);
            RefAreaIconSprite.spriteName = GetElementAreaIconName(QuestGroupData.Element);
        }
        else
        {
            RefAreaIconSprite.gameObject.SetActive(false);
            RefAreaIconTexture.gameObject.SetActive(true);
            StartCoroutine(LoadQuestGroupIconTexture());
        }

        SettingQuestNameData(QuestGroupData.Name);
        SettingQuestEventData();

        RefLimitTimeLabel.text = string.Empty;
        // Challenge groups show the time in white and all other types in dark red.
        RefLimitTimeLabel.color = QuestGroupData.Type == DRData.EQuestType.Challenge ? Color.white : new Color(0.7372549f, 0.0f, 0.0f);
        CheckQuestTimeConditionData();
        // The immediate call fills the label now; the guard keeps repeated SetQuestGroupData calls
        // from stacking timers that fire every 5 seconds after the first 5.
        if (!IsInvoking("CheckQuestTimeConditionData"))
        {
            InvokeRepeating("CheckQuestTimeConditionData", 5.0f, 5.0f);
        }

        SettingQuestStatusData();

        // Uses the group's page hash and the player to decide, through SettingOrca, how the hints
        // button is shown.
        DRCommonUIUtility.SettingOrca(QuestGroupData.HintsAndTipsPageHash, DRData.DRDataManager.Instance.UserManager.Player, RefHintsAndTipsButtonObj);

        // ユーザ冒険者ランク表示
        int userRank = DRData.DRDataManager.Instance.UserManager.Player.Level;
        int userRankDisplayLimit = DRData.DRDataManager.Instance.ParameterManager.QuestParameters.RankLimitToShowUserGrade;
        // The grade icon appears only for players at or below the rank limit; for example, with a
        // limit of 10, a level 12 player gets None, which hides it.
        if (_userGradeIcon != null)
        {
            if(userRank <= userRankDisplayLimit)
            {
                _userGradeIcon.Init(inQuestGroupData.UserGrade);
            }
            else
            {
                _userGradeIcon.Init(DRData.EUserGrade.None);
            }
        }
    }

    public void OnHintsAndTipsButtonClick()
    {
        // Passing null as the button makes SettingOrca act as a check only; when it returns false
        // the tap does nothing.
        if (!DRCommonUIUtility.SettingOrca(QuestGroupData.HintsAndTipsPageHash, DRData.DRDataManager.Instance.UserManager.Player, null))
        {
            return;
        }

        // Cleared and SpecialCleared groups open the recommendation page at path 2, and all other
        // statuses open it at path 1.
        int startPath = 1;
        switch (QuestGroupData.Status)
        {
            // ORCA対策が入ったのでSpecialClearedも講習会の方での処理が必要
            case DRData.EQuestStatus.Cleared:
            case DRData.EQuestStatus.SpecialCleared:
                startPath = 2;
                break;
            default:
                startPath = 1;
                break;
        }

        string optionalData = string.Empty;
        if(DRData.DRDataManager.Instance.UserManager.Player != null)
        {
            string puid = DRData.DRDataManager.Instance.UserManager.Player.ID.ToString();
            string rank = DRData.DRDataManager.Instance.UserManager.Player.Level.ToString();
            // Builds JSON such as {"OptionalData":{"puid":"123","rank":"45"}}; when there is no
            // player, an empty string is sent.
            optionalData = @"{""OptionalData"":{""puid"":""" + puid + @""",""rank"":""" + rank+ @"""}}";
        }

        Orca.ShowRecommendPage(QuestGroupData.HintsAndTipsPageHash, startPath, optionalData);
    }

    public void OnClickTalkHistoryPopUp()
    {
        CreateTalkHistoryPopUp();
    }

    /// <summary>
    /// Clears the previous event state first, stopping the tween and emptying the text list, so
    /// that a group with no active event shows no leftover text.
    /// </summary>
    private void SettingQuestEventData()
    {
        QuestEventData = null;
        if (RefTweenObj != null)
        {
            RefTweenObj.enabled = false;
        }
        if (DataQuestTexts != null)
        {
            DataQuestTexts.Clear();
        }

        //==================== 開始 ====================
        // 時間で一つのクエストイベントを取得している
        QuestEventData = QuestGroupData.GetActiveEvent(DRServerTime.Time);
        // Stamina
        if (null != QuestEventData)
        {
            if (QuestEventData.Effects.ContainsKey(DRData.EQuestEventType.Stamina))
            {
                //スタミナ表記は小数点を省きムリに％で表示させない
                //Flutterのクエストイベント文章が小数点1桁
                int denominator = 100;
                // Turns the stamina multiplier into a fraction over 100, reduced once by the first
                // common divisor found counting down from 100. For example, 0.5 gives 50/100, and
                // i = 50 reduces it to 1/2. A value of 1.5 gives 150/100, which reduces to 3/2.
                int effectValue = Mathf.FloorToInt(((float)QuestEventData.Effects[DRData.EQuestEventType.Stamina] * 100));
                for (int i = denominator; 2 <= i; i--)
                {
                    if (0 == denominator % i && 0 == effectValue % i)
                    {
                        denominator /= i;
                        effectValue /= i;
                        break;
                    }
                }

                if (denominator < 0)
                {
                    denominator *= -1;
                    effectValue *= -1;
                }

                // The Stamina text receives the numerator and denominator as two separate format
                // arguments.
                DataQuestTexts.Add(Localization.Format("Quest_Event_Stamina", effectValue, denominator));
            }

            if (QuestEventData.Effects.ContainsKey(DRData.EQuestEventType.Drop))
            {
                DataQuestTexts.Add(string.Format(Localization.Get("Quest_Event_Drop"), QuestEventData.Effects[DRData.EQuestEventType.Drop]));
            }

            if (QuestEventData.Effects.ContainsKey(DRData.EQuestEventType.Gold))
            {
                // Gold effects are shown as special points when the group has a SpecialPointTable,
                // and as gold when it does not.
                DataQuestTexts.Add(QuestGroupData.SpecialPointTable != null ?
                    string.Format(Localization.Get("Quest_Event_SpecialPoint"), QuestEventData.Effects[DRData.EQuestEventType.Gold]) :
                    string.Format(Localization.Get("Quest_Event_Gold"), QuestEventData.Effects[DRData.EQuestEventType.Gold]));
            }

            if (QuestEventData.Effects.ContainsKey(DRData.EQuestEventType.Exp))
            {
                DataQuestTexts.Add(string.Format(Localization.Get("Quest_Event_Exp"), QuestEventData.Effects[DRData.EQuestEventType.Exp]));
            }

            if (QuestEventData.Effects.ContainsKey(DRData.EQuestEventType.Treasure))
            {
                DataQuestTexts.Add(string.Format(Localization.Get("Quest_Event_Treasure"), QuestEventData.Effects[DRData.EQuestEventType.Treasure]));
            }

            // The first text is shown straight away; the rest are reached only through
            // QuestEventDispacheText.
            RefSpecialEffectLabel.text = DataQuestTexts.Count > 0 ? DataQuestTexts[0] : string.Empty;
            SetLabelVisible(RefSpecialEffectLabel, DataQuestTexts.Count > 0);
        }
        else
        {
            RefSpecialEffectLabel.text = string.Empty;
            SetLabelVisible(RefSpecialEffectLabel, false);
        }
        
        //複数ある場合順番に表示する
        if(DataQuestTexts.Count > 1)
        {
            RefTweenObj.enabled = true;
        }
    }

    /// <summary>
    /// Called with the finishing TweenAlpha. With two or more texts it moves to the next one, for
    /// example index 2 of 3 wraps to 0. It then resizes the balloon and replays the fade from 0.
    /// </summary>
    public void QuestEventDispacheText(TweenAlpha tweenAlpha)
    {
        if(DataQuestTexts.Count > 1)
        {
            // Setting from to 0 makes each new text fade in from transparent.
            RefTweenObj.from = 0;

            DataQuestIndex++;
            if(DataQuestTexts.Count <= DataQuestIndex)
            {
                DataQuestIndex = 0;
            }

            RefSpecialEffectLabel.text = DataQuestTexts[DataQuestIndex];
            ChangeBalloonWidth(RefSpecialEffectLabel);

            tweenAlpha.ResetToBeginning();
            tweenAlpha.Play();
            
        }
        else
        {
            // With one text or none, from is set to 1 so the label stays opaque.
            RefTweenObj.from = 1;
        }
       
    }


    /// <summary>
    /// The active event's end time takes priority. The group's own time condition is used only when
    /// the event gives no end time.
    /// </summary>
    private void CheckQuestTimeConditionData()
    {
        bool result = SettingQuestEventTimeConditionData();
        if (result)
        {
            return;
        }

        RefLimitTimeLabel.text = string.Empty;
        SettingQuestGroupTimeConditionData();
    }

    /// <summary>
    /// Returns true only when it has written a remaining time taken from the event's end boundary.
    /// It returns false when there is no event, no condition set or no end boundary.
    /// </summary>
    private bool SettingQuestEventTimeConditionData()
    {
        if (QuestEventData == null)
        {
            return false;
        }
        if (QuestEventData.TimeConditionGroupSet == null)
        {
            return false;
        }
        DateTime? boundaryTime = QuestEventData.TimeConditionGroupSet.GetPeriodBoundary(DRServerTime.Time, DRData.DRDataTimeCondition.EPeriodBoundaryType.End);
        if (!boundaryTime.HasValue)
        {
            return false;
        }

        // The remaining time is the end boundary minus the current server time.
        TimeSpan remainingTime = (DateTime)boundaryTime - DRServerTime.Time;

        RefLimitTimeLabel.text = DRCommonUIUtility.GetRemainingDateTimeString(remainingTime, "Quest_RemainingTime", "Quest_RemainingTimeHour", "Quest_RemainingTimeMinute");
        return true;
    }

    /// <summary>
    /// Writes the label and sets the quest name colour from the group's time condition set; a
    /// missing group or condition set leaves both unchanged.
    /// </summary>
    private void SettingQuestGroupTimeConditionData()
    {
        if (QuestGroupData == null)
        {
            return;
        }
        if (QuestGroupData.TimeConditionGroupSet == null)
        {
            return;
        }
        DateTime? boundaryTime = QuestGroupData.TimeConditionGroupSet.GetPeriodBoundary(DRServerTime.Time, DRData.DRDataTimeCondition.EPeriodBoundaryType.End);
        // With no end boundary, the group has no time limit and shows the localized limit text
        // instead of a countdown.
        if (!boundaryTime.HasValue)
        {
            RefLimitTimeLabel.text = Localization.Get("Quest_RemainingTime_Limit");
            return;
        }

        // For Hero users, a group that has not started yet shows its start date instead of a
        // countdown.
        if (DRData.DRDataUserManager.UserRole.IsHero && QuestGroupData.TimeConditionGroupSet.IsConditionFuture(DRServerTime.Time))
        {
            // 別リージョンなので起きえないが念のためStartがnullの場合は描画をすましとく
            DateTime? boundaryStartTime = QuestGroupData.TimeConditionGroupSet.GetPeriodBoundary(DRServerTime.Time, DRData.DRDataTimeCondition.EPeriodBoundaryType.Start);
            // The date is shown in bright red only when a start boundary exists and the set has
            // nothing but date conditions; otherwise only the darker red is applied.
            if(boundaryStartTime != null && !QuestGroupData.TimeConditionGroupSet.HasOtherThanDateConditions())
            {
                RefLimitTimeLabel.text = ((DateTime)boundaryStartTime).ToString("yyyy/MM/dd");
                SetQuestNameColor(new Color(1.0f, 0f, 0f));
            }
            else
            {
                // 開始の日付がない場合は赤色になるだけ
                SetQuestNameColor(new Color(0.4f, 0f, 0f));
            }
        }
        else
        {
            // The countdown is shown only under 365 days. For example, 400 days leaves the label
            // empty, but the name is still coloured dark red.
            TimeSpan remainingTime = (DateTime)boundaryTime - DRServerTime.Time;

            //表示が1年を超える場合制限時間を見せない
            if (remainingTime.TotalDays < 365)
            {
                RefLimitTimeLabel.text = DRCommonUIUtility.GetRemainingDateTimeString(remainingTime, "Quest_RemainingTime", "Quest_RemainingTimeHour", "Quest_RemainingTimeMinute");
            }

            SetQuestNameColor(new Color(0.4f, 0f, 0f));
        }
    }

    /// <summary>
    /// クエスト名の色を変更する
    /// </summary>
    /// <param name="color"></param>
    private void SetQuestNameColor(Color color)
    {
        // Only the head label's colour is compared, and both labels are then set together.
        if (RefQuestHeadNameLabel.color != color)
        {
            RefQuestHeadNameLabel.color = color;
            RefQuestNameLabel.color = color;
        }
    }

    /// <summary>
    /// Resets the fade on the New, Clear and SpecialClear icons and hides all four icons. Only New
    /// or Complete then shows an icon; Cleared and SpecialCleared show none.
    /// </summary>
    private void SettingQuestStatusData()
    {
        TweenAlpha tweenAlpha;
        tweenAlpha = RefStateNewIcon.GetComponent<TweenAlpha>();
        if (tweenAlpha) { tweenAlpha.ResetToBeginning(); }
        tweenAlpha = RefStateClearIcon.GetComponent<TweenAlpha>();
        if (tweenAlpha) { tweenAlpha.ResetToBeginning(); }
        tweenAlpha = RefStateSpecialClearIcon.GetComponent<TweenAlpha>();
        if (tweenAlpha) { tweenAlpha.ResetToBeginning(); }

        RefStateNewIcon.gameObject.SetActive(false);
        RefStateClearIcon.gameObject.SetActive(false);
        RefStateSpecialClearIcon.gameObject.SetActive(false);
        RefStateCompleteIcon.gameObject.SetActive(false);
        switch (QuestGroupData.Status)
        {
            case DRData.EQuestStatus.New:
                RefStateNewIcon.gameObject.SetActive(true);
                break;
            case DRData.EQuestStatus.Complete:
                RefStateCompleteIcon.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Blanks the texture and then requests the bundle load again each frame until some load has
    /// assigned mainTexture.
    /// </summary>
    private IEnumerator LoadQuestGroupIconTexture()
    {
        RefAreaIconTexture.mainTexture = null;
        while (RefAreaIconTexture.mainTexture == null)
        {
            DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexQuestGroup, QuestGroupData, RefAreaIconTexture, null);
            yield return 0;
        }
    }

    /// <summary>
    /// Returns true as soon as any quest in the group has a saved talk entry for its ID; an empty
    /// quest list gives false.
    /// </summary>
    private bool HasTalkHistory()
    {
        bool hasTalkHistory = false;
        var questList = QuestGroupData.QuestList;
        for (int i = 0, end = questList.Count; i < end; ++i)
        {
            if (DRTalkSystemPlayerPrefs.HasKey(questList[i].ID))
            {
                return true;
            }
        }

        return hasTalkHistory;
    }

    /// <summary>
    /// Creates the popup as a child of this entry and registers it with one blue Close button. The
    /// back key is mapped to that button, and OnSelectTalk is passed as the selection callback.
    /// </summary>
    private void CreateTalkHistoryPopUp()
    {
        if (RefTalkHistoryPopUpObj == null) return;

        GameObject instObj = DRUtility.Instantiate(RefTalkHistoryPopUpObj, gameObject.transform);

        DRPopUpAttachmentBox.Settings settings = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();
        settings.Panel = instObj.GetComponent<UIPanel>();
        settings.CenterPanel = false;
        settings.CenterX = true;
        settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
        settings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        settings.Button1Text = Localization.Get("Common_Close");
        settings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;

        settings.Location = new Vector2(0, 0);
        // Fixed 540 by 580 size with 80 top padding; after registration the popup is placed 170
        // units below this entry's origin.
        settings.SizeOverride = new Vector2(540, 580);
        settings.PanelPadding = new Vector4(30, 80, 30, 30);
        settings.ButtonPadding = new Vector4(30, 0, 30, 30);

        DRTalkHistoryPopUp historyPopUp = instObj.GetComponent<DRTalkHistoryPopUp>();
        historyPopUp.SettingTalkHistory(QuestGroupData, OnSelectTalk);

        DRPopUpUtility.Add(settings);
        instObj.transform.localPosition = new Vector2(0f, -170f);
    }

    /// <summary>
    /// First step of a chain: store the id, block back-button and tap input, close popups, then
    /// hide the scene UI after 0.2 seconds. OnCompleteHideSceneUI and ShowTalk continue from there.
    /// </summary>
    private void OnSelectTalk(long talkManagedId)
    {
        TalkManagedID = talkManagedId;
        GetAndroidBackButtonInput().enabled = false;
        SetColliderCut();
        DRPopUpUtility.CloseAll();
        // The delay lets the popup close before the scene UI starts to hide.
        Invoke(nameof(HideSceneUI), 0.2f);
    }

    /// <summary>
    /// Looks up the manager once in the current scene object's children and caches it for later
    /// calls.
    /// </summary>
    private DRQuestGroupDataManager GetQuestGroupDataManager()
    {
        if (QuestGroupDataManager == null)
        {
            QuestGroupDataManager = DRSceneManager.Inst.NowSceneObj.transform.GetComponentInChildren<DRQuestGroupDataManager>();
        }
        return QuestGroupDataManager;
    }

    /// <summary>
    /// Reads the back-button input from the manager on the first call and caches it.
    /// </summary>
    private DRAndroidBackButtonInput GetAndroidBackButtonInput()
    {
        if (AndroidBackButtonInput == null)
        {
            AndroidBackButtonInput = GetQuestGroupDataManager().RefAndroidBackButtonInput;
        }

        return AndroidBackButtonInput;
    }

    private void HideSceneUI()
    {
        GetQuestGroupDataManager().HideSceneUI(OnCompleteHideSceneUI);
    }

    private void OnCompleteHideSceneUI()
    {
        StartCoroutine(ShowTalk());
    }

    private void ShowSceneUI()
    {
        GetQuestGroupDataManager().ShowSceneUI();
    }

    /// <summary>
    /// Waits 0.5 seconds, runs the talk, and checks IsEndTalk at each end of frame until it is
    /// true. It then restores the scroll message and back-button input, and shows the scene UI
    /// again after 0.3 seconds.
    /// </summary>
    private IEnumerator ShowTalk()
    {
        //出てくるタイミングをちょっとずらす
        yield return new WaitForSeconds(0.5f);

        StartTalk();
        // Control stays in this loop for the whole talk; the scene UI remains hidden until it
        // ends.
        while (!RefTalkController.IsEndTalk)
        {
            yield return new WaitForEndOfFrame();
        }
        EndTalk();

        // 完了後スクロールメッセージをクリア
        DRBottomScrollMessageUI.Inst.ChangeScrollMessage();
        DRSharedUIUtility.StartScrollMessageMove();

        GetAndroidBackButtonInput().enabled = true;
        Invoke(nameof(ShowSceneUI), 0.3f);

        yield break;
    }

    private void StartTalk()
    {
        RefTalkController.CreateTalkSystemByID(TalkManagedID);
        DRBottomScrollMessageUI.Inst.ClearScrollMessage();
    }

    /// <summary>
    /// Disables the fade collision, the upper tap range and the shared bottom buttons so that
    /// nothing can be tapped during the talk.
    /// </summary>
    private void SetColliderCut()
    {
        DRFadeUtility.SetEnableFadeCollision(false);
        DRSharedUIUtility.SetIsEnableUpsideTapRange(false);
        DRSharedUIUtility.SetSharedBottomButtonEnable(false);
    }
    
    /// <summary>
    /// Only when CanStart is true does it end the talk and turn the tap range and bottom buttons
    /// back on.
    /// </summary>
    private void EndTalk()
    {
        if (!RefTalkController.CanStart)
        {
            return;
        }

        RefTalkController.End();
        DRSharedUIUtility.SetIsEnableUpsideTapRange(true);
        DRSharedUIUtility.SetSharedBottomButtonEnable(true);
    }

    /// <summary>
    /// Moves the effect label to x = 216 when there is talk history and x = 243 when there is none,
    /// writing the position only if it differs.
    /// </summary>
    private void SetSpecialEffectLabelPosition(bool hasTalkHistory)
    {
        float posX = hasTalkHistory ? 216f : 243f;
        
        if (RefSpecialEffectLabel.transform.localPosition.x != posX)
        {
            Vector3 localPos = RefSpecialEffectLabel.transform.localPosition;
            localPos.x = posX;
            RefSpecialEffectLabel.transform.localPosition = localPos;
        }
    }

    /// <summary>
    /// Hides or shows the label by alpha alone, and shows or hides the tween object with it.
    /// </summary>
    private void SetLabelVisible(UILabel label, bool isVisible)
    {
        Color color = label.color;
        color.a = isVisible ? 1.0f : 0f;
        label.color = color;

        if (RefTweenObj != null)
        {
            RefTweenObj.gameObject.SetActive(isVisible);
            if (isVisible)
            {
                ChangeBalloonWidth(label);
            }
        }
    }

    /// <summary>
    /// テキストの大きさに合わせてフキダシを変更する
    /// </summary>
    /// <param name="label"></param>
    private void ChangeBalloonWidth(UILabel label)
    {
        //テキストの大きさに合わせてバルーンの大きさを
        if (RefSpecialEffectBalloon != null)
        {
            // The balloon is 30 units wider than the label; for example, a 200-wide label gives a
            // 230-wide balloon.
            RefSpecialEffectBalloon.width = label.width + 30;
        }
        
    }
}
