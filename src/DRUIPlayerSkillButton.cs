/*
 * Skill command button that picks its icon from the assigned skill's type and drives its scale
 * tweens and counter icon. Assigning ActiveSkillAction maps each listed skill type to one of the
 * sprite names set in the inspector. OnEnable shows the combo sub-icon according to IsComboSkill
 * and hides the counter icon; OnDisable hides both. StartScale plays the tweens at most once per
 * enable, and StopScale disables them. While the counter icon is shown, Update copies a shared
 * scale from DRGlobalCalculateManager onto it.
 */
using UnityEngine;

/// <summary>
/// プレイヤースキルボタン
/// </summary>
public class DRUIPlayerSkillButton : MonoBehaviour
{
    #region private 変数

    /// <summary>
    /// This backing field is written only through ActiveSkillAction, so the icon is updated on each
    /// assignment.
    /// </summary>
    private DRData.DRDataActiveSkillActionPlayer _activeSkillAction = null;

    #endregion private 変数

    #region public 変数

    /// <summary>
    /// 当たり判定
    /// </summary>
    [SerializeField]
    public BoxCollider RefSkillButtonCollider = null;

    /// <summary>
    /// アイコン画像のスプライト
    /// </summary>
    [SerializeField]
    public UISprite RefSkillSprite = null;

    /// <summary>
    /// アイコン画像のスプライト
    /// </summary>
    [SerializeField]
    public UISprite RefSubIconSprite = null;

    /// <summary>
    /// 対抗スキルのサブアイコン
    /// </summary>
    [SerializeField]
    public UISprite RefCounterIconSprite = null;

    /// <summary>
    /// ダメージアイコン用の名前
    /// </summary>
    [SerializeField]
    public string SkillSpriteNameDamage = string.Empty;

    /// <summary>
    /// 召喚アイコン用の名前
    /// </summary>
    [SerializeField]
    public string SkillSpriteNameSummon = string.Empty;

    /// <summary>
    /// 防御アイコン用の名前
    /// </summary>
    [SerializeField]
    public string SkillSpriteNameShield = string.Empty;

    /// <summary>
    /// 回復アイコン用の名前
    /// </summary>
    [SerializeField]
    public string SkillSpriteNameRecovery = string.Empty;

    /// <summary>
    /// 特殊アイコン用の名前
    /// </summary>
    [SerializeField]
    public string SkillSpriteNameSpecial = string.Empty;

    /// <summary>
    /// ショットチェンジアイコン用の名前
    /// </summary>
    [SerializeField]
    public string SkillSpriteNameShotChange = string.Empty;

    /// <summary>
    /// オプションアイコン用の名前
    /// </summary>
    [SerializeField]
    public string SkillSpriteNameOption = string.Empty;

    /// <summary>
    /// 遅延アイコン用の名前
    /// </summary>
    [SerializeField]
    public string SkillSpriteNameDelay = string.Empty;

    /// <summary>
    /// 後退アイコン用の名前
    /// </summary>
    [SerializeField]
    public string SkillSpriteNamePushBack = string.Empty;
    
    /// <summary>
    /// These tweens are restarted together by StartScale and disabled together by StopScale.
    /// </summary>
    [SerializeField]
    public System.Collections.Generic.List<TweenScale> RefScales = null;

    #endregion public 変数

    #region property

    /// <summary>
    /// Set on each enable and cleared by StartScale, so the scale tweens play at most once per
    /// enable.
    /// </summary>
    public bool IsCaneScale
    {
        get;
        private set;
    }

    public DRData.DRDataActiveSkillActionPlayer ActiveSkillAction
    {
        get
        {
            return this._activeSkillAction;
        }
        set
        {
            this._activeSkillAction = value;
            // A null assignment stores null and leaves the sprite unchanged; a type with no case
            // below also keeps the previous sprite.
            if (this._activeSkillAction != null)
            {
                switch (this._activeSkillAction.Type)
                {
                    case DRData.EPlayerSkillType.Damage:
                        // Damage actions are cast to the damage subclass to read their summon
                        // flags.
                        DRData.DRDataActiveSkillActionPlayerDamage damageSkill = (DRData.DRDataActiveSkillActionPlayerDamage)this._activeSkillAction;
                        
                        // The summon sprite needs both IsSummon true and DisableSummonImage false;
                        // a summon with the image disabled shows the damage sprite.
                        if (damageSkill.IsSummon && damageSkill.DisableSummonImage == false)
                        {
                            this.RefSkillSprite.spriteName = this.SkillSpriteNameSummon;
                        }
                        else
                        {
                            this.RefSkillSprite.spriteName = this.SkillSpriteNameDamage;
                        }
                        break;

                    // Delay, PushBack, Recover and Shield each have a sprite of their own.
                    case DRData.EPlayerSkillType.Delay:
                        this.RefSkillSprite.spriteName = this.SkillSpriteNameDelay;
                        break;

                    case DRData.EPlayerSkillType.PushBack:
                        this.RefSkillSprite.spriteName = this.SkillSpriteNamePushBack;
                        break;

                    case DRData.EPlayerSkillType.Recover:
                        this.RefSkillSprite.spriteName = this.SkillSpriteNameRecovery;
                        break;

                    case DRData.EPlayerSkillType.Shield:
                        this.RefSkillSprite.spriteName = this.SkillSpriteNameShield;
                        break;

                    // ShotChange, FlyingAttack and Unison share the shot-change sprite; every
                    // other listed type uses the special sprite.
                    case DRData.EPlayerSkillType.ShotChange:
                        this.RefSkillSprite.spriteName = this.SkillSpriteNameShotChange;
                        break;

                    case DRData.EPlayerSkillType.RecoverShotTime:
                        this.RefSkillSprite.spriteName = this.SkillSpriteNameSpecial;
                        break;

                    case DRData.EPlayerSkillType.BreakSkillTime:
                        this.RefSkillSprite.spriteName = this.SkillSpriteNameSpecial;
                        break;

                    case DRData.EPlayerSkillType.ChargeSkill:
                        this.RefSkillSprite.spriteName = this.SkillSpriteNameSpecial;
                        break;

                    case DRData.EPlayerSkillType.ReinforceAttack:
                        this.RefSkillSprite.spriteName = this.SkillSpriteNameSpecial;
                        break;

                    case DRData.EPlayerSkillType.ReducedDefenseHalf:
                        this.RefSkillSprite.spriteName = this.SkillSpriteNameSpecial;
                        break;

                    case DRData.EPlayerSkillType.ShotConversion:
                        this.RefSkillSprite.spriteName = this.SkillSpriteNameSpecial;
                        break;

                    // FlyingAttack takes the shot-change sprite rather than the special one.
                    case DRData.EPlayerSkillType.FlyingAttack:
                        this.RefSkillSprite.spriteName = this.SkillSpriteNameShotChange;
                        break;

                    case DRData.EPlayerSkillType.Steal:
                        this.RefSkillSprite.spriteName = this.SkillSpriteNameSpecial;
                        break;

                    case DRData.EPlayerSkillType.Random:
                        this.RefSkillSprite.spriteName = this.SkillSpriteNameSpecial;
                        break;


                    case DRData.EPlayerSkillType.Unbind:
                        this.RefSkillSprite.spriteName = this.SkillSpriteNameSpecial;
                        break;

                    case DRData.EPlayerSkillType.UnbindTime:
                        this.RefSkillSprite.spriteName = this.SkillSpriteNameSpecial;
                        break;

                    // Unison also takes the shot-change sprite.
                    case DRData.EPlayerSkillType.Unison:
                        this.RefSkillSprite.spriteName = this.SkillSpriteNameShotChange;
                        break;

                    case DRData.EPlayerSkillType.BarrierBreak:
                        this.RefSkillSprite.spriteName = this.SkillSpriteNameSpecial;
                        break;

                    case DRData.EPlayerSkillType.CancelIncreaseWaitTime:
                        this.RefSkillSprite.spriteName = this.SkillSpriteNameSpecial;
                        break;

                    case DRData.EPlayerSkillType.CancelSlowPlayer:
                        this.RefSkillSprite.spriteName = this.SkillSpriteNameSpecial;
                        break;

                    case DRData.EPlayerSkillType.CancelDecreaseShotChangeTime:
                        this.RefSkillSprite.spriteName = this.SkillSpriteNameSpecial;
                        break;

                    case DRData.EPlayerSkillType.LeaderHelperExtraAction:
                        this.RefSkillSprite.spriteName = this.SkillSpriteNameSpecial;
                        break;

                    case DRData.EPlayerSkillType.ElementCounterShield:
                        this.RefSkillSprite.spriteName = this.SkillSpriteNameSpecial;
                        break;
                    case DRData.EPlayerSkillType.InstantDeath:
                        this.RefSkillSprite.spriteName = SkillSpriteNameSpecial;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// コンボボーナススキルの場合、サブアイコンが付く
    /// </summary>
    public bool IsComboSkill
    {
        // OnEnable reads this, so it must be set before the button is enabled to affect the combo
        // sub-icon.
        get;
        set;
    }

    #endregion property

    #region MonoBehaviour Method

    private void OnEnable()
    {
        // Each enable re-arms StartScale and starts with the counter icon hidden until
        // ShowSkillCounterIcon turns it on.
        this.IsCaneScale = true;
        this.RefSubIconSprite.gameObject.SetActive(this.IsComboSkill);
        this.RefCounterIconSprite.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        // While disabled, StartScale does nothing until the next enable.
        this.IsCaneScale = false;
        this.RefSubIconSprite.gameObject.SetActive(false);
        this.RefCounterIconSprite.gameObject.SetActive(false);
    }

    void Update()
    {
        UpdateTween();
    }

    private void UpdateTween()
    {
        // Nothing is copied when no DRGlobalCalculateManager instance exists.
        if (DRGlobalCalculateManager.Inst == null)
        {
            return;
        }

        if (this.RefCounterIconSprite != null && this.RefCounterIconSprite.gameObject.activeSelf == true)
        {
            // The icon copies the shared tween's current value each frame, so every visible
            // counter icon pulses in step.
            this.RefCounterIconSprite.transform.localScale = DRGlobalCalculateManager.Inst.RefBattleCounterIconScale.value;
        }
    }

    #endregion MonoBehaviour Method

    #region public method

    public void StartScale()
    {
        // A second call before the next enable does nothing.
        if (this.IsCaneScale == false)
        {
            return;
        }

        foreach (TweenScale scale in this.RefScales)
        {
            // Each tween is enabled, reset to its start and played forward.
            scale.enabled = true;
            scale.ResetToBeginning();
            scale.Play(true);
        }

        this.IsCaneScale = false;
    }

    public void StopScale()
    {
        foreach (TweenScale scale in this.RefScales)
        {
            // This only disables the tweens; the scale stays where it stopped, and IsCaneScale is
            // left as it was.
            scale.enabled = false;
        }
    }

    public void ShowSkillCounterIcon()
    {
        // Starts the shared tween that UpdateTween copies, then shows the icon so that UpdateTween
        // starts applying it.
        DRGlobalCalculateManager.Inst.StartBattleCounterIconTweenScale();

        this.RefCounterIconSprite.gameObject.SetActive(true);
    }

    /// <summary>
    /// 直接指定のボタン画像と違うので、別途ランダムスキル用のメソッドを追加実装
    /// </summary>
    public void SetIconOfRandomSkill()
    {
        // Sets the special sprite directly, without changing ActiveSkillAction.
        this.RefSkillSprite.spriteName = this.SkillSpriteNameSpecial;
    }
    #endregion public method
}
