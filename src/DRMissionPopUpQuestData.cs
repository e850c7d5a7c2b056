/*
 * Quest panel inside a mission treasure pop-up. It locks or unlocks the quest, blinks the
 * mission's treasure icon and starts the move to helper selection. DRMissionTreasure fills it
 * through SetQuestData, SettingMissionData and CheckLockQuest, and sets PopUpWindow, which most
 * exit paths close. Selecting the quest runs a date check, then SelectNextScene checks stamina and
 * unit and equipment overflow before it builds the helper list and animates the map.
 */
using UnityEngine;
using static DRConstant;
using DRData;

public class DRMissionPopUpQuestData : DRQuestDataWindow
{
    /// <summary>コンテンツ開放条件が揃っていない依頼をロックするオブジェクト</summary>
    public GameObject RefLockQuestObj;
    public UILabel RefTermStatusLabel;
    public DRMissionPopUpTreasure PopUpWindow;
    public BoxCollider2D RefQuestSelectButtonCollider;

    /// <summary>
    /// Treasure this mission points at; Update blinks an icon only once this and ActiveTreasureIcon
    /// are both set.
    /// </summary>
    private DRDataTreasure MissionTreasureData;
    private TreasureIcon ActiveTreasureIcon;
    /// <summary>
    /// Position of the mission treasure in QuestData.TreasureList, used to pick which Icon_Eff
    /// entry blinks.
    /// </summary>
    private int MissionTreasureIconIndex;

    /// <summary>
    /// Settings of the last pop-up made by CreateMessagePopUp, kept so
    /// OnMessagePopUpCloseButtonClick can close that same pop-up.
    /// </summary>
    private DRCommonPopUpMessageBox.Settings PopUpSetting;

    protected override void Update()
    {
        base.Update();
        if (MissionTreasureData != null
            && ActiveTreasureIcon != null)
        {
            // Copying the shared tween's alpha every frame keeps this icon in step with the other
            // mission treasure effects.
            ActiveTreasureIcon.Icon_Eff[MissionTreasureIconIndex].alpha = DRGlobalCalculateManager.Inst.RefMissionQuestTreasureEffectIconSyncTweenAlpha.value;
        }

        //条件が未達成で期限付き開放の場合、残り時間表記を明滅させる
        if(RefTermStatusLabel.gameObject.activeSelf)
        {
            RefTermStatusLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitSetIconSyncTweenAlpha.value;
        }
    }

    void OnDestroy()
    {
        // The handler is removed only when the flag shows it was added, so a destroyed panel is
        // not left on the static event.
        if( IsSwitchQuestTypeIcon )
        {
            DRGlobalCalculateManager.OnQuestTypeIconTweenStart -= SwitchQuestTypeIcon;
        }
    }

    /// <summary>クエストを選択した時</summary>
    public override void OnSelectQuest()
    {
        // When the date-change check returns true, selection stops here and no scene change
        // starts.
        if (DRDateChangeCheck.Inst.CheckDateChange())
        {
            return;
        }

        SelectNextScene();
    }

    public override void OnCloseStaminaPopUp()
    {
        // Recovery is requested only after a Yes press with at least one magic stone; any other
        // answer or a zero balance leaves stamina as it is.
        if (PushButtonYesNo != EMSPopUpPushButtonYesNo.Yes
            || DRData.DRDataManager.Instance.EconomyManager.MagicStones < 1)
        {
            return;
        }

        var ctrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserStaminaRecover, false, false) as DRPutUserStaminaRecoverNetworkCtrl;

        var evt = new DRNetworkEventDefault();
        evt.OnSuccess = OnStaminaRecoverSuccess;
        evt.OnCloseFatalPopUp = OnCloseFatalErrorPopUp;
        ctrl.Init(evt);
    }

    public void OnCloseFatalErrorPopUp()
    {
        PopUpWindow.OnPushCloseButton();
    }
    
    public override void OnClickMagicStonePopUp(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
    {
        // Button1 opens the magic stone shop and closes the treasure pop-up, while the shortage
        // pop-up itself closes for every button.
        if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
        {
            DRSceneTransCtrl.Inst.PushScene("PurchaseMagicStoneScene", DRFadeManager.FadeType.DarkFade, true, false);
            PopUpWindow.OnPushCloseButton();
        }

        DRPopUpUtility.Close(MagicStoneShortPopupSettings);
    }

    public void OnMessagePopUpCloseButtonClick(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
    {
        DRPopUpUtility.Close(PopUpSetting);
    }

    public void OnMessagePopUpClose()
    {
    }


    /// <summary>
    /// コンテンツ開放前の適正Lvか
    /// </summary>
    public void CheckLockQuest()
    {
        if (QuestData == null) return;

        // The quest is locked if any of these holds: status Unavailable, the group or the quest
        // outside its time window at server time, or a daily status of Cleared or Finished.
        bool IsLock = QuestData.Status == EQuestStatus.Unavailable
            || !QuestData.QuestGroup.IsAvailable(DRServerTime.Time)
            || !QuestData.IsAvailable(DRServerTime.Time)
            || QuestData.DailyStatus == EQuestDailyStatus.Cleared
            || QuestData.DailyStatus == EQuestDailyStatus.Finished;

        if (RefLockQuestObj != null)
        {
            RefLockQuestObj.SetActive(IsLock);
        }

        // Disabling the collider is what stops taps on a locked quest; the overlay only shows the
        // lock.
        RefQuestSelectButtonCollider.enabled = !IsLock;
    }

    public void SettingMissionData(DRDataTreasure treasureData)
    {
        MissionTreasureData = treasureData;

        // Only lists of one, two or three treasures choose a layout; any other count leaves
        // ActiveTreasureIcon as it was.
        if (QuestData.TreasureList != null)
        {
            //宝箱数に合わせてディスプレイを切り替えて
            if (QuestData.TreasureList.Count == 1)
            {
                ActiveTreasureIcon = RefTreasures1;
            }
            else if (QuestData.TreasureList.Count == 2)
            {
                ActiveTreasureIcon = RefTreasures2;
            }
            else if (QuestData.TreasureList.Count == 3)
            {
                ActiveTreasureIcon = RefTreasures3;
            }

            if (ActiveTreasureIcon != null)
            {
                //×印の宝箱アイコンをアクティブ化
                for (int Index = 0; Index < QuestData.TreasureList.Count; Index++)
                {
                    //×印アイコンのインデックスを設定
                    if (QuestData.TreasureList[Index] == MissionTreasureData)
                    {
                        ActiveTreasureIcon.Icon_Eff[Index].gameObject.SetActive(true);
                        MissionTreasureIconIndex = Index;
                    }
                    else
                    {
                        ActiveTreasureIcon.Icon_Eff[Index].gameObject.SetActive(false);
                    }
                }
            }
        }

        DRGlobalCalculateManager.Inst.StartMissionQuestTreasureEffectIconTweenAlpha();
    }

    /// <summary>
    /// シーンの移動
    /// </summary>
    void SelectNextScene()
    {
        // The current scene is recorded as the previous one before any check, so it is set even
        // when a check below stops the move.
        DRTemporaryGameData.DRHelperSelectData.UpdatePrevSceneName(DRTemporaryGameData.DRSceneNameHistory.NowSceneName, true);


        //スタミナを確認する
        if (!StaminaCheck())
        {
            return;
        }

        //ユニット数超過時の確認
        if (DRCommonUIUtility.ChangeSceneWithUnitOverCheck(DRTemporaryGameData.DRSceneNameHistory.NowSceneName))
        {
            PopUpWindow.OnPushCloseButton();
            return;
        }

        //装備数超過時の確認
        if (DRCommonUIUtility.ChangeSceneWithEquipmentOverCheck(DRTemporaryGameData.DRSceneNameHistory.NowSceneName))
        {
            PopUpWindow.OnPushCloseButton();
            return;
        }

        //ヘルパー選択UIを作成する
        DRFormationDataListUIUtility.SetUpUnitSelectUI(
            DRFormationDataListUIUtility.ListTypeID.Unit,
            DRFormationDataListUIUtility.UITypeID.QuestHelperUnitSelect,
            DRFormationDataListUIUtility.SelectTypeID.QuestHelperUnit,
            string.Empty,
            string.Empty
        );

        // The scene name has to be set before StartMapMoveAnimation hands RefSceneChanger to the
        // map mover.
        RefSceneChanger.NextSceneName = "QuestHelperSelectScene";

        StartMapMoveAnimation();
    }


    void StartMapMoveAnimation()
    {
        // The map moves to the local origin, and the pop-up is closed right after the animation
        // starts.
        Vector3 viewLocalPosition = Vector3.zero;
        DRBackgroundUIUtility.MapMover.MoveMapAnimation(RefSceneChanger, RefSceneChanger.SlideFadeUIData, viewLocalPosition, true);

        PopUpWindow.OnPushCloseButton();
    }


    /// <summary>メッセージポップアップを作成する</summary>
    void CreateMessagePopUp(string Title, string Message, string Button1Text,
                                                DRCommonPopUpFrameBase.OnClickDelegateType ClickDelg,
                                                DRCommonPopUpUIBase.OnCloseDelegateType CloseDelg)
    {
        DRCommonPopUpMessageBox.Settings PopUpValue;
        PopUpValue = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

        //ボタンの個数
        PopUpValue.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;

        //タイトル
        PopUpValue.Title = Title;

        //本文
        PopUpValue.Message = Message;

        //ボタンのテキスト
        PopUpValue.Button1Text = Button1Text;

        //ボタンのタイプ
        PopUpValue.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;

        //背景ボタンの設定
        PopUpValue.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;

        //外部で実行させる場合は代入
        PopUpValue.OnClickDelegate = ClickDelg;
        // Both delegates come from the caller; the back key acts as Button1 and the pop-up uses
        // System priority.
        PopUpValue.OnCloseDelegate = CloseDelg;

        //優先順位
        PopUpValue.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;

        PopUpSetting = PopUpValue;

        DRPopUpUtility.Add(PopUpValue);
    }

    /// <summary>
    /// スタミナの確認を行う
    /// </summary>
    bool StaminaCheck()
    {
        //スタミナが足りているか?
        bool IsNoStaminaCheck = true;

        //依頼経験した時に使用するスタミナを算出
        int StaminaRequiredWithEvent = QuestData.StaminaRequiredWithEvent;

        //スタミナが足りている場合
        if (DRSharedUIUtility.GetNowUserStamina() >= StaminaRequiredWithEvent)
        {
            // Equal stamina is enough, so 12 of 12 passes; with 10 of 12, CheckQuestUseStamina(12)
            // runs and the false result stops SelectNextScene.
            IsNoStaminaCheck = true;
        }
        else//スタミナが足りていない場合
        {
            CheckQuestUseStamina(StaminaRequiredWithEvent);
            IsNoStaminaCheck = false;
        }

        return IsNoStaminaCheck;
    }
}
