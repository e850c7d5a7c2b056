/*
 * Switches the skill user's shot mode. Setting plays the user's animation and voice, spawns a
 * pooled mode-change effect with its sound and passes the skill's GunSet to the user at once.
 * Update then waits 1.2 seconds, raises the user's IsShotChange flag and destroys the skill
 * object.
 */
using UnityEngine;
using System;
using DRData;

public class DRPlayerSkillShotChange : DRPlayerSkillBase
{
    #region 変数
    enum WaitType // フェイズが切り替わる時の待機時間
    {
        SkillEnd, // スキル完了モードへの移行
    }
    #endregion

    #region プロパティ
    public DRDataActiveSkillActionPlayerShotChange SkillShotChangeData { get; protected set; }
    #endregion

    #region パブリック関数
    #region  MonoBehaviour 関数
    // Update is called once per frame
    void Update()
    {
        // Only state 0 exists; destroying the object ends the updates, so State never advances.
        ActTime += Time.deltaTime;

        switch( State )
        {
            case 0:
                // スキル終了
                if( ActTime >= WaitTime )
                {
                    SkillUser.IsShotChange = true;
                    // 自壊
                    UnityEngine.Object.Destroy( this.gameObject );
                }
                break;
        }
    }
    #endregion

    #region パフォーマンス関連
    // アニメーション再生
    void PlayAnimation()
    {
        DRConstant.AnimType anim = DRConstant.AnimType.Natual;
        // Motions not listed here keep Natual.
        switch( SkillShotChangeData.Motion )
        {
            case ESkillMotion.Attack:
                anim = DRConstant.AnimType.SkillActionAttack;
                break;
            case ESkillMotion.Support:
                anim = DRConstant.AnimType.SkillActionSupport;
                break;
            case ESkillMotion.Shot:
                anim = DRConstant.AnimType.SkillActionShotChange;
                break;
            case ESkillMotion.Summon:
                anim = DRConstant.AnimType.SkillActionSummon;
                break;
        }

        PlaySkillUserAnim( anim );
        // The animation has already started, so skipping the voice leaves it playing.
        if ( IsSkipSkillAttackVoice )
        {
            return ;
        }
        SysGame.Sound.PlayVoicePlayer( EVoiceType.SkillAttack, "VO_Ply_Skill", SkillUser.Model, SkillUser.UnitData );

    }

    // エフェクト再生
    void CreateSkillEffect()
    {
        var effect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ShotChange);
        effect.Setup(DRTime.Group.PlayerUnit, SkillUser.MyTransform, SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
        effect.Play();
        SysGame.Sound.PlaySE( "SE_Btl_Skill_ChangeMode",effect.Effect );
    }
    #endregion

    // 終了までのウェイト時間を設定
    void SetWaitTime( WaitType type )
    {
        // SkillEnd is the only wait type and sets the 1.2-second delay before the flag is raised.
        switch( type )
        {
            case WaitType.SkillEnd:
                WaitTime = 1.2f;
                break;
        }
    }

    #region 初期設定
    /// <summary>
    /// スキル設定(エクセルから)
    /// </summary>
    /// <param name="skill">設定するスキル</param>
    public override void Setting( DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice )
    {
        // Base setup runs before the cast and the later calls that use SkillUser; the gun data is
        // applied here, while IsShotChange is set only when the wait ends.
        base.Setting( skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice );
        SkillShotChangeData = skill as DRDataActiveSkillActionPlayerShotChange;
        PlayAnimation();
        SetWaitTime( WaitType.SkillEnd );
        
        CreateSkillEffect();
        SkillUser.SetShotChangeData( SkillShotChangeData.GunSet );
    }
    #endregion
    #endregion
}
