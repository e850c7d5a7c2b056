/*
 * Player skill that targets every present player. On Recover it calls
 * DRPlayerManager.CancelSlowPlayer with the data's Time, then plays receive and face-icon effects
 * and a support animation on each target. Its effects and sounds are the same shot-time set used
 * by the other cancel skills. Setting ends the skill on data of another type; otherwise it selects
 * targets, plays the motion, waits on the send effect and initialises chain skills with the same
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プレイヤーのデバフ(スリップダメージ、ATK/DEF/AGI/HIT減少、被ダメージ増加)解除のスキル
/// </summary>
public class DRPlayerSkillCancelSlowPlayer : DRPlayerSkillRecoverBase
{
    #region プロパティ
    /// <summary>プレイヤーのデバフ解除データ</summary>
    public DRData.DRDataActiveSkillActionPlayerCancelSlowPlayer SkillCancelSlowPlayerData { get; protected set; }
    #endregion

    #region メソッド
    /// <summary>効果対象の選択</summary>
    protected override void SelectTarget()
    {
        // A new list is made each time, so an earlier use leaves no targets behind.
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
        // Critical and normal uses differ only in the send effect chosen here.
        DRRecycleEffect sendEffect = DRObjectRecycleManager.Inst.GetSkillEffect(IsCritical ? DRObjectRecycleManager.SkillEffectID.RecoverShotTimeSendCritical : DRObjectRecycleManager.SkillEffectID.RecoverShotTimeSendNormal);
        sendEffect.Setup(DRTime.Group.PlayerUnit, SkillUser.MyTransform, SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
        sendEffect.Play();

        SysGame.Sound.PlaySE("SE_Btl_Skill_ChargeShotGage", sendEffect.Effect);
    }

    /// <summary>効果の発動</summary>
    protected override void Recover()
    {
        // The cancel is issued once, not per player, and before any receive effect is shown.
        DRPlayerManager.Inst.CancelSlowPlayer(SkillCancelSlowPlayerData.Time);

        DRObjectRecycleManager objRecycleManager = DRObjectRecycleManager.Inst;
        foreach (DRPlayerCtrl player in TargetList)
        {
            if (player == null) continue;

            DRRecycleEffect receive = objRecycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverShotTimeReceive);
            receive.Setup(DRTime.Group.PlayerUnit, player.MyTransform, player.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
            receive.Play();

            DRRecycleEffect iconReceive = objRecycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverShotTimeIconReceive);
            iconReceive.Setup(DRTime.Group.PlayerUnit, player.FaceObjTrans, player.FaceObjTrans.position);
            // Scale is forced to one after Setup parents the effect to the face transform.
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
        SkillCancelSlowPlayerData = skill as DRData.DRDataActiveSkillActionPlayerCancelSlowPlayer;
        // On the wrong data type the skill ends immediately and nothing after this check runs.
        if (SkillCancelSlowPlayerData == null)
        {
            ActState = EActionState.End;
            return;
        }

        SelectTarget();
        PlayAnimation(SkillCancelSlowPlayerData.Motion);
        SetWaitTime(WaitType.InSendEffect);

        // Chain skills receive the same TargetList chosen above.
        ChainSkillCtrl.Initialize(SkillUser, SkillCancelSlowPlayerData.ActiveSkillList, TargetList, isBattleItemSkill, false);
    }
    #endregion
}
