/*
 * Gives the tutorial flow one-call hooks on the result manager and the base rendition group, such
 * as advancing the queue or forcing the EXP rendition, and unlocks the first battle clear
 * achievement.
 */
using UnityEngine;
using DRData;

public class DRBattleResultTutorial : DRTutorialStarter {

	// 結果管理クラス参照.
    public DRBattleResultManager RefBattleResultManager;

    // リザルト演出参照.
    public DRBattleResultBaseRenditionGroup RefBattleResultBaseRenditionGroup;

    //=========================================================//
    // ■　チュートリアル用処理.
    //=========================================================//

    // 演出の次始動.
    public void NextRenditionStart() {
        // Same entry point the rendition groups use to advance the result queue.
        RefBattleResultManager.NextRenditionStart();
    }
    
    // チュートリアル用処理 = 強制的に演出終了.
    public void FinishRendition() {
        RefBattleResultBaseRenditionGroup.TutorialFinishRendition();
    }
    
    // チュートリアル用処理 = EXP演出を強制的に開始させる.
    public void StartExpRendition() {
        RefBattleResultBaseRenditionGroup.TutorialExpRenditionStart();
    }

    // チュートリアル用処理 = 画面スキップを禁止状態に設定する.
    public void DisableSkip() {
    }

    // チュートリアル用処理 = 画面スキップを許可状態に設定する.
    public void EnabaleSkip() {
    }

    public void UnlockAchievementClearBattleFirstTime() {
        DRGpgsUtility.Inst.UnlockAchievement(DRConstant.GpgsAchievementId.ClearBattleFirstTime);
    }
}
