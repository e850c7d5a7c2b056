/*
 * Tutorial steps for the gacha screen. ForcusSummonPopUpYesButton points the current tutorial step
 * at the open summon dialog. It makes the dialog's first button the focus target and registers a
 * push-button event that calls OnClickButton1 on the dialog. GotoTitleScene clears the tutorial
 * tables and starts a pre-download communication whose completion callback is
 * GotoResourceDownloadScene. That callback closes the communication pop-up and moves to
 * ResourceDownloadScene.
 */
using DRData;
using UnityEngine;

public class DRGachaTutorial : DRTutorialStarter
{
    private DRPreResourceDownloadSceneCommunication PreCommunication;

    // 召喚確認ダイアログのはいボタンをフォーカスするための処理
    public void ForcusSummonPopUpYesButton()
    {
        // はいボタンに対象をセット
        var popup = DRPopUpUIManager.Inst.RefPopupRootGame.transform.GetComponentInChildren<DRCommonPopUpMessageBox>();
        // Assumes a DRCommonPopUpMessageBox is open under the game pop-up root and that the
        // current step has at least one conversation entry. The Unity bool check only covers a
        // missing DRTutorialData.
        var tutorialData = RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();
        if (tutorialData)
        {
            tutorialData.ConversationDataList[0].FocusButtonObj = popup.RefButton1.gameObject;


            // 対象ボタンを押下した時に実行する内容を登録
            var ev = new DRTutorialData.TutorialEventFunction();

            ev.EventListener = popup.gameObject;
            ev.FunctionName = "OnClickButton1";
            ev.Timing = DRTutorialData.EventType.PushButton;
            // The event is added to the step's list, so calling this more than once registers the
            // same handler more than once.
            tutorialData.ConversationDataList[0].CallEvents.Add(ev);
        }
    }

    public void GotoTitleScene()
    {
        DRUtility.Data.ClearTableForTutorial();

        PreCommunication = new DRPreResourceDownloadSceneCommunication(
            this.GotoResourceDownloadScene,
            null);
        PreCommunication.Init();
    }

    public void GotoResourceDownloadScene()
    {
        // The communication is released before the scene change, so it no longer holds this
        // tutorial.
        PreCommunication = null;

        DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
        DRSceneTransCtrl.Inst.PushScene(
            "ResourceDownloadScene",
            DRFadeManager.FadeType.DarkFade,
            isInitialize: true,
            canPending: false);
    }
}
