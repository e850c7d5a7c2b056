/*
 * Once the scene starts, builds the talk system, waits one frame at a time until the talk
 * controller reports the talk has ended, then shuts the talk down and changes to the battle result
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DRAfterBattleTalkManager : MonoBehaviour
{
    [SerializeField] private DRTalkController RefTalkController;

    private void OnStartScene()
    {
        base.StartCoroutine(WaitTalkFinished());
    }

    private IEnumerator WaitTalkFinished()
    {
        this.StartTalk();

        while (!this.RefTalkController.IsEndTalk)
        {
            yield return new WaitForEndOfFrame();
        }

        this.EndTalk();
        DRCommonUIUtility.ChangeScene("BattleResultScene");
    }

    private void StartTalk()
    {
        RefTalkController.CreateTalkSystem();
    }

    private void EndTalk()
    {
        // With CanStart false the end step and the UI re-enabling are skipped, but the scene
        // change still follows.
        if (!RefTalkController.CanStart)
        {
            return;
        }

        RefTalkController.End();

        // 画面上タップレンジの再設定
        DRSharedUIUtility.SetIsEnableUpsideTapRange(true);

        // 下部ボタンの操作を有効にする
        DRSharedUIUtility.SetSharedBottomButtonEnable(true);
    }
}
