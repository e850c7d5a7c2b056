/*
 * Shows the terms-of-use label only while it lies near the centre of its panel's clip region. Each
 * frame, unless IsDontDisable is set, the label's top and bottom edges are measured against the
 * clip centre. The label is enabled when either edge falls inside a ±400 band or the label spans
 * it. Scene start and finish set the label from the two flags.
 */
using UnityEngine;

public class DRTermsOfUseManager : MonoBehaviour
{
    //========================================================================================================
    #region 変数

    //-------------------------------------------------------
    // インスペクタ反映
    //-------------------------------------------------------
    public UILabel RefTermsOfUseLabel;

    public UIPanel RefUIPanel;

    public bool IsDontDisable;

    //-------------------------------------------------------
    // スクリプト内反映
    //-------------------------------------------------------
    public bool IsSceneStartEnable = true;

    /// <summary>
    /// The height is cached in Start, so later size changes are not picked up.
    /// </summary>
    private float LabelHeight;

    private Transform MyTransformData;
    #endregion
    //========================================================================================================

    //========================================================================================================
    #region 関数

    void Start()
    {
        this.LabelHeight = this.RefTermsOfUseLabel.height;
        this.MyTransformData = this.gameObject.transform;
    }

    void Update()
    {
        this.UpdateDataDisplay();
    }

    /// <summary>
    /// シーンが始まったら
    /// </summary>
    void OnStartScene()
    {
        this.RefTermsOfUseLabel.enabled = this.IsDontDisable ? true : this.IsSceneStartEnable;
    }

    void OnFinishScene()
    {
        // Unlike scene start, IsDontDisable is not consulted here.
        this.RefTermsOfUseLabel.enabled = this.IsSceneStartEnable;
    }

    /// <summary>
    /// 描画更新
    /// </summary>
    void UpdateDataDisplay()
    {
        if (this.IsDontDisable) {
            return;
        }

        // Top is the local y minus the clip centre, and bottom also subtracts the height; at y
        // 600, centre 0 and height 100 they are 600 and 500, neither in the band nor spanning it,
        // so the label is hidden.
        float RefPanelUpY = this.MyTransformData.localPosition.y - this.RefUIPanel.baseClipRegion.y;
        float refPanelDownY = this.MyTransformData.localPosition.y - this.LabelHeight - this.RefUIPanel.baseClipRegion.y;

        bool IsVisible = false;
        // Visible when either edge lies within 400 units of the center, or the label spans that band;
        // at y 450 with height 100 the bottom edge at 350 keeps it on.
        if ((RefPanelUpY >= -400.0f && RefPanelUpY <= 400.0f) || (refPanelDownY >= -400.0f && refPanelDownY <= 400.0f) || (RefPanelUpY > 400.0f && refPanelDownY < -400.0f)) {
            IsVisible = true;
        }
        else {
            IsVisible = false;
        }

        this.RefTermsOfUseLabel.enabled = IsVisible;
    }
    #endregion
    //========================================================================================================
}
