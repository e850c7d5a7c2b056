/*
 * Recovery skill that restores shot active time. It runs on the same state machine as the heal
 * skill. Targets are players whose class and element flags pass IsTargetStatus. Recover reduces
 * each target's active-time damage by a share of its UsualActiveTimeMax and spawns a body effect
 * and a face-icon effect on each.
 */
using System.Collections.Generic;

public class DRPlayerSkillRecoverShotTime : DRPlayerSkillRecoverBase
{
    public DRData.DRDataActiveSkillActionPlayerRecoverShotTime SkillRecoverShotTimeData { get; protected set; }

    //! ターゲット選択
    protected override void SelectTarget()
    {    
        this.TargetList = new List<DRCharacterCtrlBase>();

        DRPlayerManager playerMgr = DRPlayerManager.Inst;
        foreach (var target in playerMgr.RefPlayerCtrls)
        {
            // 見つからないならば
            if (target == null)
                continue;

            // The condition type and the class and element flags come from the skill data and are
            // checked as And or Or.
            if (this.IsTargetStatus(target, this.SkillRecoverShotTimeData.ConditionType, this.SkillRecoverShotTimeData.TargetClassFlags, this.SkillRecoverShotTimeData.TargetElementFlags))
            {
                this.TargetList.Add(target);
            }
        }
    }

    //! エフェクト生成
    protected override void CreateSendEffect()
    {
        var effect = DRObjectRecycleManager.Inst.GetSkillEffect(this.IsCritical ? DRObjectRecycleManager.SkillEffectID.RecoverShotTimeSendCritical : DRObjectRecycleManager.SkillEffectID.RecoverShotTimeSendNormal);
        effect.Setup(DRTime.Group.PlayerUnit, this.SkillUser.MyTransform, this.SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
        effect.Play(false);

        SysGame.Sound.PlaySE("SE_Btl_Skill_ChargeShotGage", effect.Effect);
    }

    //! 回復
    protected override void Recover()
    {
        DRObjectRecycleManager objectRecycleManager = DRObjectRecycleManager.Inst;
        // The foreach casts each entry to DRPlayerCtrl. SelectTarget only adds player controllers.
        foreach (DRPlayerCtrl t in this.TargetList)
        {
            if (t != null)
            {
                // The product is used as is: UsualActiveTimeMax 10 × RecoverPercentage 0.3 gives
                // 3, which is passed negated to TakeDamageActiveTime.
                float recoverActiveTime = t.UsualActiveTimeMax * this.SkillRecoverShotTimeData.RecoverPercentage;
                t.TakeDamageActiveTime(-recoverActiveTime);

                var effect = objectRecycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverShotTimeReceive);
                effect.Setup(DRTime.Group.PlayerUnit, t.MyTransform, t.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
                effect.Play(false);

                var iconEffect = objectRecycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverShotTimeIconReceive);
                // The icon effect is anchored at the target's face object and its scale is reset
                // to one.
                iconEffect.Setup(DRTime.Group.PlayerUnit, t.FaceObjTrans, t.FaceObjTrans.position);
                iconEffect.MyTransform.localScale = UnityEngine.Vector3.one;
                iconEffect.Play(false);
            }
        }

        // One FX sound plays after all targets, not one per target.
        SysGame.Sound.PlaySE("SE_Btl_Skill_ChargeShotGage_FX", null);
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

        this.SkillRecoverShotTimeData = skill as DRData.DRDataActiveSkillActionPlayerRecoverShotTime;
        if (this.SkillRecoverShotTimeData == null)
        {
            // With no matching data, the End state simply destroys the object once ActTime reaches
            // WaitTime.
            this.ActState = EActionState.End;
        }
        else
        {
            SelectTarget();
            this.PlayAnimation(this.SkillRecoverShotTimeData.Motion);

            this.SetWaitTime(WaitType.InSendEffect);

            this.ChainSkillCtrl.Initialize(this.SkillUser, this.SkillRecoverShotTimeData.ActiveSkillList, this.TargetList, isBattleItemSkill, false);
        }
    }
}
