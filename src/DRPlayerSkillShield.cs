/*
 * Runs a player shield skill as a timed state machine driven by Update. Setting collects the
 * player units as targets, plays the user's animation and voice, copies the skill's element flags
 * and sets the first wait. After each wait, Update plays a send effect colored by the first
 * flagged element, then asks the shield manager for one shield icon per flagged element with
 * receive effects on every target, then hands over to the chain-skill controller. It destroys its
 * own object once no chain skill is running. ActTime and WaitTime, both from the base class, carry
 * the timing between states, and the receive effects are kept so OnDestroy can despawn them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DRData;

public class DRPlayerSkillShield : DRPlayerSkillBase
{
    #region 変数
    enum WaitType // フェイズが切り替わる時の待機時間
    {
        InSendEffect, // 送信エフェクトの再生時間
        InReceiveEffect, // 受信エフェクトの再生時間
        /// <summary>
        /// InShieldIcon has no case in SetWaitTime, so choosing it leaves WaitTime as the previous
        /// phase set it.
        /// </summary>
        InShieldIcon, // シールドごとのアイコン表示時間
        SkillEnd // スキル完了モードへの移行
    }

    /// <summary>
    /// One slot per element index; CreateIcon turns each true slot into an icon for element index
    /// plus one and clears it, so a slot yields an icon at most once.
    /// </summary>
    bool[] TargetAttribute = new bool[6];
    /// <summary>
    /// Receive effects created by CreateIcon, kept so OnDestroy can despawn them when the skill
    /// object goes away.
    /// </summary>
    List<DRRecycleEffect> PowerUpUnitReceiveEffects = new List<DRRecycleEffect>();
    #endregion

    #region プロパティ
    public DRDataActiveSkillActionPlayerShield SkillShieldData { get; protected set; }
    #endregion

    #region パブリック関数
    #region  MonoBehaviour 関数
    // Update is called once per frame
    void Update()
    {
        // ActTime counts seconds since the last phase change; each branch resets it when it
        // advances, so the next WaitTime is measured from that point.
        ActTime += Time.deltaTime;

        switch ( State )
        {
            // The first wait is 0.5 seconds, set by Setting through InSendEffect.
            case 0:
                // エフェクト再生までの待機時間
                if ( ActTime >= WaitTime )
                {
                    CreateSendEffect();
                    SetWaitTime( WaitType.InReceiveEffect );
                    ActTime = 0.0f;
                    ++State;
                }
                break;
            // Waits 1.0 second from InReceiveEffect; InShieldIcon then keeps WaitTime at 1.0, so
            // state 2 also waits one second.
            case 1:
                // シールドアイコン表示までの待機時間
                if ( ActTime >= WaitTime )
                {
                    CreateIcon();
                    SetWaitTime( WaitType.InShieldIcon );
                    ActTime = 0.0f;
                    ++State;
                }
                break;
            case 2:
                // エフェクト終了までの待機時間
                if ( ActTime >= WaitTime )
                {
                    ActTime = 0.0f;
                    // The call in state 1 already cleared every flag, so this call finds none and
                    // returns false, moving straight to the chain check; WaitTime becomes 0 on
                    // both branches, so state 3 ends as soon as no chain skill is running.
                    if ( !CreateIcon() )
                    {
                        //連携スキル判定を行う
                        if ( ChainSkillCtrl != null && !ChainSkillCtrl.IsNoSkillChain() )
                        {
                            ChainSkillCtrl.CheckSkillChain();
                            WaitTime = 0.0f;
                        }
                        else
                        {
                            SetWaitTime( WaitType.SkillEnd );
                        }

                        ++State;
                    }
                }
                break;
            // ActTime was reset in state 2 and WaitTime is 0, so the object is destroyed on the
            // first frame in which no chain skill is running.
            case 3:

                //連携スキル再生中ならここで待機
                if ( ChainSkillCtrl != null && ChainSkillCtrl.CheckRunningChainSkill() )
                    return;

                // スキル終了
                if ( ActTime >= WaitTime )
                {
                    // 自壊
                    UnityEngine.Object.Destroy( this.gameObject );
                }
                break;
        }
    }

    /// <summary>
    /// Despawns every receive effect created by CreateIcon and nulls its slot; the list keeps its
    /// length.
    /// </summary>
    void OnDestroy()
    {
        for ( int i = 0; i < PowerUpUnitReceiveEffects.Count; ++i )
        {
            PowerUpUnitReceiveEffects[ i ].Despawn();
            PowerUpUnitReceiveEffects[ i ] = null;

        }
    }
    #endregion

    #region ターゲティング
    void SelectTarget()
    {
        // Builds a fresh list each call, so the targets are the player units present when Setting
        // runs; null entries in the player array are skipped.
        TargetList = new List<DRCharacterCtrlBase>();

        for ( int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; ++i )
        {
            if ( DRPlayerManager.Inst.RefPlayerCtrls[ i ] == null )
                continue;

            TargetList.Add( DRPlayerManager.Inst.RefPlayerCtrls[ i ] );
        }
    }
    #endregion

    #region パフォーマンス関連
    // アニメーション再生
    void PlayAnimation()
    {
        DRConstant.AnimType anim = DRConstant.AnimType.Natual;
        // Motions not listed here fall back to Natual.
        switch ( SkillShieldData.Motion )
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

    // 送信エフェクト再生
    void CreateSendEffect()
    {
        // Picks the index of the first true element flag; with null or all-false flags it stays 0.
        // Example: flags false, false, true give 2, and the color comes from IntToAttribute(3).
        int attribute = 0;
        for ( int i = 0; SkillShieldData.ElementFlags != null && i < SkillShieldData.ElementFlags.Length; ++i )
        {
            if ( !SkillShieldData.ElementFlags[ i ] )
                continue;

            attribute = i;
            break;
        }

        // Only the pooled effect ID depends on IsCritical; color, layer and sound are the same for
        // both.
        DRObjectRecycleManager.SkillEffectID id = IsCritical == true ? DRObjectRecycleManager.SkillEffectID.ShieldSendCritical : DRObjectRecycleManager.SkillEffectID.ShieldSendNormal;
        var effect = DRObjectRecycleManager.Inst.GetSkillEffect( id );
        effect.Setup( DRTime.Group.PlayerUnit, SkillUser.MyTransform, SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation );
        effect.EffectColor = DRUtility.AttributeToColor( DRUtility.IntToAttribute( attribute + 1 ) );
        effect.SetLayer( DRConstant.Layer3DMiddle );
        effect.Play();
        SysGame.Sound.PlaySE( "SE_Btl_Skill_AttackUp", effect.Effect);
    }
    // 受信エフェクト再生
    void CreateReceiveEffect(int id)
    {
        DRObjectRecycleManager manager = DRObjectRecycleManager.Inst;
        int layerNo = DRConstant.Layer3DForeground;
        // The id is shifted by one before the attribute lookup, as in CreateSendEffect.
        Color effectColor = DRUtility.AttributeToColor( DRUtility.IntToAttribute( id + 1 ) );
        SysGame.Sound.PlaySE("SE_Btl_Skill_AttackUp_FX");
        // Each target gets its own pooled effect and a 0.7-second high-priority laugh expression.
        for ( int i = 0; i < TargetList.Count; ++i )
        {
            var effect = manager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ShieldReceive);
            effect.Setup( DRTime.Group.PlayerUnit, TargetList[ i ].MyTransform, TargetList[i].MyTransform.position, DRConstant.PlayerSkillEffectRotation );
            effect.EffectColor = effectColor;
            effect.SetLayer( layerNo );
            effect.Play();

            TargetList[ i ].FacialAnimCtrl.PlayHighPriorityAnim( DRConstant.FacialAnimType.Laugh, 0.7f );
        }
    }
    #endregion
    /// <summary>
    /// Copies the flags by index into the six slots; with null flags every slot stays false and
    /// CreateIcon creates nothing.
    /// </summary>
    void SetTargetAttributeNum()
    {
        if ( SkillShieldData.ElementFlags == null )
            return;

        for ( int i = 0; i < SkillShieldData.ElementFlags.Length; ++i )
        {
            TargetAttribute[ i ] = SkillShieldData.ElementFlags[ i ];
        }
    }

    // シールド値のアイコンを生成
    bool CreateIcon()
    {
        DRShieldSkillManager skillMng = DRShieldSkillManager.Inst;
        bool ret = false;
        // Clearing each slot before creating its icon makes later calls return false once all
        // icons exist. Example: slots 1 and 4 true create icons for (EElement)2 and (EElement)5,
        // each using NumSeconds and ShieldAmount.
        for ( int i = 0; i < TargetAttribute.Length; ++i )
        {
            if ( TargetAttribute[ i ] == false )
                continue;

            TargetAttribute[ i ] = false;

            skillMng.CreatePlayerShieldIcon( ( EElement )( i + 1 ), SkillShieldData.NumSeconds, SkillShieldData.ShieldAmount, false );
            ret = true;
        }

        // Target animation, sound and effects run once per call that made at least one icon, not
        // once per element.
        if ( ret )
        {
            PlaySkillTargetAnim( DRConstant.AnimType.SkillInfluencePositive, true );
            SysGame.Sound.PlaySE("SE_Btl_Skill_AttackUp_FX");
            DRObjectRecycleManager manager = DRObjectRecycleManager.Inst;
            Vector3 scale = Vector3.one;
            for ( int i = 0; i < TargetList.Count; ++i )
            {
                var effect = manager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillReceive);
                effect.Setup( DRTime.Group.PlayerUnit, TargetList[ i ].MyTransform, TargetList[ i ].MyTransform.position, TargetList[ i ].MyTransform.rotation );
                // Setup takes the target's rotation, then the local rotation is overwritten with
                // the shared skill rotation and the scale is reset to one.
                effect.MyTransform.localRotation = DRConstant.PlayerSkillEffectRotation;
                effect.MyTransform.localScale = scale;
                effect.Play();
                PowerUpUnitReceiveEffects.Add( effect );

                TargetList[ i ].FacialAnimCtrl.PlayHighPriorityAnim( DRConstant.FacialAnimType.Laugh, 0.7f );
            }
        }

        return ret;
    }

    // 終了までのウェイト時間を設定
    void SetWaitTime( WaitType type )
    {
        switch ( type )
        {
            case WaitType.InSendEffect:
                WaitTime = IsCritical ? 0.5f : 0.5f;
                break;

            case WaitType.InReceiveEffect:
                WaitTime = IsCritical ? 1.0f : 1.0f;
                break;

            case WaitType.SkillEnd:
                WaitTime = IsCritical ? 0.0f : 0.0f;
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
        // Base setup runs first; the cast must precede PlayAnimation, which reads Motion, and
        // SelectTarget must precede ChainSkillCtrl.Initialize, which receives TargetList.
        base.Setting( skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice );
        SkillShieldData = skill as DRDataActiveSkillActionPlayerShield;
        SelectTarget();
        PlayAnimation();
        SetWaitTime( WaitType.InSendEffect );
        SetTargetAttributeNum();
        //コンパニオンスキル用アイコン表示
        ChainSkillCtrl.Initialize( SkillUser, SkillShieldData.ActiveSkillList,TargetList, isBattleItemSkill );
    }
    #endregion
    #endregion
}
