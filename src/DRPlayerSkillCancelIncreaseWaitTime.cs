/*
 * Player skill that targets every present player. On Recover it plays receive and face-icon
 * effects and a support animation on each target, then asks DRPlayerManager to cancel the
 * wait-time increase for the data's Time. It reuses the shot-time effects and charge-shot sounds.
 * Setting ends the skill if the data is of another type; otherwise it picks targets, plays the
 * motion, waits on the send effect and passes the same targets to the chain skill controller.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スキル解除（攻撃クールタイム増加解消）スキル
/// </summary>
public class DRPlayerSkillCancelIncreaseWaitTime : DRPlayerSkillRecoverBase
{
    #region プロパティ
    /// <summary>スキル解除データ</summary>
    public DRData.DRDataActiveSkillActionPlayerCancelIncreaseWaitTime SkillCancelIncreaseWaitTimeData { get; protected set; }
    #endregion

    #region メソッド
    /// <summary>効果対象の選択</summary>
    protected override void SelectTarget()
    {
        // Rebuilt on every call, and null player entries are skipped below.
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
        // IsCritical chooses between the critical and the normal send effect.
        DRRecycleEffect sendEffect = DRObjectRecycleManager.Inst.GetSkillEffect(IsCritical ? DRObjectRecycleManager.SkillEffectID.RecoverShotTimeSendCritical : DRObjectRecycleManager.SkillEffectID.RecoverShotTimeSendNormal);
        sendEffect.Setup(DRTime.Group.PlayerUnit, SkillUser.MyTransform, SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
        sendEffect.Play();

        SysGame.Sound.PlaySE("SE_Btl_Skill_ChargeShotGage", sendEffect.Effect);
    }

    /// <summary>効果の発動</summary>
    protected override void Recover()
    {
        DRObjectRecycleManager objRecycleManager = DRObjectRecycleManager.Inst;
        // The cast holds because SelectTarget adds only players from RefPlayerCtrls.
        foreach (DRPlayerCtrl player in TargetList)
        {
            if (player == null) continue;

            DRRecycleEffect receive = objRecycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverShotTimeReceive);
            receive.Setup(DRTime.Group.PlayerUnit, player.MyTransform, player.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
            receive.Play();

            DRRecycleEffect iconReceive = objRecycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverShotTimeIconReceive);
            iconReceive.Setup(DRTime.Group.PlayerUnit, player.FaceObjTrans, player.FaceObjTrans.position);
            iconReceive.MyTransform.localScale = Vector3.one;
            iconReceive.Play();

            // Played at the highest priority with fade turned off.
            player.AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.SkillActionSupport, false);
        }

        // Unlike in the charge-time and slow cancel skills, the manager call here comes after the
        // effect loop. It runs once for the party.
        DRPlayerManager.Inst.CancelIncreaseWaitTime(SkillCancelIncreaseWaitTimeData.Time);

        SysGame.Sound.PlaySE("SE_Btl_Skill_ChargeShotGage_FX");
    }

    /// <summary>初期化</summary>
    public override void Setting(DRData.DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
    {
        base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);

        // データ取得
        SkillCancelIncreaseWaitTimeData = skill as DRData.DRDataActiveSkillActionPlayerCancelIncreaseWaitTime;
        // A mismatch sets End and returns before SelectTarget, so TargetList and ChainSkillCtrl
        // stay unset.
        if (SkillCancelIncreaseWaitTimeData == null)
        {
            ActState = EActionState.End;
            return;
        }

        SelectTarget();
        PlayAnimation(SkillCancelIncreaseWaitTimeData.Motion);
        SetWaitTime(WaitType.InSendEffect);

        ChainSkillCtrl.Initialize(SkillUser, SkillCancelIncreaseWaitTimeData.ActiveSkillList, TargetList, isBattleItemSkill, false);
    }
    #endregion
}
