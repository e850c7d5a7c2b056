/*
 * Turns finger swipes into OnLeftSwipe and OnRightSwipe messages for the tab manager, gated by a
 * single canSwipe flag. Stop and start message pairs from buttons, popups and tab animations all
 * write that one flag, so whichever arrived last decides. The swipe handler is attached to
 * Gesture.onSwipeE at scene start and detached at scene end, in both cases only if the tutorial is
 * finished.
 */
using UnityEngine;

/// <summary>
/// ガチャトップシーンにおけるスワイプを制御するクラス.
/// </summary>
public class DRGachaTopSwipeController : DRUIMonoBehaviour
{
    #region MemberVariables
    
    /// <summary>
    /// スワイプ出来るかどうか.
    /// </summary>
    private bool canSwipe = true;

    #endregion

    #region Accessor

    /// <summary>
    /// スワイプ中かどうかを返却する.
    /// </summary>
    public bool IsSwiping
    {
        get { return !this.canSwipe; }
    }
    
    #endregion
    
    #region MessageReceiver
    
    /// <summary>
    /// シーン開始時呼び出し開始メソッド.
    /// </summary>
    private void OnStartScene()
    {
        this.canSwipe = true;
        // During the tutorial no handler is attached, so swipes never change tabs.
        if (DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
        {
            Gesture.onSwipeE += this.OnSwipe;
        }
    }

    /// <summary>
    /// シーン終了時呼び出し開始メソッド.
    /// </summary>
    private void OnFinishScene()
    {
        // Removal repeats the tutorial check so it mirrors the subscription made in OnStartScene.
        if (DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
        {
            Gesture.onSwipeE -= this.OnSwipe;
        }
    }

    /// <summary>
    /// 画面スワイプ防止.
    /// </summary>
    private void OnStopSwipeCheck()
    {
        this.canSwipe = false;
    }

    /// <summary>
    /// 画面スワイプ開始.
    /// </summary>
    private void OnStartSwipeCheck()
    {
        this.canSwipe = true;
    }

    /// <summary>
    /// どんなポップアップへの遷移呼び出し.
    /// </summary>
    private void OnOpenAnyPopup()
    {
        this.canSwipe = false;
    }

    /// <summary>
    /// どんなポップアップ終了呼び出し.
    /// </summary>
    private void OnCloseAnyPopup()
    {
        this.canSwipe = true;
    }

    /// <summary>
    /// ガチャタブ移動開始.
    /// </summary>
    private void OnStartTabMove()
    {
        // DRGachaTopTabManager sends OnStartTabMove when a tab slide starts and OnCompleteTabMove
        // when the new tab arrives, so swipes are ignored for the 0.2 second animation.
        this.canSwipe = false;
    }

    /// <summary>
    /// ガチャタブ移動完了.
    /// </summary>
    private void OnCompleteTabMove()
    {
        this.canSwipe = true;
    }

    /// <summary>
    /// スワイプされた時に呼ばれます.
    /// 右か左かで判定.
    /// </summary>
    /// <param name="sw">呼び出し元.</param>
    private void OnSwipe(SwipeInfo sw)
    {
        this.Log("OnSwipe! canSwipe = " + this.canSwipe);

        if (!this.canSwipe)
        {
            return;
        }

        //// フェード中は処理しない
        if (DRFadeUtility.CheckEnableFadeCollision() || DRFadeUtility.CheckFadeOutStarted())
        {
			return;
        }

        // Angles fall into three bands: 150 to 210 degrees is left, 330 and above or 30 and below
        // is right, and anything else, such as 90, sends nothing.
        if (IsLeftSwipe(sw.angle))
        {
            // In DRGachaTopTabManager a left swipe advances to the next tab index and a right
            // swipe goes back one.
            BroadcastMessage(this.gameObject, "OnLeftSwipe", SendMessageOptions.DontRequireReceiver);
            this.Log("Left Swipe!");
        }
        else if (IsRightSwipe(sw.angle))
        {
            BroadcastMessage(this.gameObject, "OnRightSwipe", SendMessageOptions.DontRequireReceiver);
            this.Log("Right Swipe!");
        }
    }

    #endregion
    
    #region PrivateFunction
    
    /// <summary>
    /// 左方向のスワイプかどうか.
    /// </summary>
    /// <param name="angle">角度.</param>
    /// <returns>左方向のスワイプかどうかを返却.</returns>
    private static bool IsLeftSwipe(float angle)
    {
        return (angle >= 150f) && (angle <= 210f);
    }

    /// <summary>
    /// 右方向のスワイプかどうか.
    /// </summary>
    /// <param name="angle">角度.</param>
    /// <returns>右方向のスワイプかどうかを返却.</returns>
    private static bool IsRightSwipe(float angle)
    {
        return (angle <= 30f) || (angle >= 330f);
    }

    #endregion
}
