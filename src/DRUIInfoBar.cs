/*
 * Shows a value and its maximum as a slider plus two labels, and drives a DRUIGaugeTrail to
 * animate changes. The label texts found in Awake act as format strings. ValueMax also shifts both
 * labels by digit count. Value chooses a recovery or damage path by comparing with the previous
 * value, and SetHpValue can recolor the trail afterwards.
 */
using UnityEngine;

public class DRUIInfoBar : MonoBehaviour {

    public UISlider         RefUISlider;
    public DRUIGaugeTrail   RefGaugeTrail;
    public UILabel          RefUILabel;
    public UILabel          RefUILabelMax;
    private string          _labelFormat;
    private string          _labelFormatMax;
    private float           _hpMaxDefaultPosX;
    private int             _hpCount = -1;

    private readonly Color  recoverColor = new Color(0, 1, 0, 1);
    private readonly Color  damageColor = new Color(1, 0, 0, 1);
    private readonly Color  enduranceColor = new Color(1f, 0.46f, 0.55f);


    private int             _value = 1;
    private int             _valueMax = 1;

    void Awake()
    {
        // The initial label texts become format strings, so the value appears only where the text
        // holds {0}.
        this._labelFormat = RefUILabel.text;
        this._labelFormatMax = RefUILabelMax.text;
        this._hpMaxDefaultPosX = RefUILabelMax.transform.localPosition.x;
    }


    public void SyncTrail(bool isDamage) {
        if (this.RefGaugeTrail != null) {
            this.RefGaugeTrail.SyncImmediately(isDamage);
        }
    }

    public void Reset()
    {
        this.RefGaugeTrail.Reset();
    }

    public int Value {
        get {
            return this._value;
        }
        set {
            // Only a strictly higher value counts as recovery; an equal value takes the damage
            // path. Recovery raises the trail bar at once in green, and IsDamage false lets
            // ChaseRecover bring the trail's Target slider up. Damage drops RefUISlider at once
            // and shows red.
            if (this._value < value) {
                this._value = value;
                this.RefGaugeTrail.SetTrailBarColor(this.recoverColor);
                this.RefGaugeTrail.SetTrailBarValue((float)this._value / (float)this._valueMax);
                this.RefGaugeTrail.IsDamage = false;
            } else {
                this._value = value;
                this.RefGaugeTrail.SetTrailBarColor(this.damageColor);
                this.RefUISlider.value = (float)this._value / (float)this._valueMax;
                this.RefGaugeTrail.IsDamage = true;
            }

            this.RefUILabel.text = string.Format(this._labelFormat, this._value);
        }
    }

    public int ValueMax {
        get {
            return this._valueMax;
        }
        set {
            this._valueMax = value;
            this.RefUISlider.value = (float)this._value / (float)this._valueMax;
            this.RefUILabelMax.text = string.Format(this._labelFormatMax, this._valueMax);

            // Example: ValueMax 1234 has 4 digits, so the max label sits 48 units right of its
            // Awake position and the value label one unit left of that; this runs only when the
            // digit count changes.
            var count = this._valueMax.ToString().Length;
            if (this._hpCount != count) {
                // 体力の桁数で、UILabelのx方向のローカル位置を調整
                var posx = this._hpMaxDefaultPosX + (8 - count) * 12;
                var pos = this.RefUILabelMax.transform.localPosition;
                pos.x = posx;
                this.RefUILabelMax.transform.localPosition = pos;

                pos = this.RefUILabel.transform.localPosition;
                pos.x = posx - 1;
                this.RefUILabel.transform.localPosition = pos;
                this._hpCount = count;
            }
        }
    }

    /// <summary>
    /// 体力更新
    /// </summary>
    /// <param name="hpValue">現在の値</param>
    public void SetHpValue(int hpValue, bool endured = false) {
        // 値を更新
        this.Value = hpValue;
        // 耐えたなら色変更
        if (endured) {
            this.RefGaugeTrail.SetTrailBarColor(enduranceColor);
        }
    }
}
