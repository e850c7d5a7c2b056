/*
 * Player skill that targets every present player. On Recover it asks DRPlayerManager to cancel the
 * shot charge-time decrease for the data's Time, then plays receive and face-icon effects and a
 * support animation on each target. Setting drives the start: it ends the skill if the data is of
 * another type; otherwise it picks targets, plays the motion, waits on the send effect and gives
 * the chain skill controller the same targets. CreateSendEffect and Recover are the
 * DRPlayerSkillRecoverBase hooks for the send and receive stages.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チャージショットゲージを減少させるスキル
/// </summary>
public class DRPlayerSkillCancelDecreaseShotChangeTime : DRPlayerSkillRecoverBase
{
    #region プロパティ
    /// <summary>チャージショットゲージを減少データ</summary>
    public DRData.DRDataActiveSkillActionPlayerCancelDecreaseShotChangeTime SkillCancelDecreaseShotChangeTimeData { get; protected set; }
    #endregion

    #region メソッド
    /// <summary>効果対象の選択</summary>
    protected override void SelectTarget()
    {
        // A fresh list is built on each call, so targets from an earlier use are not kept.
        TargetList = new List<DRCharacterCtrlBase>();
        foreach (var player in DRPlayerManager.Inst.RefPlayerCtrls)
        {
            if (player == null) continue;
            TargetList.Add(player);
        }
    }

    /// <summary>エフェクトの生成</summary>
    protected override void CreateSendEffect()
    {
        // A critical use picks the critical send effect; otherwise the normal one is used.
        DRRecycleEffect sendEffect = DRObjectRecycleManager.Inst.GetSkillEffect(IsCritical ? DRObjectRecycleManager.SkillEffectID.RecoverShotTimeSendCritical : DRObjectRecycleManager.SkillEffectID.RecoverShotTimeSendNormal);
        sendEffect.Setup(DRTime.Group.PlayerUnit, SkillUser.MyTransform, SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
        sendEffect.Play();

        SysGame.Sound.PlaySE("SE_Btl_Skill_ChargeShotGage", sendEffect.Effect);
    }

    /// <summary>効果の発動</summary>
    protected override void Recover()
    {
        // Called once for the whole party, before the per-target effects; the loop below only adds
        // visuals and animation.
        DRPlayerManager.Inst.CancelDecreaseShotChangeTime(SkillCancelDecreaseShotChangeTimeData.Time);

        DRObjectRecycleManager objRecycleManager = DRObjectRecycleManager.Inst;
        // TargetList holds only entries from RefPlayerCtrls here, so the cast to DRPlayerCtrl
        // matches.
        foreach (DRPlayerCtrl player in TargetList)
        {
            if (player == null) continue;

            DRRecycleEffect receive = objRecycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverShotTimeReceive);
            receive.Setup(DRTime.Group.PlayerUnit, player.MyTransform, player.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
            receive.Play();

            DRRecycleEffect iconReceive = objRecycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverShotTimeIconReceive);
            iconReceive.Setup(DRTime.Group.PlayerUnit, player.FaceObjTrans, player.FaceObjTrans.position);
            // Scale is set to one after Setup attaches the effect to the face transform.
            iconReceive.MyTransform.localScale = Vector3.one;
            iconReceive.Play();

            player.AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.SkillActionSupport, false);
        }

        SysGame.Sound.PlaySE("SE_Btl_Skill_ChargeShotGage_FX");
    }

    /// <summary>初期化</summary>
    public override void Setting(DRData.DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
    {
        base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);

        // データ取得
        SkillCancelDecreaseShotChangeTimeData = skill as DRData.DRDataActiveSkillActionPlayerCancelDecreaseShotChangeTime;
        // Data of another type ends the skill at once, leaving targets, motion and chain skills
        // unset.
        if (SkillCancelDecreaseShotChangeTimeData == null)
        {
            ActState = EActionState.End;
            return;
        }

        SelectTarget();
        PlayAnimation(SkillCancelDecreaseShotChangeTimeData.Motion);
        SetWaitTime(WaitType.InSendEffect);

        ChainSkillCtrl.Initialize(SkillUser, SkillCancelDecreaseShotChangeTimeData.ActiveSkillList, TargetList, isBattleItemSkill, false);
    }
    #endregion
}
