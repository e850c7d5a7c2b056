/*
 * Shortens the bind time of every player who is currently bound. Setting casts the incoming skill
 * data and ends the skill at once if it is not unbind data. Otherwise it collects targets, plays
 * the caster's motion, sets the wait before the send effect and hands the same target list to the
 * chain-skill controller. CreateSendEffect shows the caster's cut-in and sound. Recover applies
 * the reduction to each collected target and attaches its receive effects.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRPlayerSkillUnbind : DRPlayerSkillRecoverBase
{
	#region Property
	public DRData.DRDataActiveSkillActionPlayerUnbind SkillUnbindData { get; protected set; }
	#endregion

	protected override void SelectTarget()
	{
		// A new list is built on every call, so calling Setting again does not add targets on top
		// of the old ones.
		TargetList = new List<DRCharacterCtrlBase>();

		// 対象者を捜す
		foreach (DRPlayerCtrl control in DRPlayerManager.Inst.RefPlayerCtrls) {
			if (control == null) continue;
            // Only bound players qualify, so the list can be empty. In that case Recover plays
            // nothing but its closing sound.
            if (control.IsBound == false) continue;


            TargetList.Add(control);
        }
	}

	protected override void CreateSendEffect()
	{
		// 送り側カットインエフェクト表示
		DRRecycleEffect sendCutEffect = DRObjectRecycleManager.Inst.GetSkillEffect(IsCritical ? DRObjectRecycleManager.SkillEffectID.RecoverShotTimeSendCritical : DRObjectRecycleManager.SkillEffectID.RecoverShotTimeSendNormal);
        // The cut-in is anchored to the caster's transform and runs in the PlayerUnit time group.
        sendCutEffect.Setup(DRTime.Group.PlayerUnit, SkillUser.MyTransform, SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
		sendCutEffect.Play();

		// サウンド
		SysGame.Sound.PlaySE("SE_Btl_Skill_ChargeShotGage", sendCutEffect.Effect);
	}

	protected override void Recover()
	{
		DRObjectRecycleManager objectManager = DRObjectRecycleManager.Inst;
		// 対象者にエフェクトをつけていく
		foreach (DRPlayerCtrl control in TargetList) {
			// Null entries are skipped so that one missing player does not stop the remaining
			// targets from being processed.
			if (control == null)
				continue;

            // 干渉時間削減
            control.ReduceBindTime(SkillUnbindData.ReductionTime);

            // Each target gets two pooled effects: one at its body position and one icon on its
            // face transform.
            DRRecycleEffect unbindEffect = objectManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverShotTimeReceive);
			unbindEffect.Setup(DRTime.Group.PlayerUnit, control.MyTransform, control.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
			unbindEffect.Play();

			DRRecycleEffect recoverIconEffect = objectManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverShotTimeIconReceive);
			recoverIconEffect.Setup(DRTime.Group.PlayerUnit, control.FaceObjTrans, control.FaceObjTrans.position);
			recoverIconEffect.MyTransform.localScale = Vector3.one;
			recoverIconEffect.Play();

			// アニメーション
			control.AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.SkillActionSupport);
		}

		// サウンド
		SysGame.Sound.PlaySE("SE_Btl_Skill_ChargeShotGage_FX");
	}

	public override void Setting(DRData.DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
	{
        base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);
        // `as` yields null for any other data type. The skill then ends without selecting targets
        // or playing anything.
        SkillUnbindData = skill as DRData.DRDataActiveSkillActionPlayerUnbind;
        if (SkillUnbindData == null) {
            ActState = EActionState.End;
            return;
        }

        SelectTarget();
        PlayAnimation(SkillUnbindData.Motion);
        SetWaitTime(WaitType.InSendEffect);

        // This runs after SelectTarget so the chain controller receives the filled target list.
        ChainSkillCtrl.Initialize(SkillUser, SkillUnbindData.ActiveSkillList, TargetList, isBattleItemSkill);
    }
}
