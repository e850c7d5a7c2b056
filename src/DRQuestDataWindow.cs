/*
 * Drives one quest row in a quest list: SetQuestData takes a quest record and fills in the row's
 * name, stars, stamina or gate cost, treasure icons, condition buttons, time-attack panels,
 * background and status icons. It then calls CheckQuestUnlock at once and every five seconds,
 * greying out and disabling the row while an unlock period or clear condition is not met. Update
 * and the shared tween events from DRGlobalCalculateManager pulse several widgets in step with
 * other rows. Selecting the row either moves to helper selection or starts a chain of stamina
 * popups. The click handler records the chosen button in PushButtonYesNo, and the close handler
 * reads it to choose the next step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static DRConstant;
using DRData;
/// <summary>
/// クエスト情報ウィンドウ
/// </summary>
public class DRQuestDataWindow : DRQuestDataWindowBase
{
    /// <summary>
    /// One serialized layout per treasure count. Icon is indexed by treasure position, so the
    /// layout used for N treasures needs at least N Icon entries.
    /// </summary>
    [System.Serializable]
    public class TreasureIcon
    {
        public GameObject       Parent;
        public UISprite         BG;
        public List<UISprite>   Icon;
        public List<UISprite>   Icon_BG;
        public List<UISprite>   Icon_Eff;
    }
    /// <summary>
    /// 期間限定クエスト特性
    /// </summary>
    [System.Serializable]
    public class TimeQuestData
    {
        /// <summary>
        /// Root of this panel. SettingTimeQuestData activates at most one of the three panels'
        /// roots.
        /// </summary>
        public GameObject   DataObj;    //!< データオブジェクト
        public UILabel      TimeLimitHeadLabel;     //!< 残り時間Label(白)
        public UILabel      TimeLimitBackLabel;     //!< 残り時間Label(黒)
        public UILabel      BestTimeHeadLabel;      //!< ベストタイムLabel(白)
        public UILabel      BestTimeBackLabel;      //!< ベストタイムLabel(黒)
        public UILabel      JoinRankingLabel;       //!< ランキング参加Label
        /// <summary>
        /// SettingTimeQuestData sets this widget's alpha to 1 and activates it.
        /// UpdateBestTimeRecordTween then drives its alpha every frame while the quest is entered
        /// in ranking.
        /// </summary>
        public UIWidget     BestTimeRecordWidget;   //!< Alpha値を変更したいWidget
    }

    /// <summary>
    /// ボタンオブジェクトデータ
    /// </summary>
    [System.Serializable]
    public class ButtonData
    {
        /// <summary>ポップアップオブジェクト</summary>
        public GameObject PopUpObj;
        /// <summary>ボタンオブジェクト</summary>
        public GameObject ButtonObj;
        /// <summary>ボタンオブジェクト内のSprite</summary>
        public UISprite ButtonSprite;
        /// <summary>ボタンオブジェクト内のCheckSprite</summary>
        public UISprite CheckIconSprite;
    }

    // 通常 : 本戦背景
    protected string NormalMainQuestBaseSpriteName = "Quest_Base_Select_Main";
    // 通常 : 特務背景
    protected string NormalSpecialQuestBaseSpriteName = "Quest_Base_Special";
    // 通常 : 救援背景
    protected string NormalFriendQuestBaseSpriteName = "Quest_Base_Friend";
    // 通常 : 救援(依頼のみ)背景
    protected string NormalRequestFriendQuestBaseSpriteName = "Quest_Base_Friend02";
    // 通常 : 救援(未開放)背景
    protected string NormalUnopenFriendQuestBaseSpriteName = "Quest_Base_Friend_Unopen";

    // 技巧 : 本戦背景
    protected string TechnicalMainQuestBaseSpriteName = "Quest_BaseTechnical";
    // 技巧 : 特務背景
    protected string TechnicalSpecialQuestBaseSpriteName = "Quest_Base_Select_Special";
    // 技巧 : 救援背景
    protected string TechnicalFriendQuestBaseSpriteName = "Quest_BaseTechnical_Friend";
    // 技巧 : 救援(依頼のみ)背景
    protected string TechnicalRequestFriendQuestBaseSpriteName = "Quest_BaseTechnical_Friend02";
    // 技巧 : 救援(未開放)背景
    protected string TechnicalUnopenFriendQuestBaseSpriteName = "Quest_BaseTechnical_Friend_Unopen";

    /// <summary>難易度アイコン : 技巧</summary>
    private readonly string TechnicalQuestIconSpriteName = "Quest_TechnicalIcon";

    /// <summary>難易度アイコン : コンティニュー不可</summary>
    private readonly string ImpossibleContinueIconSpriteName = "Quest_NotContinue";

    /// <summary>難易度アイコン : 特殊コンティニュー</summary>
    private readonly string SpecialContinueSpriteName = "Quest_SuperContinue";

    /// <summary>クエストクリア回数ボタン</summary>
    private readonly string QuestClearNumButtonSpriteName = "Cmn_Button_Sub03";

    /// <summary>
    /// POPUPのボタンタイプ
    /// </summary>
    public enum EMSPopUpPushButtonYesNo
    {
        /// <summary>
        /// No button recorded yet. The close handlers treat this the same as No, because they only
        /// act on Yes.
        /// </summary>
        None,
        /// <summary>使う</summary>
        Yes,
        /// <summary>使わない</summary>
        No
    }

    /// <summary>
    /// At most one of the three layouts is active. SwitchDisplayTreasureIcon picks it by treasure
    /// count (1, 2 or 3) and hides all three for 0 or more than 3.
    /// </summary>
    public TreasureIcon RefTreasures1;
    public TreasureIcon RefTreasures2;
    public TreasureIcon RefTreasures3;

    public UIButton RefQuestUIButton;
    public UILabel RefLevelLabel;
    public UISprite[] RefLevelIcons;
    public UILabel RefStaminaLabel;
    public UILabel RefStaminaValueLabel;
    public UILabel RefLimitTimeLabel;
    public UILabel RefLimitTimeValueLabel;
    public UILabel RefLimitTimeHourLabel;
    public UILabel RefBattleLabel;
    public UILabel RefRemainingDateTimeLabel;
    public UISprite RefQuestBG;
    public UISprite RefQuestTypeIconSprite;

    public GameObject RefStaminaDataObj;
    public GameObject RefLimitTimeDataObj;
    /// <summary> クエスト状態アイコン：New </summary>
    public GameObject RefStateNewIcon;
    /// <summary> クエスト状態アイコン：クリア </summary>
    public GameObject RefStateClearIcon;
    /// <summary> クエスト状態アイコン：特務クリア </summary>
    public GameObject RefStateSpecialClearIcon;
    /// <summary> クエスト状態アイコン：継続不可 </summary>
    public GameObject RefStateNoContinueIcon;
    /// <summary> クエスト状態アイコン：完了 </summary>
    public GameObject RefStateCompleteIcon;

    /// <summary> 特務クリア達成条件ボタンの設定情報 </summary>
    public ButtonData RefSpecialClearConditionData;
    /// <summary> クリア回数達成条件ボタンの設定情報 </summary>
    public ButtonData RefClearCountRewardConditionData;
    /// <summary> ベストタイム達成条件ボタンの設定情報 </summary>
    public ButtonData RefClearTimeRewardConditionData;
    /// <summary> 出撃制限条件ボタンの設定情報 </summary>
    public ButtonData RefSortieConditionData;

    /// <summary> 制限時間ありクエストの表示設定情報 </summary>
    public TimeQuestData RefTimeAttackData;
    /// <summary> 制限時間なしクエストの表示設定情報 </summary>
    public TimeQuestData RefTimeLimitData;
    /// <summary> 制限時間ありかつランキングクエストの表示設定情報 </summary>
    public TimeQuestData RefTimeAttackAndTimeLimitData;

    /// <summary> ベストタイム達成回数報酬ボタン </summary>
    public GameObject RefClearTimeRewardBtn;

    /// <summary>
    /// Carries the button choice from a stamina popup's click handler to its close handler. It is
    /// shared by the recovery-item popup and the magic-stone popup.
    /// </summary>
    [HideInInspector] protected EMSPopUpPushButtonYesNo PushButtonYesNo = EMSPopUpPushButtonYesNo.None;
    /// <summary>
    /// Set only by SetQuestData. Update and SettingQuestTimeConditionData check it for null; most
    /// other methods dereference it directly, so they need SetQuestData to have run first.
    /// </summary>
    protected DRDataQuest QuestData;

    /// <summary>スタミナ上限で足りない場合のポップアップ設定</summary>
    protected DRCommonPopUpMessageBox.Settings StaminaShortPopupSettings;

    /// <summary>スタミナ上限で足りない + スタミナ回復可能ポップアップの設定</summary>
    protected DRCommonPopUpMessageBox.Settings StaminaRecoveryItemPopupSettings;

    /// <summary>マジックストーンで足りないポップアップの設定</summary>
    protected DRCommonPopUpMessageBox.Settings MagicStoneShortPopupSettings;

    /// <summary>スタミナが不足しているかどうか</summary>
    [HideInInspector] private bool IsStaminaUpperLimitShortage = false;

    /// <summary>クエストタイプアイコンのアルファ値を変化させるか</summary>
    [HideInInspector] protected bool IsSwitchQuestTypeIcon = false;

    /// <summary>クリア回数達成ポップアップの優先度</summary>
    public DRCommonPopUpUIBase.EPriorityLevel ClearCountUpPopUpPriorityLevel;
    /// <summary>クリア時間達成ポップアップの優先度</summary>
    public DRCommonPopUpUIBase.EPriorityLevel ClearTimePopUpPriorityLevel;

    /// <summary>難易度タイトル</summary>
    public UILabel RefLevelTitle;
    /// <summary>解放条件表示ラベル</summary>
    public UILabel RefQuestLockedLabel;
    /// <summary>ロックアイコン</summary>
    public GameObject RefLockIcon;
    /// <summary>完了アイコン</summary>
    public GameObject RefDoneIcon;

    /// <summary>陣形パーティが編成済みであるかの判定式</summary>
    private static readonly Predicate<DRDataParty> IsSortiedParty = delegate(DRDataParty data)
    {
        // Matches parties whose SortieStatus has a value. OnSelectQuest counts these parties
        // against the sortie limit before it lets a Gate quest be selected.
        bool isSortied = true;
        return data.SortieStatus.HasValue == isSortied;
    };

    /// <summary>
    /// Runs every frame and copies alpha values from shared tweens held by
    /// DRGlobalCalculateManager. Rows that read the same tween therefore pulse together instead of
    /// each running its own animation.
    /// </summary>
    protected virtual void Update()
    {        
        // ボタンがスタミナ不足なら赤く点滅
        if ((IsStaminaUpperLimitShortage == true) && (RefQuestUIButton != null) && (RefQuestUIButton.isEnabled == true))
        {
            // Only the alpha is replaced; the red or green set in SettingQuestDetailData or
            // ChangeQuestActiveColor is kept. The enabled check stops a greyed-out, locked row
            // from blinking.
            RefStaminaValueLabel.color = new Color(RefStaminaValueLabel.color.r, RefStaminaValueLabel.color.g, RefStaminaValueLabel.color.b, DRGlobalCalculateManager.Inst.RefNewIconLowSpeedSyncTweenAlpha.value);
        }

        // 残り時間
        if ((RefRemainingDateTimeLabel != null) && RefRemainingDateTimeLabel.gameObject.activeSelf == true)
        {
            // The remaining-time text is written by CheckQuestUnlock. Here it only fades while its
            // object is active.
            RefRemainingDateTimeLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitSetIconSyncTweenAlpha.value;
        }

        // OR条件で解放されるクエストの場合で条件を満たしているかどうか
        if(RefQuestLockedLabel != null && RefQuestLockedLabel.gameObject.activeSelf == true)
        {
            // The locked label is shown by ChangeQuestActiveColor when the quest is closed, and it
            // pulses with the same tween as the remaining-time label.
            RefQuestLockedLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitSetIconSyncTweenAlpha.value;
        }

        // When the flag is off the alpha is pinned at 1. ChangeQuestActiveColor copies this alpha
        // into the icon's new color, so it keeps the current fade step.
        RefQuestTypeIconSprite.alpha = IsSwitchQuestTypeIcon ? DRGlobalCalculateManager.Inst.RefQuestTypeIconTweenAlpha.value : 1.0f;

        // Ranking quests also pulse their best-time widget and join-ranking label each frame. The
        // SwitchBestTimeRecord event subscription swaps which of the two is visible.
        if (QuestData != null && QuestData.IsEntriedRanking == true)
        {
            UpdateBestTimeRecordTween();
        }
    }

    private void OnDisable()
    {
        // Stops the five-second poll started in SetQuestData so a hidden row does not keep
        // rechecking. The string must match the method name exactly, because Unity finds the
        // method by name; renaming CheckQuestUnlock without updating these strings leaves the poll
        // running. Enabling the row again does not restart it; only SetQuestData does.
        if (IsInvoking("CheckQuestUnlock") == true)
        {
            CancelInvoke("CheckQuestUnlock");
        }
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        // On regaining focus, OnCompleteStateBlink swaps the status icons and replays their
        // TweenAlpha from the start.
        if (hasFocus == true)
        {
            OnCompleteStateBlink();
        }
    }

    private void OnFinishScene()
    {
        // Cancels the poll and removes the tween-event handlers. Each flag matches the one that
        // added a subscription in SettingQuestDetailData.
        if (IsInvoking("CheckQuestUnlock") == true)
        {
            CancelInvoke("CheckQuestUnlock");
        }
        if (IsSwitchQuestTypeIcon == true)
        {
            DRGlobalCalculateManager.OnQuestTypeIconTweenStart -= new DRGlobalCalculateManager.OnQuestTypeIconTween(SwitchQuestTypeIcon);
        }
        if (QuestData.IsEntriedRanking == true)
        {
            DRGlobalCalculateManager.OnQuestTypeIconTweenStart -= new DRGlobalCalculateManager.OnQuestTypeIconTween(SwitchBestTimeRecord);
        }
    }

    /// <summary>
    /// このクエストを選択
    /// </summary>
    public override void OnSelectQuest()
    {
        // If the date-change check returns true, selection is abandoned before any scene change or
        // popup.
        if (DRDateChangeCheck.Inst.CheckDateChange()) return;

        // Quest types outside these five cases fall through the switch and do nothing.
        switch (QuestData.QuestGroup.Type)
        {
            case EQuestType.Main:
            case EQuestType.Special:
            case EQuestType.Challenge:
            case EQuestType.Triathlon:
                {
                    // Uses the event-adjusted stamina cost, the same value shown in the stamina
                    // label. If current stamina is 20 and the cost is 25, the row goes to
                    // CheckQuestUseStamina instead of helper selection.
                    var needStamina = QuestData.StaminaRequiredWithEvent;
                    // スタミナが足りている場合
                    if (DRSharedUIUtility.GetNowUserStamina() >= needStamina)
                    {
                        ChangeQuestHelperSelectScene();
                    }
                    // スタミナが足りない場合
                    else
                    {
                        CheckQuestUseStamina(needStamina);
                    }
                    break;
                }

            // 救援
            case EQuestType.Gate:
                {
                    // Copies the FindAll result into a new list and counts only parties with a
                    // sortie status.
                    var sortiedParties = new List<DRDataParty>(DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList.FindAll(IsSortiedParty));
                    // 陣形の解放数よりパーティの数が少ない場合は選択可
                    if (sortiedParties.Count < DRData.DRDataManager.Instance.UnitManager.PartySortieCountMyMax)
                    {
                        ChangeQuestHelperSelectScene();
                    }
                    // すでに陣形が開放済みである場合選択不可
                    else
                    {
                        CreateGateQuestAlertPopUp();
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// 特務ゲージの条件ボタンを選択
    /// </summary>
    public void OnSelectSpecialQuestCondition()
    {
        CreateSpecialClearConditionPopUp();
    }

    /// <summary>
    /// クリア回数報酬設定からボタンが押されたときの処理
    /// </summary>
    public void OnSelectClearNumCondition()
    {
        CreateClearCountConditionPopUp();
    }

    /// <summary>
    /// クリア時間報酬設定からボタンが押されたときの処理
    /// </summary>
    public void OnSelectClearTimeCondition()
    {
        CreateClearTimeConditionPopUp();
    }

    /// <summary>
    /// 出撃制限条件 の条件ボタンを選択
    /// </summary>
    public void OnSelectSortieCondition()
    {
        // The popup is built without being added so that message size and pivot can be changed
        // before DRPopUpUtility.Add shows it. Literal backslash-n sequences in the description
        // become real line breaks.
        var settings = DRPopUpUtility.CreateAlertPopupNotAdd(
            Localization.Get("QuestData_SortieCondition"),
            QuestData.SortieConditionSet.Description.Replace("\\n", "\n"),
            Localization.Get("Common_Close"),
            DRCommonPopUpFrameBase.EButtonStyle.Blue,
            DRCommonPopUpUIBase.EPriorityLevel.System,
            null
            );

        settings.MessageSize = 23;
        settings.MessagePivotType = DRCommonPopUpMessageBox.EPivotType.Left;

        DRPopUpUtility.Add(settings);
    }

    /// <summary>
    /// スタミナ回復ポップアップを表示
    /// </summary>
    public void OnClickStaminaRecoveryPopUp(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
    {
        // Button1 and Button2 set the flag. Any other button type leaves the flag unchanged but
        // still closes the popup.
        switch (buttonType)
        {
            //使用するボタンが押された
            case DRCommonPopUpUIBase.EButtonType.Button1:
                PushButtonYesNo = EMSPopUpPushButtonYesNo.Yes;
                break;
            //使用しないボタンが押された
            case DRCommonPopUpUIBase.EButtonType.Button2:
                PushButtonYesNo = EMSPopUpPushButtonYesNo.No;
                break;
        }
        // Closing this popup leads to OnCloseStaminaRecoveryPopUp, registered as its close
        // delegate, which reads the flag set just above.
        DRPopUpUtility.Close(StaminaRecoveryItemPopupSettings);
    }

    /// <summary>
    /// スタミナ回復ポップアップを閉じる時 はい、いいえどちらかを押されたかの処理を行う
    /// </summary>
    public void OnCloseStaminaRecoveryPopUp()
    {
        // Yes starts a request to receive presents; on success OnSuccessGiftBox opens the present
        // box scene. No, or a flag still None, moves on to the magic-stone recovery popup.
        if (PushButtonYesNo == EMSPopUpPushButtonYesNo.Yes)
        {
            //今回取得したプレゼント全受け取り用
            var ctrl = DRCommunicationManager.StartCommunication(ECommunicationType.GetUserPresents, false, false) as DRGetUserPresentsNetworkCtrl;
            //ネットワーク完了後のデリゲート
            var reqEvent = new DRNetworkEventDefault();
            // The scene change waits for this success callback, so it happens only once the
            // request has finished.
            reqEvent.OnSuccess = this.OnSuccessGiftBox;
            ctrl.Init(reqEvent);
        }
        else
        {
            CreateUseMagicStoneRecoveryStaminaPopUp();
        }
    }

    /// <summary>
    /// スタミナがすくない場合のポップアップのボタンが押されたときの処理
    /// </summary>
    /// <param name="popupFrame"></param>
    /// <param name="buttonType"></param>
    public void OnClickStaminaPopUp(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
    {
        // Button1 is the recovery button of the popup built in
        // CreateUseMagicStoneRecoveryStaminaPopUp. Any other button records No.
        if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
        {
            // The flag is set to Yes even when stones are short. OnCloseStaminaPopUp checks the
            // stone count again, so no recovery request is sent in that case.
            PushButtonYesNo = EMSPopUpPushButtonYesNo.Yes;
            //マジックストーン足りないポップアップ表示
            if (DRData.DRDataManager.Instance.EconomyManager.MagicStones < 1)
            {
                // Fresh default settings each time, so nothing from an earlier shortage popup
                // carries over.
                MagicStoneShortPopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

                // When payment is allowed, the popup gets Yes/No and a click handler that can open
                // the purchase scene. Otherwise it gets only a Close button and no click delegate,
                // so it just informs.
                if (DRData.DRDataManager.Instance.ParameterManager.UserParameters.DisablePayment == false)
                {
                    // マジックストーンを購入するボタンが表示される
                    MagicStoneShortPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
                    MagicStoneShortPopupSettings.Title = Localization.Get("Quest_MagicStoneShortTitle");
                    MagicStoneShortPopupSettings.Message = Localization.Get("Quest_MagicStoneShortText");
                    MagicStoneShortPopupSettings.Button1Text = Localization.Get("Common_Yes");
                    MagicStoneShortPopupSettings.Button2Text = Localization.Get("Common_No");
                    MagicStoneShortPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
                    MagicStoneShortPopupSettings.OnClickDelegate = new DRCommonPopUpFrameBase.OnClickDelegateType(this.OnClickMagicStonePopUp);
                }
                else
                {
                    // マジックストーンを購入するボタンが表示されない
                    MagicStoneShortPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
                    MagicStoneShortPopupSettings.Title = Localization.Get("Quest_MagicStoneShortTitle");
                    MagicStoneShortPopupSettings.Message = Localization.Get("Quest_MagicStoneShortNotifyText");
                    MagicStoneShortPopupSettings.Button1Text = Localization.Get("Common_Close");
                    MagicStoneShortPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
                }

                // Close is called after the shortage popup is added, so the shortage popup appears
                // as the stamina popup is dismissed.
                MagicStoneShortPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
                DRPopUpUtility.Add(MagicStoneShortPopupSettings);
            }
        }
        else
        {
            PushButtonYesNo = EMSPopUpPushButtonYesNo.No;
        }
        DRPopUpUtility.Close(StaminaShortPopupSettings);
    }

    /// <summary>
    /// スタミナ上限が足りないポップアップの"はい"が押された場合に実行する
    /// </summary>
    public virtual void OnCloseStaminaPopUp()
    {
        // Runs as the close delegate of StaminaShortPopupSettings. Only Yes with at least one
        // magic stone sends the recovery request; every other case closes with no action.
        if (PushButtonYesNo == EMSPopUpPushButtonYesNo.Yes) 
        {
            if (DRData.DRDataManager.Instance.EconomyManager.MagicStones >= 1)
            {
                var ctrl = DRCommunicationManager.StartCommunication(ECommunicationType.PutUserStaminaRecover, false, false) as DRPutUserStaminaRecoverNetworkCtrl;
                var reqEvent = new DRNetworkEventDefault();
                // The success popup and its sound appear only after the server confirms the
                // recovery.
                reqEvent.OnSuccess = this.OnStaminaRecoverSuccess;
                ctrl.Init(reqEvent);
            }
        }
    }

    /// <summary>
    /// スタミナが回復した場合専用のポップアップが表示される
    /// </summary>
    public void OnStaminaRecoverSuccess()
    {
        // Always shows the same one-button popup; it does not check the recovered stamina value.
        SysGame.Sound.PlaySE("SE_Cmn_Recover_Stamina", null, 0.0f);
        var settings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
        settings.Title = Localization.Get("Quest_StaminaFullTitle");
        settings.Message = Localization.Get("Quest_StaminaFullText");
        settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
        settings.Button1Text = Localization.Get("Common_Ok");
        settings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
        DRPopUpUtility.Add(settings);
    }

    /// <summary>
    /// スタミナ上限が足りないのでマジックストーンを利用して回復させるか はい or いいえのどちらかが押された時の処理
    /// </summary>
    public virtual void OnClickMagicStonePopUp(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
    {
        // Button1 pushes the purchase scene onto the scene stack; every button closes the shortage
        // popup.
        if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
        {
            DRSceneTransCtrl.Inst.PushScene("PurchaseMagicStoneScene", DRFadeManager.FadeType.DarkFade, true, false);
        }
        DRPopUpUtility.Close(MagicStoneShortPopupSettings);
    }

    /// <summary>
    /// クエストデータの設定
    /// </summary>
    /// <param name="inQuestData"></param>
    public void SetQuestData(DRData.DRDataQuest inQuestData)
    {
        // Resets the background and icon colors, and hides the lock and done icons, before the
        // steps below. CheckQuestUnlock then greys them again only if the quest is still closed,
        // so nothing from a previously shown quest carries over.
        QuestData = inQuestData;
        RefQuestBG.color = Color.white;
        RefQuestTypeIconSprite.color = Color.white;
        if (RefLockIcon != null)
        {
            RefLockIcon.SetActive(false);
        }

        if (RefDoneIcon != null)
        {
            RefDoneIcon.SetActive(false);
        }

        //宝アイコンの設定
        SettingTreasureData();

        //クエスト詳細情報
        SettingQuestDetailData();

        //特別クリア条件
        SettingSpecialClearConditionsData();

        //クリア回数条件
        SettingClearNumConditionsData();

        // 出撃制限に関する情報を更新する
        SettingSortieConditionsData();

        //タイムクエスト情報
        SettingTimeQuestData();

        //クエスト背景の色設定
        SettingQuestBG();

        // ベストタイム達成回数報酬ボタンの状態を更新
        SetClearTimeRewardBtn();

        // The button is enabled before CheckQuestUnlock, which may disable it. Main and Gate
        // quests, and challenge quests without a unit limit, are never handled by
        // CheckQuestUnlock, so they stay enabled.
        if (RefQuestUIButton != null)
        {
            RefQuestUIButton.isEnabled = true;
        }

        //開放条件のチェック (解放条件を満たせていないては選択不可にする)
        CheckQuestUnlock();

        //クエスト開放を常に確認
        if (!IsInvoking("CheckQuestUnlock"))
        {
            // 5秒毎に確認
            InvokeRepeating("CheckQuestUnlock", 5.0f, 5.0f);
        }

        // Runs last because it reads the active state of the condition buttons, which the settings
        // calls above switch on or off.
        LineUpButtons();
    }

    /// <summary>
    /// 宝アイコンが押されたときの処理
    /// </summary>
    public void OnTreasureIconClick()
    {
        // No treasures means there is no detail scene to open, so the tap is ignored.
        if (QuestData.TreasureList.Count <= 0)
        {
            return;
        }

        // 選択しているQuestデータをsingletonに記録
        DRTemporaryGameData.DRQuestSelectData.SelectTreasureQuestData = QuestData;

        // 報酬詳細シーンへ遷移
        DRCommonUIUtility.ChangeScene("QuestTreasureMissionScene", RefListManager.RefSlideFadeUIData);
    }

    /// <summary>
    /// 完了状態のアイコンの点滅処理
    /// </summary>
    public void OnCompleteStateBlink()
    {
        // True when the quest cannot be continued, has a time limit, or has special-continue
        // restrictions. Only then do the status icons alternate with the no-continue icon.
        bool isSpecialContinue = (QuestData.IsContinueImpossible ||
                              QuestData.TimeLimit.HasValue ||
                              QuestData.IsSpecialContinueImpossible);

        // Each call swaps which of the paired icons is visible, so repeated calls make the status
        // icon and the no-continue icon take turns. Without isSpecialContinue, New only replays
        // its tween and cleared states just force their icon on.
        switch (QuestData.Status)
        {
            case EQuestStatus.New:
                if (isSpecialContinue == true)
                {
                    if (RefStateNewIcon.activeSelf == true)
                    {
                        SetStateIconEnable(RefStateNewIcon, false);
                        SetStateIconEnable(RefStateNoContinueIcon, true);
                        PlayTweenAnim(RefStateNoContinueIcon);
                    }
                    else
                    {
                        SetStateIconEnable(RefStateNewIcon, true);
                        SetStateIconEnable(RefStateNoContinueIcon, false);
                        PlayTweenAnim(RefStateNewIcon);
                    }
                }
                else
                {
                    PlayTweenAnim(RefStateNewIcon);
                }
                break;
            case EQuestStatus.Cleared:
            case EQuestStatus.SpecialCleared:
                if (isSpecialContinue == true)
                {
                    if (RefStateClearIcon.activeSelf == true)
                    {
                        SetStateIconEnable(RefStateClearIcon, false);
                        SetStateIconEnable(RefStateNoContinueIcon, true);
                        PlayTweenAnim(RefStateNoContinueIcon);
                    }
                    else
                    {
                        SetStateIconEnable(RefStateClearIcon, true);
                        SetStateIconEnable(RefStateNoContinueIcon, false);
                        PlayTweenAnim(RefStateClearIcon);
                    }
                }
                else
                {
                    SetStateIconEnable(RefStateClearIcon, true);
                }
                break;
            case EQuestStatus.Complete:
                // Unit-limit quests show the clear icon even when complete, matching the choice in
                // SettingQuestDetailData.
                if (QuestData.QuestGroup.IsUnitLimitQuest == true)
                {
                    if (isSpecialContinue == true)
                    {
                        if (RefStateClearIcon.activeSelf == true)
                        {
                            SetStateIconEnable(RefStateClearIcon, false);
                            SetStateIconEnable(RefStateNoContinueIcon, true);
                            PlayTweenAnim(RefStateNoContinueIcon);
                        }
                        else
                        {
                            SetStateIconEnable(RefStateClearIcon, true);
                            SetStateIconEnable(RefStateNoContinueIcon, false);
                            PlayTweenAnim(RefStateClearIcon);
                        }
                    }
                    else
                    {
                        SetStateIconEnable(RefStateClearIcon, true);
                    }
                }
                else
                {
                    if (isSpecialContinue == true)
                    {
                        if (RefStateCompleteIcon.activeSelf == true)
                        {
                            SetStateIconEnable(RefStateCompleteIcon, false);
                            SetStateIconEnable(RefStateNoContinueIcon, true);
                            PlayTweenAnim(RefStateNoContinueIcon);
                        }
                        else
                        {
                            SetStateIconEnable(RefStateCompleteIcon, true);
                            SetStateIconEnable(RefStateNoContinueIcon, false);
                            PlayTweenAnim(RefStateCompleteIcon);
                        }
                    }
                    else
                    {
                        SetStateIconEnable(RefStateCompleteIcon, true);
                    }
                }
                break;
            // NotCleared and Unavailable have no status icon of their own, so only the no-continue
            // icon is shown, and only when it applies.
            case EQuestStatus.NotCleared:
                if (isSpecialContinue == true)
                {
                    SetStateIconEnable(RefStateNoContinueIcon, true);
                }
                break;
            case EQuestStatus.Unavailable:
                if (isSpecialContinue == true)
                {
                    SetStateIconEnable(RefStateNoContinueIcon, true);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// TweenAlphaの再生
    /// </summary>
    private void PlayTweenAnim(GameObject target)
    {
        // Restarts the alpha tween from its first frame. Objects without a TweenAlpha are left as
        // they are.
        var alpha = target.GetComponent<TweenAlpha>();
        if (alpha == null)
        {
            return;
        }

        alpha.ResetToBeginning();
        alpha.PlayForward();
    }

    /// <summary>
    /// TweenAlphaの停止
    /// </summary>
    private void StopTweenAnim(GameObject target, float alpha)
    {
        // Disables the tween and then fixes the sprite alpha at the given value. If the alpha were
        // left mid-fade, the icon would stay partly transparent.
        var tweenAlpha = target.GetComponent<TweenAlpha>();
        if (tweenAlpha == null)
        {
            return;
        }

        tweenAlpha.enabled = false;

        // A missing UISprite leaves the tween disabled but the alpha untouched.
        var sprite = target.GetComponent<UISprite>();
        if (sprite == null)
        {
                return;
        }
        // 点滅の途中で停止したときに、徐々に暗くなってしまうのを防ぐ
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
    }

    /// <summary>
    /// ボタンの一列化を行う。
    /// </summary>
    private void LineUpButtons()
    {
        // ボタンリスト
        var buttonObjList = new List<GameObject>();

        // ボタンを有効状態に設定する。
        if (RefClearCountRewardConditionData.ButtonObj.activeSelf == true)
        {
            // The order of these checks sets the order from right to left: clear count, then
            // special clear, then clear time. Inactive buttons are skipped, so the active ones
            // close up.
            buttonObjList.Add(RefClearCountRewardConditionData.ButtonObj);
        }

        if (RefSpecialClearConditionData.ButtonObj.activeSelf == true)
        {
            buttonObjList.Add(RefSpecialClearConditionData.ButtonObj);
        }

        if (RefClearTimeRewardConditionData.ButtonObj.activeSelf == true)
        {
            buttonObjList.Add(RefClearTimeRewardConditionData.ButtonObj);
        }

        // With all three buttons active, x becomes 205, 97 and -11. With only the special-clear
        // and clear-time buttons active, they take 205 and 97.
        const float FirstPositionX  = 205;
        const float LineUpOffsetX   = 108;

        // リストの先頭のボタンの位置Xを設定する
        var pos = FirstPositionX;

        // 一列に並べる
        for (int i = 0; i < buttonObjList.Count; i++)
        {
            var trans = buttonObjList[i].transform;
            var newLocalPosition = trans.localPosition;
            newLocalPosition.x = pos;
            trans.localPosition = newLocalPosition;

            // 次のXポジションの設定
            pos -= LineUpOffsetX;
        }
    }


    /// <summary>
    /// 宝アイコンの設定
    /// </summary>
    private void SettingTreasureData()
    {
        // A null list is treated as zero treasures, which hides all three layouts.
        TreasureIcon treasureIcon = null;
        int treasureNum = 0;
        if (null != QuestData.TreasureList)
        {
            treasureNum = QuestData.TreasureList.Count;
        }

        // Toggling the layouts first means that for 0 or more than 3 treasures all layouts are
        // already hidden when the method returns below.
        SwitchDisplayTreasureIcon(treasureNum);

        switch (treasureNum)
        {
            case 1: treasureIcon = RefTreasures1; break;
            case 2: treasureIcon = RefTreasures2; break;
            case 3: treasureIcon = RefTreasures3; break;
        }
        // Counts without a matching layout stop here; the active layout has already been chosen.
        if (treasureIcon == null) return;

        DRDataTreasure firstTreasure =
            (null != QuestData.TreasureList && QuestData.TreasureList.Count > 0) ?
            QuestData.TreasureList[0] : null;
        if (firstTreasure != null)
        {
            // Every background slot uses the element of the first treasure, whatever the others
            // are.
            foreach (var icon in treasureIcon.Icon_BG)
            {
                icon.spriteName = DRCommonUIUtility.GetTreasureElementSpriteName(firstTreasure.Element);
            }
        }

        if (null != QuestData.TreasureList)
        {
            for (int i = 0; i < QuestData.TreasureList.Count; i++)
            {
                // Each treasure's icon shows whether it has been collected. Treasure i writes to
                // Icon[i], so the layout's Icon list must be at least as long as the treasure
                // list.
                treasureIcon.Icon[i].spriteName = QuestData.TreasureList[i].Collected ? "Quest_TreasureIcon_Get" : "Quest_TreasureIcon";
            }
        }
    }

    /// <summary>
    /// クエスト詳細情報の設定
    /// </summary>
    private void SettingQuestDetailData()
    {
        // Splits the name into its first character and the rest, shown in two labels. For a quest
        // named "Forest", the head label gets "F" and the name label gets "orest". An empty name
        // would throw at Name[0].
        string questName = QuestData.Name;
        string nameHead;
        char head = QuestData.Name[0];
        nameHead = head.ToString();

        questName = questName.Remove(0, 1);

        // 難易度アイコンの設定
        IsSwitchQuestTypeIcon = false;
        // The icon is shown when any of the three restrictions apply. The sprite is chosen below,
        // with no-continue or time limit taking priority over special continue.
        RefQuestTypeIconSprite.gameObject.SetActive(QuestData.IsContinueImpossible == true
              || QuestData.TimeLimit.HasValue == true
              || QuestData.IsSpecialContinueImpossible == true);
        if (QuestData.IsContinueImpossible == true
              || QuestData.TimeLimit.HasValue == true)
        {
            RefQuestTypeIconSprite.spriteName = ImpossibleContinueIconSpriteName;
        }
        else if (QuestData.IsSpecialContinueImpossible == true)
        {
            RefQuestTypeIconSprite.spriteName = SpecialContinueSpriteName;
        }
        RefQuestTypeIconSprite.MakePixelPerfect();
        // Removing a handler that is not subscribed does nothing. Both handlers are removed on
        // every call, so a reused row ends up with at most one subscription each.
        DRGlobalCalculateManager.OnQuestTypeIconTweenStart -= new DRGlobalCalculateManager.OnQuestTypeIconTween(SwitchQuestTypeIcon);
        DRGlobalCalculateManager.OnQuestTypeIconTweenStart -= new DRGlobalCalculateManager.OnQuestTypeIconTween(SwitchBestTimeRecord);
        if (IsSwitchQuestTypeIcon == true)
        {
            // Earlier subscriptions from this row are removed above, so each flag holds at most
            // one. OnFinishScene removes one per flag.
            DRGlobalCalculateManager.OnQuestTypeIconTweenStart += new DRGlobalCalculateManager.OnQuestTypeIconTween(SwitchQuestTypeIcon);
        }

        // Ranking quests get the event that toggles between the best-time widget and the
        // join-ranking label. Update also calls UpdateBestTimeRecordTween for these quests.
        if (QuestData.IsEntriedRanking == true)
        {
            DRGlobalCalculateManager.OnQuestTypeIconTweenStart += new DRGlobalCalculateManager.OnQuestTypeIconTween(SwitchBestTimeRecord);
        }

        // The head label is filled first because its width decides where the rest of the name
        // starts.
        RefQuestHeadNameLabel.text = nameHead;
        RefQuestNameLabel.text = questName;
        // 難易度ラベルには色付き文字を入れる必要がある
        SetColoredDifficultyLabel();

        var pos = RefQuestNameLabel.transform.localPosition;
        // The name label starts right after the head character: if the head label sits at x 10 and
        // is 24 wide, the name starts at x 34.
        float x = RefQuestHeadNameLabel.transform.localPosition.x + RefQuestHeadNameLabel.width;
        RefQuestNameLabel.transform.localPosition = new Vector3(x, pos.y, pos.z);
        
        // The numeric level label is hidden. Difficulty is shown by the star icons below.
        RefLevelLabel.gameObject.SetActive(false);

        // Icon i is filled when i + 1 is no greater than the star count. With 3 stars and 5 icons,
        // icons 0–2 are filled and icons 3–4 are empty.
        int difficultyStar = QuestData.DifficultyStar;
        // レベルによって星表示をかえる
        for (int i = 0; i < RefLevelIcons.Length; i++)
        {
            RefLevelIcons[i].spriteName = (i + 1 <= difficultyStar) ? "Quest_Icon_LevelStar01" : "Quest_Icon_LevelStar00";
        }

        switch (QuestData.QuestGroup.Type)
        {
            case EQuestType.Main:
            case EQuestType.Special:
            case EQuestType.Challenge:
            case EQuestType.Triathlon:
                {
                    // Stamina-cost quests show the stamina panel and hide the gate panel. Colors
                    // are reset to their open state here, and ChangeQuestActiveColor may grey them
                    // later.
                    RefStaminaDataObj.SetActive(true);
                    RefLimitTimeDataObj.SetActive(false);
                    var needStamina = QuestData.StaminaRequiredWithEvent;
                    RefStaminaLabel.text = Localization.Get("QuestData_Stamina_Title");
                    RefStaminaValueLabel.text = needStamina.ToString();
                    RefLevelLabel.color = new Color(1.0f, 0.5568628f, 0.41960785f); // = 突出色A
                    RefLevelTitle.color = Color.white;
                    for (int i = 0; i < RefLevelIcons.Length; i++)
                    {
                        RefLevelIcons[i].color = Color.white;
                    }

                    // This flag drives the red alpha blink in Update and chooses red or green for
                    // the value.
                    IsStaminaUpperLimitShortage = DRSharedUIUtility.GetNowUserStamina() < needStamina;

                    RefStaminaValueLabel.color = IsStaminaUpperLimitShortage ? Color.red : new Color(0.0f, 0.65882355f, 0.0f); // = DE突出色B
                    if (RefQuestLockedLabel != null)
                    {
                        RefQuestLockedLabel.gameObject.SetActive(false);
                    }
                    break;
                }
            // Gate quests show the raw StaminaRequired in the gate panel rather than the
            // event-adjusted cost. The gate label is moved left by the value label's width so the
            // two sit side by side.
            case EQuestType.Gate:
                {
                    RefStaminaDataObj.SetActive(false);
                    RefLimitTimeDataObj.SetActive(true);
                    RefLimitTimeValueLabel.text = QuestData.StaminaRequired.ToString();
                    RefLimitTimeLabel.gameObject.transform.localPosition =
                        new Vector3(RefLimitTimeValueLabel.gameObject.transform.localPosition.x - RefLimitTimeValueLabel.width,
                                    RefLimitTimeLabel.gameObject.transform.localPosition.y,
                                    RefLimitTimeLabel.gameObject.transform.localPosition.z);
                    RefLevelLabel.gameObject.transform.localPosition =
                        new Vector3(-28.0f,
                                    RefLevelLabel.gameObject.transform.localPosition.y,
                                    RefLevelLabel.gameObject.transform.localPosition.z);
                    // Gate quests never blink for stamina shortage.
                    IsStaminaUpperLimitShortage = false;
                    break;
                }
        }

        // The localized format receives the wave count as its only argument.
        RefBattleLabel.text = string.Format(Localization.Get("QuestData_Battle"), QuestData.WaveCount);

        // クリア状態のスプライトを非表示
        TweenAlpha tweenAlpha;
        // Tweens are rewound and every status icon is hidden and reset to white, so icons from a
        // previously shown quest do not remain. The switch below then turns on only the icon for
        // the current status.
        tweenAlpha = RefStateNewIcon.GetComponent<TweenAlpha>();
        if (!!tweenAlpha) { tweenAlpha.ResetToBeginning(); }
        tweenAlpha = RefStateClearIcon.GetComponent<TweenAlpha>();
        if (!!tweenAlpha) { tweenAlpha.ResetToBeginning(); }
        tweenAlpha = RefStateSpecialClearIcon.GetComponent<TweenAlpha>();
        if (!!tweenAlpha) { tweenAlpha.ResetToBeginning(); }
        SetStateIconEnable(RefStateNewIcon, false, Color.white);
        SetStateIconEnable(RefStateClearIcon, false, Color.white);
        SetStateIconEnable(RefStateSpecialClearIcon, false, Color.white);
        SetStateIconEnable(RefStateNoContinueIcon, false, Color.white);
        SetStateIconEnable(RefStateCompleteIcon, false, Color.white);

        bool isSpecialContinue = (QuestData.IsContinueImpossible ||
                      QuestData.TimeLimit.HasValue ||
                      QuestData.IsSpecialContinueImpossible);

        // New always blinks. Cleared and Complete blink only for restricted quests. NotCleared and
        // Unavailable show only the no-continue icon, and only when it applies.
        switch (QuestData.Status)
        {
            case EQuestStatus.New:
                // 攻略状況は [New] で表示
                SetStateIconEnable(RefStateNewIcon, true);
                PlayTweenAnim(RefStateNewIcon);
                break;
            case EQuestStatus.Cleared:
            case EQuestStatus.SpecialCleared:
                // 攻略状況は [Cleared] で表示
                SetStateIconEnable(RefStateClearIcon, true);
                // SpecialContinue以外は表示しない
                if (isSpecialContinue == true)
                {
                    PlayTweenAnim(RefStateClearIcon);
                }
                break;
            case EQuestStatus.Complete:
                if (QuestData.QuestGroup.IsUnitLimitQuest == true)
                {
                    // 攻略状況は [Cleared] で表示
                    SetStateIconEnable(RefStateClearIcon, true);
                    // SpecialContinue以外は表示しない
                    if (isSpecialContinue == true)
                    {
                        PlayTweenAnim(RefStateClearIcon);
                    }
                }
                else
                {
                    // 攻略状況は [Complete] で表示
                    SetStateIconEnable(RefStateCompleteIcon, true);
                    // SpecialContinue以外は表示しない
                    if (isSpecialContinue == true)
                    {
                        PlayTweenAnim(RefStateCompleteIcon);
                    }
                }
                break;
            case EQuestStatus.NotCleared:
                // SpecialContinue以外は表示しない
                if (isSpecialContinue == true)
                {
                    SetStateIconEnable(RefStateNoContinueIcon, true);
                }
                break;
            case EQuestStatus.Unavailable:
                // SpecialContinue以外は表示しない
                if (isSpecialContinue == true)
                {
                    SetStateIconEnable(RefStateNoContinueIcon, true);
                    // An unavailable quest's no-continue icon is held at full alpha with its tween
                    // stopped, so it shows steadily rather than blinking.
                    StopTweenAnim(RefStateNoContinueIcon, 1.0f);
                }
                break;
        }
    }

    /// <summary>
    /// 状態アイコンの表示を設定
    /// </summary>
    private void SetStateIconEnable(GameObject target, bool enabled)
    {
        // Without a UISprite the object is not toggled at all. Alpha is set along with the active
        // flag so a reshown icon does not keep an old faded alpha.
        var uiSprite = target.GetComponent<UISprite>();
        if (uiSprite == null) return;

        uiSprite.alpha = enabled ? 1 : 0;
        target.SetActive(enabled);
    }

    /// <summary>
    /// 状態アイコンの表示を設定(色指定あり)
    /// </summary>
    private void SetStateIconEnable(GameObject target, bool enabled, Color color)
    {
        // Same as the two-argument overload, but it also resets the color. SettingQuestDetailData
        // uses this to clear the grey that ChangeQuestActiveColor may have set.
        var uiSprite = target.GetComponent<UISprite>();
        if (uiSprite == null) return;

        uiSprite.alpha = enabled ? 1 : 0;
        uiSprite.color = color;
        target.SetActive(enabled);
    }

    /// <summary>
    /// 特別クリア条件データの設定
    /// </summary>
    private void SettingSpecialClearConditionsData()
    {
        // Rows without this button skip the special-clear setup entirely.
        if (RefSpecialClearConditionData.ButtonObj == null)
        {
            return;
        }

        // The button is hidden when the quest or its special-clear condition is unavailable.
        // Otherwise the check mark shows for SpecialCleared or Complete.
        if (QuestData.Status == EQuestStatus.Unavailable ||
            QuestData.SpecialClearConditionStatus == DRDataQuest.ESpecialClearConditionStatus.Unavailable)
        {
            RefSpecialClearConditionData.ButtonObj.SetActive(false);
        }
        else
        {
            // 特別クリアだったらチェックマークを付けておく
            var isSpecialClear = (QuestData.Status == EQuestStatus.SpecialCleared ||
                                  QuestData.Status == EQuestStatus.Complete);

            RefSpecialClearConditionData.ButtonSprite.spriteName = this.QuestClearNumButtonSpriteName;
            RefSpecialClearConditionData.CheckIconSprite.gameObject.SetActive(isSpecialClear);
            RefSpecialClearConditionData.ButtonObj.SetActive(true);
        }
    }

    /// <summary>
    /// クリア回数報酬設定の設定
    /// </summary>
    private void SettingClearNumConditionsData()
    {
        // クリア回数報酬設定がなかったら非表示
        if (QuestData.QuestClearCountRewardList.Count <= 0)
        {
            // Returning here also avoids indexing the last element of an empty reward list below.
            RefClearCountRewardConditionData.ButtonObj.SetActive(false);
            return;
        }

        // クリア回数報酬設定があったら表示
        RefClearCountRewardConditionData.ButtonObj.SetActive(true);


        // クリア回数条件に満たされているかを、最終段階かで判定
        bool isFinalLevelClear = QuestData.ClearCount >= QuestData.QuestClearCountRewardList[QuestData.QuestClearCountRewardList.Count - 1].ClearCount;
        
        // 繰り返し報酬が最後の報酬より大きい
        bool isLoopingClear = QuestData.LastClearCountReward.IsLooping && !(QuestData.ClearCount < QuestData.LastClearCountReward.ClearCount);

        // Rewards at clear counts 1, 5 and 10 with ClearCount 10 give isFinalLevelClear true. If
        // the last reward loops and ClearCount is at least its count, the loop icon replaces the
        // check and is always shown.
        if (isLoopingClear)
        {
            RefClearCountRewardConditionData.ButtonSprite.spriteName = this.QuestClearNumButtonSpriteName;
            RefClearCountRewardConditionData.CheckIconSprite.spriteName = "Quest_Icon_Loop";
            RefClearCountRewardConditionData.CheckIconSprite.gameObject.SetActive(true);

            // Both branches set scale and position explicitly because the same check sprite serves
            // as the loop icon and the check mark, and the row may switch between them.
            var loopingScale = RefClearCountRewardConditionData.CheckIconSprite.transform.localScale;
            loopingScale.x = 0.9f;
            loopingScale.y = 0.9f;
            RefClearCountRewardConditionData.CheckIconSprite.transform.localScale = loopingScale;

            var loopingLocalPosition = RefClearCountRewardConditionData.CheckIconSprite.transform.localPosition;
            loopingLocalPosition.x = -42.0f;
            loopingLocalPosition.y = 1.0f;
            RefClearCountRewardConditionData.CheckIconSprite.transform.localPosition = loopingLocalPosition;
        }
        else
        {
            RefClearCountRewardConditionData.ButtonSprite.spriteName = this.QuestClearNumButtonSpriteName;
            RefClearCountRewardConditionData.CheckIconSprite.spriteName = "Quest_Icon_Check";
            RefClearCountRewardConditionData.CheckIconSprite.gameObject.SetActive(isFinalLevelClear);

            var checkScale = RefClearCountRewardConditionData.CheckIconSprite.transform.localScale;
            checkScale.x = 1.0f;
            checkScale.y = 1.0f;
            RefClearCountRewardConditionData.CheckIconSprite.transform.localScale = checkScale;

            var checkLocalPosition = RefClearCountRewardConditionData.CheckIconSprite.transform.localPosition;
            checkLocalPosition.x = -39.0f;
            checkLocalPosition.y = 8.0f;
            RefClearCountRewardConditionData.CheckIconSprite.transform.localPosition = checkLocalPosition;
        }
    }

    /// <summary>
    /// 出撃制限情報を設定
    /// </summary>
    private void SettingSortieConditionsData()
    {
        // Rows without this button skip this step. With a sortie condition the button is shown
        // with its check hidden, and OnSelectSortieCondition shows the condition text.
        if (RefSortieConditionData.ButtonObj == null)
        {
            return;
        }

        if (QuestData.SortieConditionSet == null)
        {
            RefSortieConditionData.ButtonObj.SetActive(false);
        }
        else
        {
            // 制限情報が存在しても, チェック表示はOFFにする
            RefSortieConditionData.CheckIconSprite.gameObject.SetActive(false);
            RefSortieConditionData.ButtonObj.SetActive(true);
        }
    }

    /// <summary>
    /// 期間限定クエストの情報を設定
    /// </summary>
    private void SettingTimeQuestData()
    {
        // 制限時間のみ
        bool isTimeLimitOnly = false;

        // ベストタイムのみ
        bool isBestTimeOnly = false;

        // 制限時間+ベストタイム
        bool isTimeLimitAndBestTime = false;

        // Placeholder for every time component when there is no best record yet.
        const string ZeroTime = "- -";

        string bestHour = ZeroTime;
        string bestMinute = ZeroTime;
        string bestSec = ZeroTime;

        // With no best record the three parts keep the placeholder, and the seconds label uses the
        // larger font size below.
        if (QuestData.BestRecord.HasValue)
        {
            // ベストレコードの文字列取り出し
            DRCommonUIUtility.ConvertTimeRecordToString(
                QuestData.BestRecord.Value, out bestHour, out bestMinute, out bestSec, 2);
        }
        
        // Three cases pick one of three panels: time attack with a limit, time attack only, or
        // limit only. With neither flag set, all three flags stay false and every panel is hidden
        // at the end.
        if (QuestData.TimeAttack == true &&
            QuestData.TimeLimit.HasValue == true)
        {
            // 制限時間とベストタイムあり
            isTimeLimitAndBestTime = true;

            // TimeLimit is in seconds: 150 becomes "02 : 30", with ": 00" in the back label. Only
            // the minute and second components are written, so any whole hours are not shown.
            var ts = new System.TimeSpan(0, 0, QuestData.TimeLimit.Value);

            if (RefTimeAttackAndTimeLimitData.TimeLimitHeadLabel != null)
            {
                RefTimeAttackAndTimeLimitData.TimeLimitHeadLabel.text = ts.Minutes.ToString("D2") + " : " + ts.Seconds.ToString("D2");
            }
            
            if (RefTimeAttackAndTimeLimitData.TimeLimitBackLabel != null)
            {
                RefTimeAttackAndTimeLimitData.TimeLimitBackLabel.text = ": 00";
            }

            RefTimeAttackAndTimeLimitData.BestTimeHeadLabel.text = bestHour + " : " + bestMinute;
            RefTimeAttackAndTimeLimitData.BestTimeBackLabel.text = ": " + bestSec;

            // A real record uses font size 16 for the seconds part; the placeholder uses 18.
            if (QuestData.BestRecord.HasValue)
            {
                RefTimeAttackAndTimeLimitData.BestTimeBackLabel.fontSize = 16;
            }
            else
            {
                RefTimeAttackAndTimeLimitData.BestTimeBackLabel.fontSize = 18;
            }
            // Starting state for the ranking toggle: best time visible at full alpha, join-ranking
            // label hidden. SwitchBestTimeRecord then flips both on each tween event.
            RefTimeAttackAndTimeLimitData.BestTimeRecordWidget.alpha = 1.0f;
            RefTimeAttackAndTimeLimitData.BestTimeRecordWidget.gameObject.SetActive(true);
            RefTimeAttackAndTimeLimitData.JoinRankingLabel.gameObject.SetActive(false);
        }
        else if (QuestData.TimeAttack == true &&
            QuestData.TimeLimit.HasValue == false)
        {
            // ベストタイムのみ
            isBestTimeOnly = true;

            RefTimeAttackData.BestTimeHeadLabel.text = bestHour + " : " + bestMinute;
            RefTimeAttackData.BestTimeBackLabel.text = ": " + bestSec;

            if (QuestData.BestRecord.HasValue)
            {
                RefTimeAttackData.BestTimeBackLabel.fontSize = 16;
            }
            else
            {
                RefTimeAttackData.BestTimeBackLabel.fontSize = 18;
            }

            RefTimeAttackData.BestTimeRecordWidget.alpha = 1.0f;
            RefTimeAttackData.BestTimeRecordWidget.gameObject.SetActive(true);
            RefTimeAttackData.JoinRankingLabel.gameObject.SetActive(false);
        }
        else if (QuestData.TimeAttack == false &&
            QuestData.TimeLimit.HasValue == true)
        {
            // 制限時間のみ
            isTimeLimitOnly = true;

            // Same minutes-and-seconds formatting as the combined case, written into the
            // limit-only panel.
            var ts = new System.TimeSpan(0, 0, QuestData.TimeLimit.Value);

            if(RefTimeLimitData.TimeLimitHeadLabel != null)
            {
                RefTimeLimitData.TimeLimitHeadLabel.text = ts.Minutes.ToString("D2") + " : " + ts.Seconds.ToString("D2");
            }

            if (RefTimeLimitData.TimeLimitBackLabel != null)
            {
                RefTimeLimitData.TimeLimitBackLabel.text = ": 00";
            }
            RefTimeLimitData.BestTimeHeadLabel.text = bestHour + " : " + bestMinute;
            RefTimeLimitData.BestTimeBackLabel.text = ": " + bestSec;

            if (QuestData.BestRecord.HasValue)
            {
                RefTimeLimitData.BestTimeBackLabel.fontSize = 16;
            }
            else
            {
                RefTimeLimitData.BestTimeBackLabel.fontSize = 18;
            }

            RefTimeLimitData.BestTimeRecordWidget.alpha = 1.0f;
            RefTimeLimitData.BestTimeRecordWidget.gameObject.SetActive(true);
            RefTimeLimitData.JoinRankingLabel.gameObject.SetActive(false);
        }
            
        // Which panel shows depends on the flags set above. Best-time-only uses RefTimeAttackData;
        // each of the other two cases uses its own data object.
        if (RefTimeAttackData.DataObj != null)
        {
            RefTimeAttackData.DataObj.SetActive(isBestTimeOnly);
        }
        if (RefTimeLimitData.DataObj != null)
        {
            RefTimeLimitData.DataObj.SetActive(isTimeLimitOnly);
        }
        if (RefTimeAttackAndTimeLimitData.DataObj != null)
        {
            RefTimeAttackAndTimeLimitData.DataObj.SetActive(isTimeLimitAndBestTime);
        }
    }

    /// <summary>
    /// クエストの状態によってクエスト背景色変更
    /// </summary>
    protected void SettingQuestBG()
    {
        // The technical flag only affects Gate quests. Special, Challenge and Triathlon always use
        // the same background, and every other type uses the normal main background.
        var isTechnicalQuest = (QuestData.RoutineType == EQuestRoutineType.Technical);

        // Rows without a background sprite skip this step.
        if (RefQuestBG == null)
        {
            return;
        }

        switch (QuestData.QuestGroup.Type)
        {
            case EQuestType.Gate:
                RefQuestBG.spriteName = isTechnicalQuest ? TechnicalFriendQuestBaseSpriteName : NormalFriendQuestBaseSpriteName;
                break;

            case EQuestType.Special:
            case EQuestType.Challenge:
            case EQuestType.Triathlon:
                RefQuestBG.spriteName = TechnicalSpecialQuestBaseSpriteName;
                break;

            default:  // case EQuestType.Main
                RefQuestBG.spriteName = NormalMainQuestBaseSpriteName;
                break;
        }
    }

    /// <summary>
    /// ベストタイム達成回数報酬ボタンの状態を更新する処理
    /// </summary>
    private void SetClearTimeRewardBtn()
    {
        // The reward button is shown only for time-attack quests that have clear-time rewards.
        if (RefClearTimeRewardBtn == null)
        {
            return;
        }

        var enable = QuestData.TimeAttack && QuestData.QuestClearTimeRewardList.Count > 0;
        RefClearTimeRewardBtn.SetActive(enable);

        // All received when the received-ID count equals the reward count. Three rewards and three
        // received IDs show the check.
        bool isAllReceived = QuestData.QuestClearTimeRewardList.Count == QuestData.ReceivedBestRecordRewardIds.Count;
        RefClearTimeRewardConditionData.CheckIconSprite.gameObject.SetActive(isAllReceived);
    }

    /// <summary>
    /// 特別クリア条件処理
    /// 特別クリア条件一覧のポップアップを表示する
    /// </summary>
    private void CreateSpecialClearConditionPopUp()
    {
        // The popup prefab is created as a child of this row. The new instance's UIPanel becomes
        // the popup panel, and its script gets the settings before Add shows it.
        if (RefSpecialClearConditionData.PopUpObj == null)
        {
            return;
        }

        GameObject popObj = DRUtility.Instantiate(RefSpecialClearConditionData.PopUpObj, gameObject.transform);
        DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        settings.Panel = popObj.GetComponent<UIPanel>();
        settings.CenterPanel = false;
        settings.Location = new Vector2(0, 0);
        settings.UseDarkFade = true;
        settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;

        DRSpecialClearConditionListPopUp script = popObj.GetComponent<DRSpecialClearConditionListPopUp>();
        script.Settings = settings;

        // The popup receives the whole quest record and reads the special-clear conditions from
        // it.
        script.SettingQuestData(QuestData);

        DRPopUpUtility.Add(settings);
    }

    /// <summary>
    /// クリア回数報酬設定処理
    /// クリア回数報酬情報の詳細ポップアップを表示する処理
    /// </summary>
    private void CreateClearCountConditionPopUp()
    {
        // Like the special-clear popup, but placed 36 units higher with no dark fade. It uses the
        // priority configured on this row for both the popup and its layer.
        if (RefClearCountRewardConditionData.PopUpObj == null)
        {
            return;
        }
        GameObject popObj = DRUtility.Instantiate(RefClearCountRewardConditionData.PopUpObj, gameObject.transform);
        DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();

        // popupPanel.depthを自動で行なっているが、ポップアップ自体の優先度の
        // settings.PriorityLevelを変更しているので、Settingから設定できるように
        settings.Panel = popObj.GetComponent<UIPanel>();
        settings.CenterPanel = false;
        settings.Location = new Vector2(0, 36);
        // Panel depth is worked out from the popup priority, so this row-level setting decides how
        // the popup stacks against others.
        settings.PriorityLevel = ClearCountUpPopUpPriorityLevel;

        DRClearCountRewardConditionPopUp script = popObj.GetComponent<DRClearCountRewardConditionPopUp>();
        script.Settings = settings;

        script.SettingClearCountRewardCondition(QuestData, false);
        script.SettingPopUpLayer(ClearCountUpPopUpPriorityLevel);
        DRPopUpUtility.Add(settings);
    }

    /// <summary>
    /// クリア時間報酬設定処理
    /// クリア時間報酬情報の詳細ポップアップを表示する処理
    /// </summary>
    private void CreateClearTimeConditionPopUp()
    {
        // Same structure as the clear-count popup, using the clear-time prefab, script and
        // priority.
        if (RefClearTimeRewardConditionData.PopUpObj == null)
        {
            return;
        }

        GameObject popObj = DRUtility.Instantiate(RefClearTimeRewardConditionData.PopUpObj, gameObject.transform);
        DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();

        settings.Panel = popObj.GetComponent<UIPanel>();
        settings.CenterPanel = false;
        settings.Location = new Vector2(0, 36);
        settings.PriorityLevel = ClearTimePopUpPriorityLevel;

        DRClearTimeRewardConditionPopUp script = popObj.GetComponent<DRClearTimeRewardConditionPopUp>();
        script.Settings = settings;

        script.SettingClearTimeRewardCondition(QuestData, false);
        script.SettingPopUpLayer(ClearTimePopUpPriorityLevel);
        DRPopUpUtility.Add(settings);
    }

    /// <summary>
    /// 選択できない救援クエストを選択した時に表示するポップアップを作成
    /// </summary>
    private void CreateGateQuestAlertPopUp()
    {
        // Shown when every sortie slot is already used by a party. It adds its own popup and needs
        // no close callback.
        DRPopUpUtility.CreateAlertPopup(
            Localization.Get("Quest_Gate_Alert_Title"), // 救援陣形 解放数エラー
            27,
            Localization.Get("Quest_Gate_Alert_Description"),   // 救援陣形を解放してクエストにトライしましょう。\n
            22,
            Localization.Get("Common_Ok"),
            DRCommonPopUpFrameBase.EButtonStyle.Green,
            DRCommonPopUpUIBase.EPriorityLevel.Game,
            (DRCommonPopUpUIBase.OnCloseDelegateType)null);
    }

    /// <summary>
    /// ヘルパー選択シーンへ遷移する
    /// </summary>
    protected void ChangeQuestHelperSelectScene()
    {
        // Hides the daily mission count and starts the list's exit motion before saving the state
        // needed to return here.
        DRSharedUIUtility.HideDailyMissionQuestCount();
        RefListManager.SetQuestDataOutMove();
        // Records the current scene so helper selection can come back to it.
        DRTemporaryGameData.DRHelperSelectData.UpdatePrevSceneName(DRTemporaryGameData.DRSceneNameHistory.NowSceneName,true);
        DRTemporaryGameData.DRQuestSelectData.SelectQuestData = QuestData;

        // Scroll位置が違うので、記録
        DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData(DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
        // Saves the quest list's scroll position, or 0 while the scroll data is fully transparent,
        // so the list can restore it on return.
        float scrollValue = RefListManager.RefScrollData.alpha > 0 ? RefListManager.RefScrollView.verticalScrollBar.value : 0.0f;        
        DRTemporaryGameData.PreviousScrollData.SettingPreviousScrollValue(scrollValue, DRTemporaryGameData.PreviousScrollData.ScrollType.QuestSelect);

        // Moves the origin from the map corner to its center, then mirrors x. A quest at (700,
        // 300) becomes (188, -212) and then (-188, -212), which is passed to MoveMapAnimation.
        Vector2 MapPosition = QuestData.MapPosition;
        // 地図中央を原点0,0に設定する
        MapPosition.x -= 512;
        MapPosition.y -= 512;
        MapPosition.x *= -1;
        DRFormationDataListUIUtility.SetUpUnitSelectUI(DRFormationDataListUIUtility.ListTypeID.Unit,
                                                DRFormationDataListUIUtility.UITypeID.QuestHelperUnitSelect,
                                                DRFormationDataListUIUtility.SelectTypeID.QuestHelperUnit,
                                                string.Empty,
                                                string.Empty);
        // The scene changer switches to this scene when the map move animation runs.
        RefSceneChanger.NextSceneName = "QuestHelperSelectScene";

        // モーション遷移
        DRBackgroundUIUtility.MapMover.MoveMapAnimation(RefSceneChanger, RefSceneChanger.SlideFadeUIData, MapPosition, true);
    }

    /// <summary>
    /// クエスト解放チェック
    /// </summary>
    public void CheckQuestUnlock()
    {
        // Without the remaining-time label the whole check, including any button enabling or
        // greying, is skipped.
        if (null == RefRemainingDateTimeLabel) return;
        // 残り時間リセット
        RefRemainingDateTimeLabel.text = string.Empty;
        // Only Special and Triathlon quests and unit-limited Challenge quests are checked; every
        // other type keeps the enabled state set in SetQuestData.
        if (QuestData.QuestGroup.Type == EQuestType.Special ||
            QuestData.QuestGroup.Type == EQuestType.Triathlon)
        {
            // 週間、日間特別解放チェック
            if (QuestData.IsDaily)
            {
                // 日間 特殊解放
                RefRemainingDateTimeLabel.text = string.Empty;
                // Defaults to open, so a daily status with no matching case leaves the quest
                // selectable.
                bool isQuestOpen = true;
                // NotDaily returns straight after the period check, which has already applied the
                // colors; this avoids applying them twice.
                switch (QuestData.DailyStatus)
                {
                    case EQuestDailyStatus.NotDaily:
                        {
                            // 制限に引っ掛かっているか調査
                            SettingQuestTimeConditionData();
                            return;
                        }
                    case EQuestDailyStatus.NotCleared:
                        {
                            // 可能
                            isQuestOpen = true;
                            break;
                        }
                    case EQuestDailyStatus.Cleared:
                        {
                            // Cleared daily quests show the next-day text and are closed until the
                            // status changes on a later poll.
                            RefRemainingDateTimeLabel.text = Localization.Get("Quest_Next_Day");
                            // 翌日
                            isQuestOpen = false;
                            break;
                        }
                    case EQuestDailyStatus.Finished:
                        {
                            isQuestOpen = false;
                            break;
                        }
                }
                // Applies the open or closed look for the daily case. It does not look at the
                // time-condition group.
                ChangeQuestActiveColor(isQuestOpen);
            }
            else
            {
                // 週間 特殊解放
                SettingQuestTimeConditionData();
            }
        }
        else if (QuestData.QuestGroup.Type == EQuestType.Challenge &&
                 QuestData.QuestGroup.IsUnitLimitQuest)
        {
            // 一人旅
            SettingQuestTimeConditionData();
        }
    }

    /// <summary>
    /// 期間限定クエストの 解放条件に引っ掛かっているかを調査する。解放条件有効の時間情報を表示する
    /// </summary>
    private void SettingQuestTimeConditionData()
    {
        // QuestData is checked for null here, unlike the methods around it.
        if (null == this.QuestData)
        {
            return;
        }
        // Three conditions must all hold for the quest to open: it is not Unavailable, its time
        // period has an end, and, for unit-limited challenges, it is not cleared and its earlier
        // quests are cleared.
        var isQuestUnLock = this.QuestData.Status != EQuestStatus.Unavailable;
        var isQuestOpen = true;
        // Stays true for every quest that is not a unit-limited Challenge.
        var isTerminaltionIdsQuestClear = true;
        // 解放期間チェック
        if (this.QuestData.TimeConditionGroupSet != null)
        {
            // 解放終了時間
            var endQuestTime = this.QuestData.TimeConditionGroupSet.GetPeriodBoundary(
                DRServerTime.Time,
                DRDataTimeCondition.EPeriodBoundaryType.End);
            // 解放可能かを判断
            isQuestOpen = endQuestTime.HasValue;
            // 解放期間が上限から見つからなくて検出出来ない場合
            if (!isQuestOpen)
            {
                // No period end found means the quest is outside its period; the label shows the
                // limit text and the quest closes.
                this.RefRemainingDateTimeLabel.text = Localization.Get("Quest_RemainingTime_Limit");
            }
            else
            {
                // 実際に残り時間Lableに格納
                // 解放可能期間を差し引いて計算し日付を正しく格納する
                var ts = endQuestTime.Value - DRServerTime.Time;
                // Remaining time is the period end minus server time. An end 26 hours away gives a
                // TimeSpan of one day and two hours, which the utility formats with the given day,
                // hour and minute keys.
                this.RefRemainingDateTimeLabel.text = DRCommonUIUtility.GetRemainingDateTimeString(ts,
                    "Quest_RemainingTime_Special",
                    "Quest_RemainingTimeHour_Special",
                    "Quest_RemainingTimeMinute_Special");
            }
        }
        // Unit-limited challenges also close once cleared, showing the done icon, and stay closed
        // while an earlier quest remains uncleared.
        if (this.QuestData.QuestGroup.Type == EQuestType.Challenge &&
        this.QuestData.QuestGroup.IsUnitLimitQuest)
        {
            // クリアー判定
            if (DRTemporaryGameData.User.UsedUnits.IsQuestCleard(this.QuestData.ID))
            {
                if (RefDoneIcon != null)
                {
                    this.RefDoneIcon.SetActive(true);
                }
                isTerminaltionIdsQuestClear = false;
            }
            else
            {
                if (RefDoneIcon != null)
                {
                    this.RefDoneIcon.SetActive(false);
                }
            }
            // 解放前クエストクリアー判定
            if (this.QuestData.HasPreviousQuestsId && (!DRTemporaryGameData.User.UsedUnits.IsPreviousQuestCleard(this.QuestData)))
            {
                isTerminaltionIdsQuestClear = false;
            }
        }
        // Grey and disable unless all three conditions hold.
        this.ChangeQuestActiveColor((isQuestOpen && isQuestUnLock && isTerminaltionIdsQuestClear));
    }
    /// <summary>
    /// Applies the open or closed look to the button, background, icons, stamina value, name color
    /// tags and locked label. CheckQuestUnlock and its helper call this on every poll, so each call
    /// must fully reverse the previous one.
    /// </summary>
    private void ChangeQuestActiveColor(bool isQuestOpen)
    {
        // A disabled button also stops Update's stamina blink, which checks isEnabled.
        RefQuestUIButton.isEnabled = isQuestOpen;
        // The current alpha is kept so the icon's tween fade is not reset by the recolor.
        var iconColor = isQuestOpen ? 
            new Color(1.0f, 1.0f, 1.0f, RefQuestTypeIconSprite.alpha) : 
            new Color(0.5f, 0.5f, 0.5f, RefQuestTypeIconSprite.alpha);
        // バナー、難易度、クリア状態
        RefQuestBG.color = isQuestOpen ? Color.white : Color.gray;
        // Gray is the closed color for the background, icons and stars.
        RefQuestTypeIconSprite.color = iconColor;
        // ロックアイコン表示切替
        if (RefLockIcon != null)
        {
            RefLockIcon.SetActive(!isQuestOpen);
        }            

        // 難易度 Cells切り替え
        switch (QuestData.RoutineType)
        {   
            // Only Normal and Technical routine types get the detailed recoloring and locked-label
            // text; other types get only the button, background, lock and status-icon changes.
            case EQuestRoutineType.Normal:
            case EQuestRoutineType.Technical:
                {   
                    // スタミナ Cells切り替え
                    RefLevelTitle.color = isQuestOpen ? Color.white : Color.gray;
                    RefLevelLabel.color = isQuestOpen 
                        ? new Color(1.0f, 0.5568628f, 0.41960785f) // = 突出色A
                        : new Color(0.7529412f, 0.38431373f, 0.32941177f); // = DE突出色A
                    for (int i = 0; i < RefLevelIcons.Length; ++i)
                    {
                        RefLevelIcons[i].color = isQuestOpen ? Color.white : Color.gray;
                    }

                    // The shortage flag is recomputed on each poll, so a stamina change since
                    // SetQuestData shows up within five seconds.
                    var needStamina = QuestData.StaminaRequiredWithEvent;
                    IsStaminaUpperLimitShortage = DRSharedUIUtility.GetNowUserStamina() < needStamina;
                    Color staminaCellsColor = Color.black;
                    if (isQuestOpen)
                    {
                        staminaCellsColor = IsStaminaUpperLimitShortage 
                            ? Color.red 
                            : new Color(0.0f, 0.65882355f, 0.0f); // = DE突出色B;
                    }
                    else
                    {
                        staminaCellsColor = new Color(0.30588236f, 0.47058824f, 0.21176471f); // = DE突出色C;
                    }
                    // Open quests show red when short and green otherwise; closed quests always
                    // use the dimmed color.
                    RefStaminaValueLabel.color = staminaCellsColor;

                    // 難易度情報を書き換え
                    // Open中を想定しているので置き換え対象は固定
                    string cachedFrom = isQuestOpen ? "[a51919]" : "[FF0000]";
                    // Opening swaps "[a51919]" tags in the name for "[FF0000]"; closing does the
                    // reverse. Only the one direction is replaced, so repeated calls with the same
                    // state leave the text unchanged.
                    string replaceto = isQuestOpen ? "[FF0000]" : "[a51919]";

                    // 現在の文字列内に前方の文字列が存在するか
                    if (RefQuestNameLabel.text.Contains(cachedFrom))
                    {
                        // 決められた文字に置き換えを行う
                        RefQuestNameLabel.text = RefQuestNameLabel.text.Replace(cachedFrom, replaceto);
                    }

                    // The locked label is shown only when closed. For each previous quest name it
                    // adds one unlock-condition line, so two names give two lines joined by a
                    // newline.
                    if (RefQuestLockedLabel != null)
                    {
                        RefQuestLockedLabel.gameObject.SetActive(!isQuestOpen);

                        RefQuestLockedLabel.text = string.Empty;
                        if (QuestData.HasPreviousQuestsId)
                        {
                            // 開放条件の文言設定
                            string[] lstPrevQuestName = QuestData.PreviousQuestNames;
                            for (int i = 0;i < lstPrevQuestName.Length; i++)
                            {
                                lstPrevQuestName[i] = Localization.Format("Quest_Unlock_Condition", lstPrevQuestName[i]);
                            }
                            RefQuestLockedLabel.text = string.Join("\n", lstPrevQuestName);
                        }
                    }
                    break;
                }   
        }
        // Every status icon is recolored, including hidden ones, so an icon shown later already
        // matches the open state.
        Color stateIconColor = isQuestOpen ? Color.white : Color.gray;
        RefStateNewIcon.GetComponent<UISprite>().color = stateIconColor;
        RefStateClearIcon.GetComponent<UISprite>().color = stateIconColor;
        RefStateSpecialClearIcon.GetComponent<UISprite>().color = stateIconColor;
        RefStateNoContinueIcon.GetComponent<UISprite>().color = stateIconColor;
        RefStateCompleteIcon.GetComponent<UISprite>().color = stateIconColor;

        // Unit-limited challenges never show the lock icon, even when closed.
        if (QuestData.QuestGroup.Type == EQuestType.Challenge && 
            QuestData.QuestGroup.IsUnitLimitQuest == true)
        {
            // 1つ目のクエスト解放条件は未クリアであるために、綺麗に開放されるまでの猶予を与える
            if (isQuestOpen == false && RefLockIcon != null)
            {
                RefLockIcon.SetActive(false);
            }

            // Fills the locked label only when the branch above left it empty. It names the last
            // previous quest, and only when the quest is closed and not yet cleared.
            if (QuestData.HasPreviousQuestsId == true && 
                RefQuestLockedLabel.text.Length == 0 && 
                isQuestOpen == false && 
                DRTemporaryGameData.User.UsedUnits.IsQuestCleard(this.QuestData.ID) == false)
            {
                // 一人旅クエストは解放条件があってもロックアイコン出ない
                RefQuestLockedLabel.text = Localization.Format("Quest_Unlock_Condition", this.QuestData.PreviousQuestNamesLast);

                RefQuestLockedLabel.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 宝アイコンの表示切替
    /// </summary>
    /// <param name="treasureNum">宝の数</param>
    private void SwitchDisplayTreasureIcon(int treasureNum)
    {
        // 宝１
        RefTreasures1.Parent.SetActive(treasureNum == 1);

        // 宝２
        RefTreasures2.Parent.SetActive(treasureNum == 2);

        // 宝３
        RefTreasures3.Parent.SetActive(treasureNum == 3);

        // Counts above 3 have no layout; all three are already hidden, and this only logs a
        // warning.
        if (treasureNum > 3)
        {
            Debug.LogWarning(string.Format("QuestData.CanGainTreasureList.Count is invalid. treasureNum=[{0}]", treasureNum));
        }
    }

    /// <summary>
    /// tweenで変化するアイコン差し替え処理 技巧
    /// </summary>
    protected void SwitchQuestTypeIcon()
    {
        // Called on each shared tween event while subscribed. It picks the sprite with the same
        // priority as SettingQuestDetailData, and falls back to the special-continue sprite.
        if (QuestData.IsContinueImpossible == true
            || QuestData.TimeLimit.HasValue == true)
        {
            RefQuestTypeIconSprite.spriteName = ImpossibleContinueIconSpriteName;
        }
        else
        {
            RefQuestTypeIconSprite.spriteName = SpecialContinueSpriteName;
        }

        RefQuestTypeIconSprite.MakePixelPerfect();
    }

    /// <summary>
    /// tweenで表示切替 ランキングクエ
    /// </summary>
    protected void SwitchBestTimeRecord()
    {
        // Each event flips both objects, so the best time and the join-ranking label alternate.
        // The case chosen matches the panel SettingTimeQuestData activated.
        if (QuestData.TimeAttack == true &&
            QuestData.TimeLimit.HasValue == true)
        {
            RefTimeAttackAndTimeLimitData.BestTimeRecordWidget.gameObject.SetActive(!RefTimeAttackAndTimeLimitData.BestTimeRecordWidget.gameObject.activeSelf);
            RefTimeAttackAndTimeLimitData.JoinRankingLabel.gameObject.SetActive(!RefTimeAttackAndTimeLimitData.JoinRankingLabel.gameObject.activeSelf);
        }
        else if (QuestData.TimeAttack == true &&
            QuestData.TimeLimit.HasValue == false)
        {
            RefTimeAttackData.BestTimeRecordWidget.gameObject.SetActive(!RefTimeAttackData.BestTimeRecordWidget.gameObject.activeSelf);
            RefTimeAttackData.JoinRankingLabel.gameObject.SetActive(!RefTimeAttackData.JoinRankingLabel.gameObject.activeSelf);
        }
        else if (QuestData.TimeAttack == false &&
            QuestData.TimeLimit.HasValue == true)
        {
            RefTimeLimitData.BestTimeRecordWidget.gameObject.SetActive(!RefTimeLimitData.BestTimeRecordWidget.gameObject.activeSelf);
            RefTimeLimitData.JoinRankingLabel.gameObject.SetActive(!RefTimeLimitData.JoinRankingLabel.gameObject.activeSelf);
        }
    }

    /// <summary>
    /// スタミナ上限できるかの確認を行う
    /// </summary>
    /// <param name="needStamina"></param>
    /// <returns></returns>
    protected void CheckQuestUseStamina(int needStamina)
    {
        // 現在のスタミナを取得
        var nowStamina = DRSharedUIUtility.GetNowUserStamina();
        // スタミナ上限を取得
        var limitStamina = DRData.DRDataManager.Instance.UserManager.Player.StaminaMax;
               
        // The limit used is current stamina plus a full bar when current is at or below the
        // maximum, and the maximum otherwise. Current 30 with a maximum of 100 allows up to 130,
        // so a cost of 150 shows the one-button shortage popup.
        if ((nowStamina <= limitStamina ? nowStamina + limitStamina : limitStamina) < needStamina)
        {
            // スタミナ上限まで回復しても足りない場合
            StaminaShortPopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
            StaminaShortPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
            StaminaShortPopupSettings.Message = Localization.Get("Quest_Stamina_Upper_Limit_Shortage");
            StaminaShortPopupSettings.Button1Text = Localization.Get("Common_Close");
            StaminaShortPopupSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
            StaminaShortPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
            StaminaShortPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
            DRPopUpUtility.Add(StaminaShortPopupSettings);
        }
        else if (DRTemporaryGameData.Network.YellCount > 0
            && DRSharedUIUtility.GetNowUserStamina() < DRData.DRDataManager.Instance.UserManager.Player.StaminaMax)
        {
            // スタミナ回復アイテムがあるのでポップアップを表示する
            StaminaRecoveryItemPopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
            // Reached when a refill could cover the cost and YellCount is positive while stamina
            // is below the maximum. The choice goes through OnClickStaminaRecoveryPopUp and then
            // OnCloseStaminaRecoveryPopUp. Otherwise the magic-stone popup is offered directly.
            StaminaRecoveryItemPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
            StaminaRecoveryItemPopupSettings.Title = Localization.Get("Quest_StaminaFullTitle");
            StaminaRecoveryItemPopupSettings.Message = Localization.Get("Quest_StaminaRecoveryItem");
            StaminaRecoveryItemPopupSettings.MessageSize = 24;
            StaminaRecoveryItemPopupSettings.Button1Text = Localization.Get("Common_Yes");
            StaminaRecoveryItemPopupSettings.Button2Text = Localization.Get("Common_No");
            StaminaRecoveryItemPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
            StaminaRecoveryItemPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
            StaminaRecoveryItemPopupSettings.OnClickDelegate = new DRCommonPopUpFrameBase.OnClickDelegateType(this.OnClickStaminaRecoveryPopUp);
            StaminaRecoveryItemPopupSettings.OnCloseDelegate = new DRCommonPopUpUIBase.OnCloseDelegateType(this.OnCloseStaminaRecoveryPopUp);
            DRPopUpUtility.Add(StaminaRecoveryItemPopupSettings);
        }
        else
        {
            // マジックストーンでのスタミナ回復処理をする
            CreateUseMagicStoneRecoveryStaminaPopUp();
        }
    }

    /// <summary>
    /// マジックストーンでスタミナを回復するポップアップを作成
    /// </summary>
    protected void CreateUseMagicStoneRecoveryStaminaPopUp()
    {
        // スタミナ回復にかかるマジックストーンのコストを取得
        int costStaminaRecover = DRData.DRDataManager.Instance.EconomyManager.CostStaminaRecover;

        // スタミナがすくないので確認 マジックストーンでスタミナ回復ができる
        StaminaShortPopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        // Reuses StaminaShortPopupSettings. OnClickStaminaPopUp closes by this reference and
        // OnCloseStaminaPopUp runs when it closes.
        StaminaShortPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
        StaminaShortPopupSettings.Title = Localization.Get("Quest_StaminaFullTitle");
        // The recovery cost fills the first placeholder of the localized message.
        StaminaShortPopupSettings.Message = string.Format(Localization.Get("Quest_StaminaShortText"), costStaminaRecover.ToString());
        StaminaShortPopupSettings.Button1Text = Localization.Get("Quest_StaminaShortYes");
        StaminaShortPopupSettings.Button2Text = Localization.Get("Common_No");
        StaminaShortPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
        StaminaShortPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
        StaminaShortPopupSettings.OnClickDelegate = new DRCommonPopUpFrameBase.OnClickDelegateType(this.OnClickStaminaPopUp);
        StaminaShortPopupSettings.OnCloseDelegate = new DRCommonPopUpUIBase.OnCloseDelegateType(this.OnCloseStaminaPopUp);
        DRPopUpUtility.Add(StaminaShortPopupSettings);
    }

    /// <summary>
    /// ギフトBOXに遷移する
    /// </summary>
    private void OnSuccessGiftBox()
    {
        // Reached only from the success callback of the present request started in
        // OnCloseStaminaRecoveryPopUp.
        DRCommonUIUtility.ChangeScene("PresentBoxScene");
    }

    /// <summary>
    /// ベストタイムのtweenさせる処理
    /// </summary>
    protected void UpdateBestTimeRecordTween()
    {
        // Uses the same three-way case split as SettingTimeQuestData and SwitchBestTimeRecord.
        // Both widgets get the same tween alpha, so whichever one is active fades in step with the
        // quest type icon.
        if (QuestData.TimeAttack == true &&
            QuestData.TimeLimit.HasValue == true)
        {
            RefTimeAttackAndTimeLimitData.BestTimeRecordWidget.alpha = DRGlobalCalculateManager.Inst.RefQuestTypeIconTweenAlpha.value;
            RefTimeAttackAndTimeLimitData.JoinRankingLabel.alpha = DRGlobalCalculateManager.Inst.RefQuestTypeIconTweenAlpha.value;
        }
        else if (QuestData.TimeAttack == true &&
            QuestData.TimeLimit.HasValue == false)
        {
            RefTimeAttackData.BestTimeRecordWidget.alpha = DRGlobalCalculateManager.Inst.RefQuestTypeIconTweenAlpha.value;
            RefTimeAttackData.JoinRankingLabel.alpha = DRGlobalCalculateManager.Inst.RefQuestTypeIconTweenAlpha.value;
        }
        else if (QuestData.TimeAttack == false &&
            QuestData.TimeLimit.HasValue == true)
        {
            RefTimeLimitData.BestTimeRecordWidget.alpha = DRGlobalCalculateManager.Inst.RefQuestTypeIconTweenAlpha.value;
            RefTimeLimitData.JoinRankingLabel.alpha = DRGlobalCalculateManager.Inst.RefQuestTypeIconTweenAlpha.value;
        }
    }
}
