/*
 * Drives a skill-point gauge made of a slider, a count label split at the decimal point, and MAX
 * objects, all read from the bound DRPlayerCtrl's NowSPValue. InitializeSkillGuageData binds the
 * controller and sets the maximum. After that, Update redraws only when NowSPValue differs from
 * the cached NowSkillGuageValue. Reaching the maximum clamps the controller's NowSPValue back to
 * MaxSkillCount and shows the MAX objects. A display mode stored in DRPlayerPrefs decides whether
 * the label shows points held or points still missing.
 */
using System.Globalization;
using UnityEngine;

public class DRPlayerSkillGuage : MonoBehaviour
{
    public enum GaugeType
    {
        Type1,
        Type2,
    }

    //---- スキルゲージ
    public UISlider     RefSkillGuageSlider;       //! スライダー
    public UILabel      RefSkillCountIntegerLabel;  //! スキルカウント整数部
    public UILabel      RefSkillCountDecimalPointLabel; //! スキルカウント小数部
    public GameObject   RefSkillMaxObj;            //! スキルカウントMAX
    public GameObject   RefSkillMaxBackground;     //! スキルカウントMAX背景

    private GaugeType _gaugeType;
    private DRPlayerCtrl PlayerCtrl = null;

    /// <summary>
    /// The starting value -1 blocks the per-frame refresh, because IsCanRefleshSkillGauge requires
    /// a value of zero or more. ResetSkillGauge and InitializeSkillGuageData set it to 0.
    /// </summary>
    private float NowSkillGuageValue = -1.0f;

    protected int MaxSkillCount;
    /// <summary>
    /// Returns the integer maximum as a float.
    /// </summary>
    public float SkillCountMax { get { return (this.MaxSkillCount); } }

    private void OnStartScene()
    {
        // A stored string equal to bool.TrueString selects Type1, and any other stored string
        // selects Type2. A missing key is written as true, so the default is Type1.
        if (DRPlayerPrefs.HasKey(DRCommonUIUtility.SkillGaugeTypeSaveKey))
        {
            _gaugeType = DRPlayerPrefs.GetString(DRCommonUIUtility.SkillGaugeTypeSaveKey) == bool.TrueString ? GaugeType.Type1 : GaugeType.Type2;
        }
        else
        {
            DRPlayerPrefs.SetString(DRCommonUIUtility.SkillGaugeTypeSaveKey, bool.TrueString);
            _gaugeType = GaugeType.Type1;
        }
        ResetSkillGauge();
    }

    /// <summary>
    /// スキルゲージの増え方オプション変更
    /// </summary>
    /// <param name="type"></param>
    public void OnChangeSkillGaugeOption(GaugeType type)
    {
        // RefleshSkillGauge reads PlayerCtrl without a null check, so InitializeSkillGuageData
        // must have run before this is called.
        _gaugeType = type;
        RefleshSkillGauge();
    }

    /// <summary>
    /// 初期化データ
    /// </summary>
    /// <param name="playerCtrl">プレイヤーコントローラーベース</param>
    public void InitializeSkillGuageData(DRPlayerCtrl playerCtrl, int maxSkillCount)
    {
        PlayerCtrl = playerCtrl;

        NowSkillGuageValue = 0.0f;
        this.MaxSkillCount = maxSkillCount;

        // Only hides the MAX objects here. When SP is already at or above the maximum, they are
        // left alone until the next refresh shows them.
        if (PlayerCtrl.NowSPValue < this.MaxSkillCount)
        {
            this.SwitchSkillCountMaxUI(false);
        }
    }

    /// <summary>
    /// スキルカウントMAXのUI切り替え
    /// </summary>
    /// <param name="enable">スキルカウントMAXが有効か</param>
    public void SwitchSkillCountMaxUI(bool enable)
    {
        // Either MAX object may be unassigned; unassigned ones are skipped.
        if (RefSkillMaxObj != null)
        {
            RefSkillMaxObj.SetActive(enable);
        }

        if (RefSkillMaxBackground != null)
        {
            RefSkillMaxBackground.SetActive(enable);
        }
    }

    //! スキルポイント数の表示を更新にする
    public void RefreshNowSkillCount()
    {
        RefleshSkillGauge();
    }

    //! スキルポイントの数値更新
    public void CountUpSkillPointValue()
    {
        // Adds one whole point and redraws at once. If this passes the maximum, the refresh clamps
        // the value back.
        PlayerCtrl.NowSPValue += 1;

        RefleshSkillGauge();
    }

    //! 毎フレーム呼び出されます。
    private void Update()
    {
        if (IsCanRefleshSkillGauge())
        {
            RefleshSkillGauge();
        }
    }

    //! スキルゲージの表示を更新して良いか
    private bool IsCanRefleshSkillGauge()
    {
        // Redraws only when a controller is bound, the cache is not the -1 sentinel, and SP has
        // changed. The comparison is an exact float comparison.
        return (PlayerCtrl != null &&
                0.0f <= NowSkillGuageValue &&
                PlayerCtrl.NowSPValue != NowSkillGuageValue);
    }

    //! スキルゲージの表示を更新する
    private void RefleshSkillGauge()
    {
        // With MaxSkillCount 5 and NowSPValue 5.3, both values become 5 and MAX shows. The slider
        // is not touched in this branch, so it keeps its last ratio.
        if (MaxSkillCount <= PlayerCtrl.NowSPValue)
        {
            SwitchSkillCountMaxUI(true);

            //! MAXのスキル数でPartyCtrlのデータが定義されてしまっているので、めっちゃ気持ち悪い・・・・・
            PlayerCtrl.NowSPValue = MaxSkillCount;
            NowSkillGuageValue    = MaxSkillCount;
        }
        else 
        {
            //! MAXじゃなかったら、SPLimitMAXのUIを削除
            if (RefSkillMaxObj.activeSelf)
            {
                SwitchSkillCountMaxUI(false);
            }

            // The ratio divides by the MaxSkillCount reached through PlayerCtrl.PlayerSkillGuage,
            // not by this field. InverseLerp(0, 1, x) clamps the result to 0..1; for example 2.5 /
            // 5 gives 0.5.
            NowSkillGuageValue = PlayerCtrl.NowSPValue;

            //! 現在のスキルポイントの割合を計算
            RefSkillGuageSlider.value = Mathf.InverseLerp(0.0f, 1.0f, NowSkillGuageValue / PlayerCtrl.PlayerSkillGuage.MaxSkillCount);
        }

        //! スキルのカウント数を更新
        UpdateSkillCountLabel();
    }

    private void UpdateSkillCountLabel()
    {
        // The count labels are shown only strictly between 0 and the maximum. They are hidden at
        // empty and at MAX.
        if (PlayerCtrl.NowSPValue <= 0 || MaxSkillCount <= PlayerCtrl.NowSPValue)
        {
            RefSkillCountIntegerLabel.gameObject.SetActive(false);
            RefSkillCountDecimalPointLabel.gameObject.SetActive(false);
            return;
        }

        if ( ! RefSkillCountIntegerLabel.gameObject.activeSelf)
        {
            RefSkillCountIntegerLabel.gameObject.SetActive(true);
        }
        if (!RefSkillCountDecimalPointLabel.gameObject.activeSelf)
        {
            RefSkillCountDecimalPointLabel.gameObject.SetActive(true);
        }
        
        float count = 0;
        // Type1 shows points held. Type2 shows points remaining, floored at 0.001 so it never
        // reads zero. With max 5 and SP 3.25, Type1 gives 3.250 and Type2 gives 1.750.
        if (_gaugeType == GaugeType.Type1)
        {
            count = PlayerCtrl.NowSPValue;
        }
        else
        {
            count = PlayerCtrl.PlayerSkillGuage.MaxSkillCount - PlayerCtrl.NowSPValue;
            count = Mathf.Max(0.001f, count);
        }
        // Invariant culture guarantees a '.' separator, and F3 always gives three decimals. For
        // example, "3.250" has its point at index 1, so the integer label gets "3." (point
        // included) and the decimal label gets "250".
        string countText = string.Format(CultureInfo.InvariantCulture, "{0:F3}", count);
        int indexOfDecimalPoint = countText.IndexOf(".");
        RefSkillCountIntegerLabel.text = countText.Substring(0, indexOfDecimalPoint + 1);
        RefSkillCountDecimalPointLabel.text = countText.Substring(indexOfDecimalPoint + 1, countText.Length - (indexOfDecimalPoint + 1));
    }

    private void ResetSkillGauge()
    {
        // Setting the cache to 0 clears the -1 sentinel, so Update can redraw once a controller is
        // bound.
        NowSkillGuageValue = 0.0f;
        RefSkillGuageSlider.value = 0.0f;

        this.SwitchSkillCountMaxUI(false);
        RefSkillCountIntegerLabel.gameObject.SetActive(false);
        RefSkillCountDecimalPointLabel.gameObject.SetActive(false);
    }
}
