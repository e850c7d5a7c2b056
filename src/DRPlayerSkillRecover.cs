/*
 * Party-heal skill built on the recovery state machine. Setting casts the skill data to heal data
 * and jumps straight to End if the cast fails. Otherwise it targets every present player, plays
 * the motion, and starts the chain controller. When the base Update reaches Recover, a receive
 * effect is spawned on each target and healing goes through DRPlayerManager.TakeDamage as negative
 * damage.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRPlayerSkillRecover : DRPlayerSkillRecoverBase
{
    //! スキル回復用データ
    public DRData.DRDataActiveSkillActionPlayerHeal SkillHealData { get; protected set; }

    //! ターゲット選択
    protected override void SelectTarget()
    {
        // Takes every non-null player slot, with no class or element filter.
        this.TargetList = new List<DRCharacterCtrlBase>();

        for (int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; i++)
        {
            if ( DRPlayerManager.Inst.RefPlayerCtrls[i] == null )
                continue;

            this.TargetList.Add(DRPlayerManager.Inst.RefPlayerCtrls[i]);
        }
    }

    //! エフェクト生成
    protected override void CreateSendEffect()
    {
        // 送るエフェクト
        var effect = DRObjectRecycleManager.Inst.GetSkillEffect(this.IsCritical ? DRObjectRecycleManager.SkillEffectID.RecoverSendCritical : DRObjectRecycleManager.SkillEffectID.RecoverSendNormal);
        effect.Setup(DRTime.Group.PlayerUnit, this.SkillUser.MyTransform, this.SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
        effect.SetLayer(DRConstant.Layer3DMiddle);
        effect.Play(false);
        
        SysGame.Sound.PlaySE("SE_Btl_Skill_Heal", effect.Effect);
    }

    //! 回復
    protected override void Recover()
    {
        DRObjectRecycleManager objectRecycleManager = DRObjectRecycleManager.Inst;

        //! 一次レイヤー
        int primaryLayerNumber = 11;

        SysGame.Sound.PlaySE("SE_Btl_Skill_Heal_FX", null);

        // 受けるエフェクト
        for (int i = 0; i < this.TargetList.Count; i++)
        {
            // Each target gets its own receive effect, anchored at that target's transform.
            var effect = objectRecycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverReceive);
            effect.Setup(DRTime.Group.PlayerUnit, this.TargetList[i].MyTransform, this.TargetList[i].MyTransform.position, DRConstant.PlayerSkillEffectRotation);
            effect.SetLayer(primaryLayerNumber);
            effect.Play(false);
        }

        // 回復量
        var buffPartyRecover  	= this.SkillUser.ReceivedSkillEffect.BuffPartyRecover;
        var buffRecover         = this.SkillUser.ReceivedSkillEffect.BuffRecover;
        // The heal amount comes from the user, the heal data, the party's maximum HP, and the sum
        // of the user's party-recovery and recovery buffs.
        int healPoint       	= DRDamageUtility.PlayerSkillRecovery(this.SkillUser, this.SkillHealData, DRPlayerManager.Inst.PlayerHPMax, buffPartyRecover + buffRecover);
        // The heal is passed as negative damage. If TakeDamage still reports death, the cause is
        // logged as the player's own skill for the current wave.
        bool isDead         	= DRPlayerManager.Inst.TakeDamage(null, -healPoint, true, DRConstant.AnimType.SkillInfluenceDamage, true, DRConstant.DamageSoundType.DefaultDamage);
        if (isDead)
        {
            // やられた要因を設定
            DRTemporaryGameData.DRActionLogData.SetReasonOfDeath(
                DRPhaseManager.Inst.NowWaveData.ID,
                RequestActionLog.ReasonOFDeath.byMySkill);
        }
    }

    /// <summary>
    /// 設定
    /// </summary>
    /// <param name="skill">スキル情報</param>
    /// <param name="user">誰がスキルを使用したか</param>
    /// <param name="isCritical">クリティカルで発動したか</param>
    /// <param name="isBattleItemSkill">戦闘アイテムからのスキル発動か</param>
    public override void Setting(DRData.DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
    {
        base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);

        this.SkillHealData = skill as DRData.DRDataActiveSkillActionPlayerHeal;
        if (this.SkillHealData == null)
        {
            // With no usable heal data, the End state destroys the object once ActTime reaches
            // WaitTime, with no effects or healing.
            this.ActState = EActionState.End;
        }
        else
        {
            // Targets are chosen before chain initialisation because the chain controller receives
            // TargetList.
            this.SelectTarget();
            this.PlayAnimation(this.SkillHealData.Motion);

            this.SetWaitTime(WaitType.InSendEffect);

            this.ChainSkillCtrl.Initialize(this.SkillUser, this.SkillHealData.ActiveSkillList, this.TargetList, isBattleItemSkill, false);
        }
    }
}
