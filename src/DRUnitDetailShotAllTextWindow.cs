/*
 * Toggles a scaled popup that holds the full shot name text. OnShotWindowButtonClick opens the
 * popup when closed and plays the close animation when open, while SetShotNameAllText only changes
 * the label and can be called at any time. IsTweenWindow drops clicks until the open or close
 * handler runs, and the close handler also hides the popup and its close button.
 */
using UnityEngine;

/// <summary>
/// ユニット詳細ショットネーム全文
/// </summary>
public class DRUnitDetailShotAllTextWindow : MonoBehaviour
{
    #region インスペクタ付与変数
    // 閉じるボタンオブジェクト参照用
    [SerializeField] GameObject RefCloseButtonObj = null;
    // ウインドウ用参照
    [SerializeField] TweenScale RefWindowTweenScale = null;
    // ショットネーム表示ラベル用
    [SerializeField] UILabel RefWindowShotTextLabel = null;
    #endregion インスペクタ付与変数

    #region Private変数
    // ウィンドウを開いているかどうか
    bool IsOpenWindow = false;
    // ウィンドウ演出中かどうか
    bool IsTweenWindow = false;
    #endregion Private変数

    #region Monobehaviourメソッド
    /// <summary>
    /// シーン開始時処理
    /// </summary>
    void OnStartScene()
    {
        // Flags start cleared and the popup hidden, so the first click opens it.
        IsOpenWindow = false;
        IsTweenWindow = false;

        RefWindowTweenScale.gameObject.SetActive(false);
        RefWindowTweenScale.ResetToBeginning();

        RefCloseButtonObj.SetActive(false);
    }
    #endregion Monobehaviourメソッド

    #region public メソッド
    /// <summary>
    /// ショットネームウィンドウボタン押下時
    /// </summary>
    public void OnShotWindowButtonClick()
    {
        // ウィンドウ演技中の場合は処理を行わない
        if(IsTweenWindow)
        {
            return;
        }

        // ウインドウが開いている場合は閉じる演出を再生
        if(IsOpenWindow)
        {
            // An open popup closes through the same button; the handler named in the call clears
            // both flags.
            IsTweenWindow = true;
            DRCommonUIUtility.PlayTweenScale(
                RefWindowTweenScale,
                Vector3.one,
                Vector3.zero ,
                this.gameObject,
                "OnFinishedWindowCloseTween"
            );
            return;
        }

        // The close button and popup are activated before the scale tween starts.
        if(RefCloseButtonObj.activeSelf == false)
        {
            RefCloseButtonObj.SetActive(true);
        }

        if(RefWindowTweenScale.gameObject.activeSelf == false)
        {
            RefWindowTweenScale.gameObject.SetActive(true);
        }

        // Both flags are set before the tween so clicks during the opening scale are ignored.
        IsOpenWindow = true;
        IsTweenWindow = true;
        DRCommonUIUtility.PlayTweenScale(
            RefWindowTweenScale,
            Vector3.zero ,
            Vector3.one ,
            this.gameObject,
            "OnFinishedWindowOpenTween"
        );
    }

    /// <summary>
    /// ショットネーム全文テキストセット
    /// </summary>
    public void SetShotNameAllText(string shotName)
    {
        RefWindowShotTextLabel.text = shotName;
    }
    #endregion public メソッド

    #region プライベートメソッド
    /// <summary>
    /// ウインドウの開演出終了時
    /// </summary>
    private void OnFinishedWindowOpenTween()
    {
        IsTweenWindow = false;
    }

    /// <summary>
    /// ウインドウの閉演出終了時
    /// </summary>
    private void OnFinishedWindowCloseTween()
    {
        // Clearing IsOpenWindow makes the next click open the popup again.
        IsTweenWindow = false;
        IsOpenWindow = false;

        RefCloseButtonObj.SetActive(false);
        RefWindowTweenScale.gameObject.SetActive(false);
    }
    #endregion プライベートメソッド
}
