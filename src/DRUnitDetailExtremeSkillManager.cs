/*
 * Toggles a scaled popup that shows an extreme skill description texture for the unit under
 * detail. OnStartScene clears the window state and both unit fields, then reloads them from the
 * owned-unit and picture-book sources; OnExtremeSkillButtonClick closes the popup if open,
 * otherwise opens it and loads the texture asynchronously. IsOpenWindow and IsTweenWindow make
 * clicks during an animation do nothing.
 */
using DRData;
using UnityEngine;

/// <summary>
/// ユニット詳細EXスキルUI
/// </summary>
public class DRUnitDetailExtremeSkillManager : MonoBehaviour
{
    #region インスペクタアタッチ変数
    // 閉じるボタンオブジェクト参照用
    [SerializeField] GameObject RefCloseButtonObj = null;
    // ウインドウ用参照
    [SerializeField] TweenScale RefWindowTweenScale = null;
    // EXスキル説明文参照用
    [SerializeField] UITexture RefExtremeSkillDescriptionTexture = null;
    #endregion インスペクタアタッチ変数

    #region Private変数
    DRDataPlayerUnitInstance InstanceUnitData = null;
    DRDataPlayerUnitBase BaseUnitData = null;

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
        IsOpenWindow = false;
        IsTweenWindow = false;

        RefWindowTweenScale.gameObject.SetActive(false);
        RefWindowTweenScale.ResetToBeginning();

        RefCloseButtonObj.SetActive(false);

        // Both fields are reset first, so a source that returns nothing leaves its field null
        // instead of keeping an earlier unit.
        InstanceUnitData = null;
        BaseUnitData = null;
        InitializePlayerUnitDetail();
        InitializePictorialBoolUnitDetail();
    }
    #endregion Monobehaviourメソッド

    #region プライベートメソッド
    /// <summary>
    /// EXスキルボタン押下時
    /// </summary>
    public void OnExtremeSkillButtonClick()
    {
        // ウィンドウ演技中の場合は処理を行わない
        if(IsTweenWindow)
        {
            return;
        }

        // ウインドウが開いている場合は閉じる演出を再生
        if(IsOpenWindow)
        {
            // The same button closes an open popup; OnFinishedWindowCloseTween later clears both
            // flags and hides it.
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

        if(RefCloseButtonObj.activeSelf == false)
        {
            RefCloseButtonObj.SetActive(true);
        }

        if(RefWindowTweenScale.gameObject.activeSelf == false)
        {
            RefWindowTweenScale.gameObject.SetActive(true);
        }

        // Flags are set before the tween so a second click during the opening scale is ignored.
        IsOpenWindow = true;
        IsTweenWindow = true;
        DRCommonUIUtility.PlayTweenScale(
            RefWindowTweenScale,
            Vector3.zero ,
            Vector3.one ,
            this.gameObject,
            "OnFinishedWindowOpenTween"
        );

        // ロード中に見えてしまうのを防ぐためあらかじめ小さいサイズで描画しておく
        RefExtremeSkillDescriptionTexture.SetDimensions( 128, 128 );

        // The texture is requested after the open tween starts, using the owned unit's UtmostSkill
        // first and the picture-book unit's only when no owned unit is set; with neither, nothing
        // is loaded. OnFinishedLoadedTexture restores the 598 by 340 size once loading ends.
        if (InstanceUnitData != null)
        {
            DRUtility.AsyncLoadAssetBundle(
                DRConstant.DetailedAssetBundleType.TexExtremeSkill,
                InstanceUnitData.UtmostSkill,
                RefExtremeSkillDescriptionTexture,
                OnFinishedLoadedTexture,
                false
            );
        }
        else if(BaseUnitData != null)
        {
            DRUtility.AsyncLoadAssetBundle(
                DRConstant.DetailedAssetBundleType.TexExtremeSkill,
                BaseUnitData.UtmostSkill,
                RefExtremeSkillDescriptionTexture,
                OnFinishedLoadedTexture,
                false
            );
        }
    }

    /// <summary>
    ///  ユニット詳細呼び出し表示処理
    /// </summary>
    private void InitializePlayerUnitDetail()
    {
        InstanceUnitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
    }

    /// <summary>
    /// 図鑑呼び出し表示処理
    /// </summary>
    private void InitializePictorialBoolUnitDetail()
    {
        BaseUnitData = DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail();
    }

    /// <summary>
    /// ウインドウの開演出終了時
    /// </summary>
    private void OnFinishedWindowOpenTween()
    {
        // Clearing the flag lets the button close the popup.
        IsTweenWindow = false;
    }

    /// <summary>
    /// ウインドウの閉演出終了時
    /// </summary>
    private void OnFinishedWindowCloseTween()
    {
        IsTweenWindow = false;
        IsOpenWindow = false;

        RefCloseButtonObj.SetActive(false);
        RefWindowTweenScale.gameObject.SetActive(false);
    }

    /// <summary>
    /// 読み込み完了時
    /// </summary>
    private void OnFinishedLoadedTexture()
    {
        // 読み込み完了時に本来のサイズに戻す
        RefExtremeSkillDescriptionTexture.SetDimensions( 598, 340 );
    }
    #endregion プライベートメソッド
}
