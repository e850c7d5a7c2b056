/*
 * Fills the equipment detail screen from the equipment chosen in DRTemporaryGameData: icon and
 * full textures, limit description, shot name, flavor text, and HP, attack, recovery and cost
 * values. OnStartScene does the filling. The full texture is shown small at first and enlarged by
 * OnFinishedAssetBundleLoad once its asset bundle arrives. When the shot name is wider than its
 * clipping panel, one TweenPosition is driven by two methods that pass control to each other
 * through its finish callback: a slow linear scroll off to the left, then a fast eased return from
 * the right.
 */
using UnityEngine;
using System.Linq;

public class DREquipmentDetailManager : MonoBehaviour
{

    #region Param

    public EquipmentParameterData RefEquipmentParameterData;

    [System.Serializable]
    public class EquipmentParameterData
    {
        public UILabel HpValueLabel;

        public UILabel AttackValueLabel;

        public UILabel RecoveryValueLabel;

        public UILabel CostValueLabel;

        public UILabel EquipLimitDescriptionLabel;

        public UILabel ShotNameLabel;

        public UILabel FlavorLabel;

        public UITexture EquipmentIconTexture;

        public UITexture EquipmentFullTexture;

        public TweenPosition ShotNameScrollTweenPosition;

        public UIPanel ShotNamePanel;

        public UIButtonMessage ShotButtonMessage;

        public DRUnitDetailShotAllTextWindow ShotWindow;
    }

    private DRData.DRDataUserEquipment EquipmentData;

    /// <summary>
    /// Colour passed for the HP, attack and recovery values; CostLabelColor is used only for the
    /// cost.
    /// </summary>
    public Color LabelColor = Color.white;

    public Color CostLabelColor = Color.white;

    /// <summary>
    /// 明るく限界突破ラベルを使用するかどうか
    /// </summary>
    public bool IsBrightColor = true;

    /// <summary>
    /// Passed unchanged to every SettingCorrectionParameters call below.
    /// </summary>
    public bool IsIgnoreOutline = true;

    #endregion

    #region Unity stander method

    #endregion

    #region ScenePurpose

    private void OnStartScene()
    {
        EquipmentData = DRTemporaryGameData.SelectDetailEquipmentData.GetEquipmentDetail();

        // With no selected equipment the method stops before touching any widget.
        if (EquipmentData == null) { return; }

        // Starts the full texture at 128x128; OnFinishedAssetBundleLoad grows it to 192x192 at the
        // same position once loading ends.
        RefEquipmentParameterData.EquipmentFullTexture.transform.localPosition = new Vector3(0.0f, -88.0f, 0.0f);
        RefEquipmentParameterData.EquipmentFullTexture.SetDimensions(128, 128);

        // テクスチャのAssetBundleを非同期に読み込む
        DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexEquipmentIcon, EquipmentData.MasterEquipMent, RefEquipmentParameterData.EquipmentIconTexture);
        DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexEquipmentFull, EquipmentData.MasterEquipMent, RefEquipmentParameterData.EquipmentFullTexture, OnFinishedAssetBundleLoad);

        RefEquipmentParameterData.EquipLimitDescriptionLabel.text = EquipmentData.MasterEquipMent.LimitDescription;

        // Puts the shot label back at x 0 and stops any running scroll, so a name that fits is
        // shown still.
        RefEquipmentParameterData.ShotNameLabel.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -50.0f);
        RefEquipmentParameterData.ShotNameScrollTweenPosition.enabled = false;

        if (EquipmentData.MasterEquipMent.GunSet != null)
        {
            RefEquipmentParameterData.ShotNameLabel.text = EquipmentData.MasterEquipMent.GunSet.Description;
        }
        else
        {
            RefEquipmentParameterData.ShotNameLabel.text = Localization.Get("Common_None");
        }
        RefEquipmentParameterData.ShotWindow.SetShotNameAllText(RefEquipmentParameterData.ShotNameLabel.text);

        // baseClipRegion.z is the panel's clip width; a label as wide or wider overflows, so the
        // button is shown and scrolling begins with the slow pass.
        if (RefEquipmentParameterData.ShotNameLabel.width >= RefEquipmentParameterData.ShotNamePanel.baseClipRegion.z)
        {
            RefEquipmentParameterData.ShotButtonMessage.gameObject.SetActive(true);
            SlowTweenMoveShotNameLable();
        }
        else
        {
            RefEquipmentParameterData.ShotButtonMessage.gameObject.SetActive(false);
        }

        // The master flavor holds literal backslash-n pairs, which become real newlines before the
        // text is wrapped in NGUI colour markup.
        RefEquipmentParameterData.FlavorLabel.text = "[c][EEC474]" + EquipmentData.MasterEquipMent.Flavor.Replace(@"\n", "\n") + "[-][/c]";
        string equipmentFlavor = RefEquipmentParameterData.FlavorLabel.text;
        // Line count is newlines plus one: text with two newlines gives 3, which is over 2 and
        // puts the label at y 27; one or two lines use y 17.
        int labelNumber = equipmentFlavor.Where(c => (c == '\n')).Count() + 1;
        Vector3 localPosition = RefEquipmentParameterData.FlavorLabel.transform.localPosition;
        localPosition.y = (labelNumber) > 2 ? 27.0f : 17.0f;
        RefEquipmentParameterData.FlavorLabel.transform.localPosition = localPosition;

        // No additional limit is applied, so every value below is set with 0.
        int additionalLimit = 0;

        DRCommonUIUtility.SettingCorrectionParameters(RefEquipmentParameterData.HpValueLabel, EquipmentData.MasterEquipMent.Hp, additionalLimit, LabelColor, true, true, IsBrightColor, IsIgnoreOutline);

        DRCommonUIUtility.SettingCorrectionParameters(RefEquipmentParameterData.AttackValueLabel, EquipmentData.MasterEquipMent.Attack, additionalLimit, LabelColor, true, true, IsBrightColor, IsIgnoreOutline);

        DRCommonUIUtility.SettingCorrectionParameters(RefEquipmentParameterData.RecoveryValueLabel, EquipmentData.MasterEquipMent.RecoveryCapacity, additionalLimit, LabelColor, true, true, IsBrightColor, IsIgnoreOutline);

        // Cost differs from the other three values in its colour and in passing false as the sixth
        // argument.
        DRCommonUIUtility.SettingCorrectionParameters(RefEquipmentParameterData.CostValueLabel, EquipmentData.MasterEquipMent.Cost, additionalLimit, CostLabelColor, true, false, IsBrightColor, IsIgnoreOutline);
    }

    void OnFinishedAssetBundleLoad()
    {
        // Keeps the y of -88 used before loading and grows each side from 128 to 192.
        RefEquipmentParameterData.EquipmentFullTexture.transform.localPosition = new Vector3(0.0f, -88.0f, 0.0f);
        RefEquipmentParameterData.EquipmentFullTexture.SetDimensions(128 + 64, 128 + 64);
    }

    #endregion

    #region MethodForShot

    // テキスト表示アニメーション
    void FastTweenMoveShotNameLabel()
    {
        // Fast pass: after 0.5 s it eases the label in from x 545 to its resting x 0 over 0.8 s.
        float labelWidth = RefEquipmentParameterData.ShotNameLabel.width;

        RefEquipmentParameterData.ShotNameScrollTweenPosition.method = UITweener.Method.EaseInOut;
        RefEquipmentParameterData.ShotNameScrollTweenPosition.style = UITweener.Style.Once;
        RefEquipmentParameterData.ShotNameScrollTweenPosition.delay = 0.5f;
        RefEquipmentParameterData.ShotNameScrollTweenPosition.duration = 0.8f;

        RefEquipmentParameterData.ShotNameScrollTweenPosition.from = new Vector3(545.0f, 0.0f, -50.0f);
        RefEquipmentParameterData.ShotNameScrollTweenPosition.to = new Vector3(0.0f, 0.0f, -50.0f);

        RefEquipmentParameterData.ShotNameScrollTweenPosition.eventReceiver = this.gameObject;
        // The slow pass is chained by method name through eventReceiver only while the label still
        // overflows the clip width; an empty name ends the cycle.
        RefEquipmentParameterData.ShotNameScrollTweenPosition.callWhenFinished = (labelWidth >= RefEquipmentParameterData.ShotNamePanel.baseClipRegion.z) ? "SlowTweenMoveShotNameLable" : string.Empty;

        RefEquipmentParameterData.ShotNameScrollTweenPosition.ResetToBeginning();
        RefEquipmentParameterData.ShotNameScrollTweenPosition.Play(true);
    }

    /// <summary>
    /// Slow pass: waits 3 s at x 0, then moves left at constant speed until the whole label plus 20
    /// units has passed the left edge. Duration grows with width: a 400-wide label takes 9 + 400/80
    /// = 14 s to reach x -420.
    /// </summary>
    void SlowTweenMoveShotNameLable()
    {
        float labelWidth = RefEquipmentParameterData.ShotNameLabel.width;

        RefEquipmentParameterData.ShotNameScrollTweenPosition.method = UITweener.Method.Linear;
        RefEquipmentParameterData.ShotNameScrollTweenPosition.style = UITweener.Style.Once;
        RefEquipmentParameterData.ShotNameScrollTweenPosition.delay = 3.0f;
        RefEquipmentParameterData.ShotNameScrollTweenPosition.duration = 9.0f + (labelWidth / 80.0f);

        RefEquipmentParameterData.ShotNameScrollTweenPosition.from = new Vector3(0.0f, 0.0f, -50.0f);
        RefEquipmentParameterData.ShotNameScrollTweenPosition.to = new Vector3(-labelWidth - 20.0f, 0.0f, -50.0f);

        RefEquipmentParameterData.ShotNameScrollTweenPosition.eventReceiver = this.gameObject;
        // Hands control back to the fast pass by name, so the two passes alternate for as long as
        // the label overflows.
        RefEquipmentParameterData.ShotNameScrollTweenPosition.callWhenFinished = (labelWidth >= RefEquipmentParameterData.ShotNamePanel.baseClipRegion.z) ? "FastTweenMoveShotNameLabel" : string.Empty;

        RefEquipmentParameterData.ShotNameScrollTweenPosition.ResetToBeginning();
        RefEquipmentParameterData.ShotNameScrollTweenPosition.Play(true);
    }
    #endregion
}
