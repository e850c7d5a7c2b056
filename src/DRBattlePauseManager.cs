/*
 * Runs the battle pause menu, made of a menu panel and four sub-panels: option, item, special
 * clear conditions and give up. Each panel is a PauseUIData that pairs a root object with a
 * DRUIMoveSceneStart, which slides the panel's parts in and out. A button handler sets IsMoving
 * and starts a coroutine. The coroutine waits until every moving part of the current panel has
 * finished, then either swaps to the next panel or unpauses through PauseCtrl, and IsMoving blocks
 * other transitions meanwhile. Escape routes through PushBackButton once MenuWindowOpenedState has
 * marked the menu open. Giving up sends a quest result request first and changes scene only after
 * it succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DRBattlePauseManager : MonoBehaviour
{
    /// <summary>
    /// Receives OnUIUnpause when a close animation ends and OnUIGiveup after the give-up scene
    /// change has been requested.
    /// </summary>
    public DRPauseCtrl PauseCtrl;

    [System.Serializable]
    public class PauseUIData
    {
        public GameObject RefPauseUIObj;
        public DRUIMoveSceneStart RefMoveUIController;

    }
    /// <summary>
    /// PushBackButton tests these roots in declaration order and acts on the first active one.
    /// </summary>
    public PauseUIData MenuData;
    public PauseUIData OptionData;
    public PauseUIData ItemData;
    public PauseUIData SpecialClearingConditionsData;
    public PauseUIData GiveUpData;

    public GameObject SpecialClearConditionsObj;
    public GameObject HintsAndTipsButtonObj;

    /// <summary>
    /// Set by each transition handler and cleared by the coroutine it starts once the exit
    /// animation has finished. While it is true, those handlers return at once, so a double tap
    /// starts one transition only.
    /// </summary>
    private bool IsMoving;
    /// <summary>
    /// Only MenuWindowOpenedState sets this, and OnDisable clears it, so Escape does nothing until
    /// the menu reports it is open.
    /// </summary>
    private bool IsMenuOpened;

    [System.Serializable]
    public class MenuButtonData
    {
        public GameObject RefButtonObj;
        public bool IsSpecialConditionButton;
        public bool IsHintsAndTipsButton;
    }

    public List<MenuButtonData> MenuButtonDataList = new List<MenuButtonData>();

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) == true)
        {
            // ポーズ解除中に非表示でも、Escキーバグろうとするので終了
            if (DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Continue)
            {
                return;
            }

            // ポップアップ、チュートリアル表示中は処理終了
            if (DRPopUpUtility.IsCreatedPopUp || !DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
            {
                return;
            }

            // Escape is acted on only while this object is active in the hierarchy and the menu
            // has reported itself open.
            if (gameObject.activeInHierarchy && IsMenuOpened)
            {
                PushBackButton();
            }
        }
    }


    void OnEnable()
    {
        // The menu root is activated before its move UI is initialized, so the menu is the panel
        // that slides in on every enable.
        MenuData.RefPauseUIObj.SetActive(true);

        MenuData.RefMoveUIController.InitializeMoveUI();

        // CheckMenuButton initializes the menu controller again and adds only the buttons this
        // quest allows, so StartMoveUI below animates the filtered list.
        CheckMenuButton();

        MenuData.RefMoveUIController.StartMoveUI();
    }

    void OnDisable()
    {
        // Cleared so that Escape is ignored until MenuWindowOpenedState runs again on the next
        // open.
        IsMenuOpened = false;

        MenuData.RefPauseUIObj.SetActive(false);
        OptionData.RefPauseUIObj.SetActive(false);
        ItemData.RefPauseUIObj.SetActive(false);
        SpecialClearingConditionsData.RefPauseUIObj.SetActive(false);
        GiveUpData.RefPauseUIObj.SetActive(false);

        // The unit command buttons are shown again however the pause menu was closed.
        DRPlayerManager.Inst.ShowUnitCommandButtons(true, false);
    }

    void OnStartScene()
    {
        IsMoving = false;

        // If this object was active, deactivating it runs OnDisable, which hides every root. The
        // menu root is then re-marked active below, so the next OnEnable starts from the menu.
        gameObject.SetActive(false);
        MenuData.RefPauseUIObj.SetActive(true);
        OptionData.RefPauseUIObj.SetActive(false);
        ItemData.RefPauseUIObj.SetActive(false);
        SpecialClearingConditionsData.RefPauseUIObj.SetActive(false);
        GiveUpData.RefPauseUIObj.SetActive(false);
    }

    public void OnMenuOptionButtonClick()
    {
        if (IsMoving) return;
        IsMoving = true;

        // The menu slides out first, and the option panel is shown only after every moving part of
        // the menu has finished.
        StartCoroutine(StartSlideFadeOut(MenuData, OptionData));
    }

    public void OnMenuItemButtonClick()
    {
        if (IsMoving) return;
        IsMoving = true;

        StartCoroutine(StartSlideFadeOut(MenuData, ItemData));
    }

    public void OnSpecialClearingConditionsButtonClick()
    {
        if (IsMoving) return;
        IsMoving = true;

        StartCoroutine(StartSlideFadeOut(MenuData, SpecialClearingConditionsData));
    }

    /// <summary>
    /// This handler has no IsMoving guard. SettingOrca is called with no button object, and a false
    /// result stops the call before the page is shown.
    /// </summary>
    public void OnHintsAndTipsButtonClick()
    {
        if (!DRCommonUIUtility.SettingOrca(DRBattleUtility.Inst.HintsAndTipsPageHash, DRData.DRDataManager.Instance.UserManager.Player, null))
        {
            return;
        }

        Orca.ShowRecommendPage(DRBattleUtility.Inst.HintsAndTipsPageHash, 0, string.Empty);
    }

    public void OnGiveUpButtonClick()
    {
        if (IsMoving) return;
        IsMoving = true;

        StartCoroutine(StartSlideFadeOut(MenuData, GiveUpData));
    }

    public void OnCloseButtonClick()
    {
        if (IsMoving) return;
        IsMoving = true;

        // Closing from the menu unpauses after the slide-out instead of opening another panel.
        StartCoroutine(CloseSlideFadeOut(MenuData.RefMoveUIController));
    }

    public void OnCloseGetItemCheckWindowButtonClick()
    {
        if (IsMoving) return;
        IsMoving = true;

        // isMenuCheck is true because the menu is the next panel, so its button list is rebuilt
        // for the current quest before it slides in.
        StartCoroutine(StartSlideFadeOut(ItemData, MenuData, true));
    }

    public void OnCloseOptionWindowButtonClick()
    {
        if (IsMoving) return;
        IsMoving = true;

        StartCoroutine(StartSlideFadeOut(OptionData, MenuData, true));
    }

    public void OnCloseSpecialClearingConditionsWindowButtonClick()
    {
        if (IsMoving) return;
        IsMoving = true;

        StartCoroutine(StartSlideFadeOut(SpecialClearingConditionsData, MenuData, true));
    }

    public void OnCloseQuestGiveUpWindowButtonClick()
    {
        if (IsMoving) return;
        IsMoving = true;

        StartCoroutine(StartSlideFadeOut(GiveUpData, MenuData, true));
    }

    /// <summary>
    /// クエストを諦める
    /// 「初めから」を押した時はこのメソッドではない点に注意してください。
    /// </summary>
    public void OnQuestGiveUpButtonClick()
    {
        // IsMoving is not cleared in this method. GiveUpSlideFadeOut clears it after the result
        // request succeeds.
        if (IsMoving) return;
        IsMoving = true;

        var questInfo = DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest;

        // 通信開始
        var network = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutQuestResult, false, false) as DRPutQuestResultNetworkCtrl;

        // 諦めた場合は必ず GiveUp
        DRPutQuestResultNetworkCtrl.ResultType ResultType = DRPutQuestResultNetworkCtrl.ResultType.GiveUp;

        // The drop list is sorted before GetBattleDropList is passed into the request below.
        DRPlayerManager.Inst.GetBattleDrop.SortBattleDropList();

        // 通信後の成功時の処理
        long questId = (questInfo == null) ? 1 : questInfo.Quest.ID;
        // With no current quest, ID 1 is sent through the non-gate branch. Gate quests take a
        // data-less callback that also registers a local notification. Every other argument to
        // Init is the same in both branches.
        if (questInfo == null || questInfo.Group.Type != DRData.EQuestType.Gate)
        {
            var callBacks = new DRNetworkEvent<DRPutQuestResultNetworkData>();
            callBacks.OnSuccess = OnQuestResultSuccess;

            network.Init(questId,
                DRPlayerManager.Inst.RefMoney,
                null,
                DRBattleUtility.Inst.SpecialClearConditionManager.GetSucceedSpecialClearConditionIDs(),
                ResultType,
                DRPlayerManager.Inst.GetBattleDrop.GetBattleDropList,
                DRBattleItemManager.Inst.GetInformationOfUsedItems(),
                callBacks);
        }
        else
        {
            var callbacks = new DRNetworkEventDefault();
            callbacks.OnSuccess = OnGateQuestResultSuccess;

            network.Init(questId,
                DRPlayerManager.Inst.RefMoney,
                null,
                DRBattleUtility.Inst.SpecialClearConditionManager.GetSucceedSpecialClearConditionIDs(),
                ResultType,
                DRPlayerManager.Inst.GetBattleDrop.GetBattleDropList,
                DRBattleItemManager.Inst.GetInformationOfUsedItems(),
                callbacks);

        }
    }

    /// <summary>
    /// Called from outside this class once the menu is open, which lets Escape handling in Update
    /// act.
    /// </summary>
    public void MenuWindowOpenedState()
    {
        IsMenuOpened = true;
    }

    /// <summary>
    /// FinishScene starts the exit animation of the current panel. The loop then waits one frame at
    /// a time until MoveFinishedUICount reaches GetMoveUIListNum; for example, with four moving
    /// parts it resumes once the count is 4. After that it swaps the active roots and starts the
    /// next panel's entrance.
    /// </summary>
    IEnumerator StartSlideFadeOut(PauseUIData nowPauseUI, PauseUIData nextPauseUI, bool isMenuCheck = false)
    {
        nowPauseUI.RefMoveUIController.FinishScene();

        while (nowPauseUI.RefMoveUIController.MoveFinishedUICount < nowPauseUI.RefMoveUIController.GetMoveUIListNum())
        {
            yield return 0;
        }

        IsMoving = false;
        nowPauseUI.RefPauseUIObj.SetActive(false);
        nextPauseUI.RefPauseUIObj.SetActive(true);

        nextPauseUI.RefMoveUIController.InitializeMoveUI();

        // This runs after nextPauseUI has been initialized. Because CheckMenuButton re-initializes
        // MenuData's controller itself, it is only correct when the next panel is the menu, as in
        // every call that passes true.
        if (isMenuCheck)
        CheckMenuButton();

        nextPauseUI.RefMoveUIController.StartMoveUI();

        StopCoroutine("StartSlideFadeOut");
    }

    IEnumerator CloseSlideFadeOut(DRUIMoveSceneStart slideFadeUIData)
    {
        slideFadeUIData.FinishScene();

        while (slideFadeUIData.MoveFinishedUICount < slideFadeUIData.GetMoveUIListNum())
        {
            yield return 0;
        }

        IsMoving = false;

        // The game is unpaused only after the close animation has fully finished.
        PauseCtrl.OnUIUnpause();

        StopCoroutine("CloseSlideFadeOut");
    }

    /// <summary>
    /// Runs only from a successful give-up result. It clears DRTime.Paused and IsMoving, then
    /// changes to the stored back scene, or to MainQuestCategoryScene when that name is empty.
    /// PauseCtrl.OnUIGiveup is called after the scene change is requested.
    /// </summary>
    IEnumerator GiveUpSlideFadeOut(DRUIMoveSceneStart slideFadeUIData)
    {
        slideFadeUIData.FinishScene();

        while (slideFadeUIData.MoveFinishedUICount < slideFadeUIData.GetMoveUIListNum())
        {
            yield return 0;
        }

        DRTime.Paused = false;

        IsMoving = false;

        if (DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName != string.Empty)
        {
            DRCommonUIUtility.ChangeScene(DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName);
        }
        else
        {
            DRCommonUIUtility.ChangeScene("MainQuestCategoryScene");
        }

        PauseCtrl.OnUIGiveup();

        StopCoroutine("GiveUpSlideFadeOut");
    }

    /// <summary>
    /// Builds the menu button layout for the current quest. Shown buttons stack downward from y 0
    /// in steps of 110, and each slides from x 800 to x 0 on its own row. For example, if the
    /// special clear condition button is skipped, the next shown button takes its row, so three
    /// shown buttons sit at 0, -110 and -220 with no gap.
    /// </summary>
    private void CheckMenuButton()
    {
        float buttonPosY = 0.0f;
        float intervalPosY = 110.0f;

	    MenuData.RefMoveUIController.InitializeMoveUI();

        // PlayerCurrentQuest is dereferenced directly here, so a current quest must exist whenever
        // the menu is built.
        DRData.DRDataQuest Quest = DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest;

        // スペシャルクリア条件ボタン
        SpecialClearConditionsObj.SetActive(Quest.SpecialClearConditionStatus != DRData.DRDataQuest.ESpecialClearConditionStatus.Unavailable);

        // コツ＆裏技を見るボタン
        DRCommonUIUtility.SettingOrca(DRBattleUtility.Inst.HintsAndTipsPageHash, DRData.DRDataManager.Instance.UserManager.Player, HintsAndTipsButtonObj);

        // The hints check reads HintsAndTipsButtonObj.activeSelf, so it sees whatever state the
        // SettingOrca call above left on that object.
        for (var Ite = 0; Ite < MenuButtonDataList.Count; Ite++)
        {
            if (MenuButtonDataList[Ite].IsSpecialConditionButton && Quest.SpecialClearConditionStatus == DRData.DRDataQuest.ESpecialClearConditionStatus.Unavailable)
            {
                continue;
            }

            if (MenuButtonDataList[Ite].IsHintsAndTipsButton && !HintsAndTipsButtonObj.activeSelf)
            {
                continue;
            }

            // The button's own transform is passed to the controller along with its start and end
            // positions, which share the same row height.
            MenuData.RefMoveUIController.AddMoveUI(MenuButtonDataList[Ite].RefButtonObj, false, new Vector3(800.0f, buttonPosY, 0.0f), new Vector3(0.0f, buttonPosY), MenuButtonDataList[Ite].RefButtonObj.transform);

            // 間隔ずらし
            buttonPosY -= intervalPosY;

        }
    }

    #region back key process
    /// <summary>
    /// 戻るボタンを押した時の処理
    /// </summary>
    void PushBackButton()
    {
        // Escape on a sub-panel closes the whole pause menu through the CloseMenuFrom methods
        // instead of returning to the menu panel.
        if (MenuData.RefPauseUIObj.activeInHierarchy)
        {
            OnCloseButtonClick();
        }
        else if (OptionData.RefPauseUIObj.activeInHierarchy)
        {
            CloseMenuFromOption();
        }
        else if (ItemData.RefPauseUIObj.activeInHierarchy)
        {
            CloseMenuFromItem();
        }
        else if (SpecialClearingConditionsData.RefPauseUIObj.activeInHierarchy)
        {
            CloseMenuFromSpecialClearingConditions();
        }
        else if (GiveUpData.RefPauseUIObj.activeInHierarchy)
        {
            CloseMenuFromGiveUp();
        }
    }

    /// <summary>
    /// Each CloseMenuFrom method slides out its own panel and then unpauses, skipping the menu
    /// panel. Each follows the same IsMoving guard.
    /// </summary>
    public void CloseMenuFromOption()
    {
        if (IsMoving) return;
        IsMoving = true;

        StartCoroutine(CloseSlideFadeOut(OptionData.RefMoveUIController));
    }

    public void CloseMenuFromItem()
    {
        if (IsMoving) return;
        IsMoving = true;

        StartCoroutine(CloseSlideFadeOut(ItemData.RefMoveUIController));
    }

    public void CloseMenuFromSpecialClearingConditions()
    {
        if (IsMoving) return;
        IsMoving = true;

        StartCoroutine(CloseSlideFadeOut(SpecialClearingConditionsData.RefMoveUIController));
    }

    public void CloseMenuFromGiveUp()
    {
        if (IsMoving) return;
        IsMoving = true;

        StartCoroutine(CloseSlideFadeOut(GiveUpData.RefMoveUIController));
    }
    #endregion

    /// <summary>
    /// Menu buttons are disabled before the give-up panel slides out, so no other menu action can
    /// start during the scene change.
    /// </summary>
    private void OnQuestResultSuccess(DRPutQuestResultNetworkData resultData)
    {
        // メニューボタン無効化
        DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(false);

        StartCoroutine(GiveUpSlideFadeOut(GiveUpData.RefMoveUIController));
    }

    /// <summary>
    /// This is the gate-quest variant. It also registers a local notification before the same
    /// give-up slide-out.
    /// </summary>
    private void OnGateQuestResultSuccess()
    {
        // メニューボタン無効化
        DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(false);

        // 諦めた場合は通知を発行しておく
        DRCommonUIUtility.RegisterLocalNotification();
        
        StartCoroutine(GiveUpSlideFadeOut(GiveUpData.RefMoveUIController));
    }

}
