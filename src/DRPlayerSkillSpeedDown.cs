/*
 * Runs a three-phase player skill against the enemies on screen. Setting takes every appeared
 * lesser enemy as a target, plays the support animation without a voice and sets a 1.2-second
 * wait. Update then plays the send effect on the user and waits again. Next it plays a receive
 * effect on each non-null target together with the target animation, calls SetSubSpeed, and after
 * one more wait destroys its object. Each wait is 1.2 seconds because SkillEnd is the only case
 * SetWaitTime sets, so the whole skill takes about 3.6 seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DRData;

public class DRPlayerSkillSpeedDown : DRPlayerSkillBase
{
    #region 変数
    enum WaitType // フェイズが切り替わる時の待機時間
    {
        InStartAnim, // アニメーションを始めるまでの待機時間
        InReceiveEffect, // 受信エフェクトの再生時間
        SkillEnd // スキル完了モードへの移行
    }
    #endregion

    #region プロパティ
    #endregion

    #region パブリック関数
    #region  MonoBehaviour 関数
    // Update is called once per frame
    void Update()
    {
        // Each phase resets ActTime when it advances, so each wait is measured from the start of
        // its own phase.
        ActTime += Time.deltaTime;

        switch( State )
        {
            case 0:
                // エフェクト再生までの待機時間
                if( ActTime >= WaitTime )
                {
                    CreateSendEffect();
                    // InReceiveEffect has no case in SetWaitTime, so WaitTime stays at 1.2.
                    SetWaitTime( WaitType.InReceiveEffect );
                    ActTime = 0.0f;
                    ++State;
                }
                break;
            case 1:
                // エフェクト終了までの待機時間
                if( ActTime >= WaitTime )
                {
                    CreateReceiveEffect();
                    PlaySkillTargetAnim( DRConstant.AnimType.SkillInfluencePositive, false );
                    SetWaitTime( WaitType.SkillEnd );
                    SetSubSpeed();
                    ActTime = 0.0f;
                    ++State;
                }
                break;
            case 2:
                // スキル終了
                if( ActTime >= WaitTime )
                {
                    // 自壊
                    UnityEngine.Object.Destroy( this.gameObject );
                }
                break;
        }
    }
    #endregion

    #region ターゲティング
    void SelectTarget()
    {
        // Targets are fixed when Setting runs; null controllers are not filtered here but are
        // skipped when the effects are created.
        TargetList = new List<DRCharacterCtrlBase>();
        DREnemyManager mgr = DREnemyManager.Inst;
        foreach ( DREnemyManager.EnemyCtrlInfo info in mgr.WaveInfo.AppearedLesserInfos )
        {
            TargetList.Add( info.Ctrl );
        }
    }
    #endregion

    #region パフォーマンス関連
    // アニメーション再生
    void PlayAnimation()
    {
        // Always the support animation, and no voice is played here.
        DRConstant.AnimType anim = DRConstant.AnimType.SkillActionSupport;

        PlaySkillUserAnim( anim );
    }
    // 送信エフェクト再生
    void CreateSendEffect()
    {
        string effectName = IsCritical == true ? "12_heal/eff_12_000_receive_xx_01" : "12_heal/eff_12_000_receive_xx_01";

        UnityEngine.GameObject skillEffect = (UnityEngine.GameObject)UnityEngine.Resources.Load( "Effect/" + effectName );
        // A failed load returns before the sound, so nothing is heard.
        if ( skillEffect == null )
        {
            return;
        }

        GameObject fx = Create( DrawPlace.DrawUser3D, skillEffect, SkillUserTransform, Side.Player );
        if ( fx != null )
        {
            // The instance is removed after 5 seconds.
            Destroy( fx, 5.0f );
        }
        SysGame.Sound.PlaySE( "SE_Btl_Skill_SpeedDown" );

    }
    // 受信エフェクト再生
    void CreateReceiveEffect()
    {
        string effectName = IsCritical == true ? "12_heal/eff_12_000_send_xx_01" : "12_heal/eff_12_000_send_xx_01";

        UnityEngine.GameObject skillEffect = (UnityEngine.GameObject)UnityEngine.Resources.Load( "Effect/" + effectName );
        // If the prefab is missing, neither the sound nor any target effect plays.
        if ( skillEffect == null )
        {
            return;
        }
        SysGame.Sound.PlaySE("SE_Btl_Skill_SpeedDown_FX");
        for ( int i = 0; i < TargetList.Count; ++i )
        {
            if ( TargetList[ i ] == null )
                continue;

            GameObject fx = Create( DrawPlace.DrawUser3D, skillEffect, TargetList[ i ].MyTransform, Side.Enemy );
            if ( fx != null )
            {
                Destroy( fx, 5.0f );
            }
        }
    }
    #endregion

    void SetSubSpeed()
    {
    }
    // 終了までのウェイト時間を設定
    void SetWaitTime( WaitType type )
    {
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
        // SkillEnd here supplies the first 1.2-second wait that state 0 uses.
        base.Setting( skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice );
        SelectTarget();
        PlayAnimation();
        SetWaitTime( WaitType.SkillEnd );
    }
    #endregion
    #endregion
}
