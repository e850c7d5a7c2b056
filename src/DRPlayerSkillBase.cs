/*
 * Base for player skills that keeps what Setting receives: the skill data, the acting player, the
 * critical, battle-item and voice-skip flags, and the DRPlayerChainSkillCtrl found on the same
 * GameObject. SkillUser, SkillUserTransform and PlaySkillUserAnim all read the stored player, so
 * they work only after Setting has run.
 */
using UnityEngine;

/// <summary>
/// プレイヤーのスキルの基底クラス
/// </summary>
public abstract class DRPlayerSkillBase : DRSkillBase
{
    #region SerializeField
    //! パーティメッセージケースオブジェクト
    [SerializeField]
    public GameObject RefSkillMessage;
    #endregion

    #region メンバ変数
    //! スキル発動者
    private DRPlayerCtrl User = null;

    /// <summary>バトルアイテムスキルフラグ</summary>
    protected bool IsBattleItemSkill;

    /// <summary>スキル攻撃ボイスをスキップするかのフラグ</summary>
    protected bool IsSkipSkillAttackVoice;
    #endregion

    #region プロパティ
    /// <summary>
    /// スキルのデータ
    /// </summary>
    protected DRData.DRDataActiveSkillActionPlayer SkillData { get; set; }

    /// <summary>
    /// スキル発動者
    /// </summary>
    public DRPlayerCtrl SkillUser
    {
        get { return User; }
    }

    /// <summary>
    /// スキル発動者のTransform
    /// </summary>
    protected Transform SkillUserTransform
    {
        get { return SkillUser.PlayerObjTrans; }
    }

    /// <summary>クリティカルか</summary>
    public bool IsCritical { get; protected set; }
    #endregion

    #region メソッド
    /// <summary>
    /// スキル発動者のアニメーションを再生
    /// </summary>
    /// <param name="animType">アニメーションの種類</param>
    /// <param name="isFade">フェードするか</param>
    protected void PlaySkillUserAnim(DRConstant.AnimType animType, bool isFade = true)
    {
        SkillUser.AnimCtrl.PlayHighPriorityAnim(animType, isFade);
    }

    /// <summary>
    /// スキルの設定
    /// </summary>
    /// <param name="skill">スキルのデータ</param>
    /// <param name="user">スキル発動者</param>
    /// <param name="isCritical">クリティカルか</param>
    /// <param name="isBattleItemSkill">バトルアイテムスキルフラグ</param>
    /// <param name="isSkipSkillAttackVoice">スキル攻撃ボイスをスキップするかのフラグ</param>
    public virtual void Setting(DRData.DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
    {
        SkillData = skill;
        // Throws InvalidCastException if user is not a DRPlayerCtrl; a null user passes and leaves
        // SkillUser null.
        User = (DRPlayerCtrl)user;
        IsCritical = isCritical;
        IsBattleItemSkill = isBattleItemSkill;
        IsSkipSkillAttackVoice = isSkipSkillAttackVoice;

        // Null if no DRPlayerChainSkillCtrl is on this GameObject. The derived skills call
        // Initialize on it at the end of their Setting, so their prefabs need this component.
        ChainSkillCtrl = this.gameObject.GetComponent<DRPlayerChainSkillCtrl>();
    }
    #endregion

    protected DRPlayerChainSkillCtrl ChainSkillCtrl;
}
