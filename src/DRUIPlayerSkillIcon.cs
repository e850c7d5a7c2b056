/*
 * Skill icon beside the player command that picks its sprite from the assigned skill's type, using
 * a smaller mapping than the skill button. Setting ActiveSkillAction stores the action and, when
 * it is not null, switches SkillSprite to the inspector-set name for its type.
 */
using UnityEngine;

/// <summary>
/// プレイヤーコマンド左のスキルアイコン
/// </summary>
public class DRUIPlayerSkillIcon : MonoBehaviour
{
    #region private 変数

    /// <summary>
    /// This backing field is written only by the ActiveSkillAction setter.
    /// </summary>
    private DRData.DRDataActiveSkillActionPlayer _activeSkillAction = null;

    #endregion private 変数

    #region public 変数

    /// <summary>
    /// アイコン画像のスプライト
    /// </summary>
    [SerializeField]
    public UISprite SkillSprite = null;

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

    #endregion public 変数

    #region property

    public DRData.DRDataActiveSkillActionPlayer ActiveSkillAction
    {
        get
        {
            return this._activeSkillAction;
        }
        set
        {
            this._activeSkillAction = value;
            // Null is stored without touching the sprite. Types with no case below, including
            // those the skill button shows as special, keep whatever sprite was last set.
            if (this._activeSkillAction != null)
            {
                switch (this._activeSkillAction.Type)
                {
                    case DRData.EPlayerSkillType.Damage:
                        // Damage actions are cast to the damage subclass; here IsSummon alone
                        // picks the summon sprite, so every summoning damage skill shows it.
                        DRData.DRDataActiveSkillActionPlayerDamage damageSkill = (DRData.DRDataActiveSkillActionPlayerDamage)this._activeSkillAction;
                        if (damageSkill.IsSummon)
                        {
                            this.SkillSprite.spriteName = this.SkillSpriteNameSummon;
                        }
                        else
                        {
                            this.SkillSprite.spriteName = this.SkillSpriteNameDamage;
                        }
                        break;

                    // Delay, PushBack, Recover and Shield each map to a sprite name of their own.
                    case DRData.EPlayerSkillType.Delay:
                        this.SkillSprite.spriteName = this.SkillSpriteNameDelay;
                        break;

                    case DRData.EPlayerSkillType.PushBack:
                        this.SkillSprite.spriteName = this.SkillSpriteNamePushBack;
                        break;

                    case DRData.EPlayerSkillType.Recover:
                        this.SkillSprite.spriteName = this.SkillSpriteNameRecovery;
                        break;

                    case DRData.EPlayerSkillType.Shield:
                        this.SkillSprite.spriteName = this.SkillSpriteNameShield;
                        break;

                    // ShotChange, FlyingAttack and Unison all share the shot-change sprite.
                    case DRData.EPlayerSkillType.ShotChange:
                        this.SkillSprite.spriteName = this.SkillSpriteNameShotChange;
                        break;

                    case DRData.EPlayerSkillType.FlyingAttack:
                        this.SkillSprite.spriteName = this.SkillSpriteNameShotChange;
                        break;

                    case DRData.EPlayerSkillType.Unison:
                        this.SkillSprite.spriteName = this.SkillSpriteNameShotChange;
                        break;
                }
            }
        }
    }

    #endregion property
}
