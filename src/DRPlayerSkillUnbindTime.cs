/*
 * Opens a party-wide unbind-time window with staged effects. Setting targets every non-null
 * player, plays the caster's motion and voice, and sets a 0.5 s wait. Update then steps a state
 * machine on Unity's frame delta. State 0 shows the caster cut-in. State 1 starts the shared
 * unbind-time controller and spawns a receive effect on each target. State 2 triggers chained
 * skills or sets the end wait. State 3 waits for chains to finish and then destroys the object.
 * The receive effects are kept in a list so OnDestroy can despawn them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


// 干渉タイム--------------------------------------------------------
public class DRPlayerSkillUnbindTime : DRPlayerSkillBase
{
	#region Enum
	/// <summary>
	/// SetWaitTime has no case for InShieldIcon. Choosing it leaves WaitTime at its previous value,
	/// which is 1 s at that point.
	/// </summary>
	private enum WaitType
	{
		InSendEffect,
		InReceiveEffect,
		InShieldIcon,
		SkillEnd,
	}
	#endregion

	#region Val
	/// <summary>
	/// Filled by CreateIcon with one effect per target. This object owns them and despawns them in
	/// OnDestroy.
	/// </summary>
	private List<DRRecycleEffect> PowerUpUnitReceiveEffects = new List<DRRecycleEffect>();
	#endregion

	#region Prop
	public DRData.DRDataActiveSkillActionPlayerUnbindTime SkillUnbindTimeData { get; protected set; } // 干渉Timeスキルデータ
	#endregion Prop

	private void Update()
	{
		// This uses Unity's Time.deltaTime rather than a DRTime group, so the sequence follows
		// Unity's time scale.
		ActTime += Time.deltaTime;
		switch (State) {
			case 0:
				if (ActTime >= WaitTime) {
					// 送り側カットインエフェクト表示
					CreateSendEffect();
					SetWaitTime(WaitType.InReceiveEffect);
					// ActTime is reset on each transition so every wait counts from entering the
					// new state. Timeline: 0.5 s until the send effect, 1 s until CreateIcon, then
					// another 1 s until the chain check.
					ActTime = 0;

					State = 1;
				}
				break;
			case 1:
				if (ActTime >= WaitTime) {
					// 受け取り側インフルエンスエフェクト表示
					CreateIcon();
					SetWaitTime(WaitType.InShieldIcon);
					ActTime = 0;
					State = 2;
				}
				break;
			case 2:
				if (ActTime >= WaitTime) {
                    ActTime = 0;
                    // チェインコマンド
                    if (ChainSkillCtrl != null && !ChainSkillCtrl.IsNoSkillChain()) {
                        ChainSkillCtrl.CheckSkillChain();
                        WaitTime = 0f;
                    }
                    else {
                        SetWaitTime(WaitType.SkillEnd);
                    }
                    State = 3;
				}
				break;
            case 3:
                // While a chained skill is running, the method returns early. ActTime keeps
                // growing, but destruction is held back.
                if (ChainSkillCtrl != null && ChainSkillCtrl.CheckRunningChainSkill()) {
                    return;
                }
                if (ActTime >= WaitTime) {
                    Destroy(gameObject);
                }
                break;
		}
	}

	private void OnDestroy()
	{
		// Every stored effect is returned to the pool. Its entry is nulled, but the list itself is
		// not cleared.
		for (int i = 0; i < PowerUpUnitReceiveEffects.Count; i++) {
			PowerUpUnitReceiveEffects[i].Despawn();
			PowerUpUnitReceiveEffects[i] = null;
		}
	}

	#region Private
	private void SelectTarget()
	{
		// Unlike the plain unbind skill, this takes every non-null player, bound or not.
		TargetList = new List<DRCharacterCtrlBase>();

		// そのユニット
		for (int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; i++) {
			if (DRPlayerManager.Inst.RefPlayerCtrls[i] == null)
				continue;

			TargetList.Add(DRPlayerManager.Inst.RefPlayerCtrls[i]);
		}
	}

	private void PlayAnimation()
	{
		// Natual stays as the fallback for any motion value not listed below.
		DRConstant.AnimType anim = DRConstant.AnimType.Natual;
		switch (SkillUnbindTimeData.Motion) {
			case DRData.ESkillMotion.Attack:
				anim = DRConstant.AnimType.SkillActionAttack;
				break;
			case DRData.ESkillMotion.Support:
				anim = DRConstant.AnimType.SkillActionSupport;
				break;
			case DRData.ESkillMotion.Shot:
				anim = DRConstant.AnimType.SkillActionShotChange;
				break;
			case DRData.ESkillMotion.Summon:
				anim = DRConstant.AnimType.SkillActionSummon;
				break;
		}

		PlaySkillUserAnim(anim);

        // スキルボイス
        if (IsSkipSkillAttackVoice) {
            return;
        }
        SysGame.Sound.PlayVoicePlayer(DRData.EVoiceType.SkillAttack, "VO_Ply_Skill", SkillUser.Model, SkillUser.UnitData);
	}

	/// <summary>
	/// 送り側カットインエフェクト表示
	/// </summary>
	private void CreateSendEffect()
	{
		DRRecycleEffect sendCutEffect = DRObjectRecycleManager.Inst.GetSkillEffect(IsCritical ? DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillSendCritical : DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillSendNormal);
		sendCutEffect.Setup(DRTime.Group.PlayerUnit, SkillUser.MyTransform, SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
		sendCutEffect.Play();

		// サウンド
		SysGame.Sound.PlaySE("SE_Btl_Skill_AttackUp", sendCutEffect.Effect);
	}

	/// <summary>
	/// 受け取り側インフルエンスエフェクト表示
	/// </summary>
	private void CreateIcon()
	{
        // The controller is shared through DRPlayerManager. Start overwrites both MaxTime and
        // Time, so a second cast restarts the countdown at full length.
        DRPlayerManager.Inst.UnbindTimeCtrl.Start(SkillUnbindTimeData.Time);

		// アニメーション
		PlaySkillTargetAnim(DRConstant.AnimType.SkillInfluencePositive, true);

		// サウンド
		SysGame.Sound.PlaySE("SE_Btl_Skill_AttackUp_FX");

		Vector3 localScale = Vector3.one;
		DRObjectRecycleManager objectManager = DRObjectRecycleManager.Inst;
		for (int i = 0; i < TargetList.Count; ++i) {
			DRRecycleEffect effect = objectManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillReceive);
			// Setup receives the target's own rotation, and the next line then overrides the local
			// rotation with the shared skill-effect rotation.
			effect.Setup(DRTime.Group.PlayerUnit, TargetList[i].MyTransform, TargetList[i].MyTransform.position, TargetList[i].MyTransform.rotation);
			effect.MyTransform.localRotation = DRConstant.PlayerSkillEffectRotation;
			effect.MyTransform.localScale = localScale;
			effect.Play();

			PowerUpUnitReceiveEffects.Add(effect);
            // Each target also gets a high-priority laugh facial animation.
            TargetList[i].FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Laugh, 0.7f);
		}
    }

	private void SetWaitTime(WaitType type)
	{
		switch (type) {
			case WaitType.InSendEffect:
				WaitTime = 0.5f;
				break;
			case WaitType.InReceiveEffect:
				WaitTime = 1f;
				break;
			case WaitType.SkillEnd:
				WaitTime = 0f;
				break;
		}
	}
	#endregion

	#region Public
	public override void Setting(DRData.DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
	{
		base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);
		SkillUnbindTimeData = skill as DRData.DRDataActiveSkillActionPlayerUnbindTime;

        // 対象者を探す
        SelectTarget();

		// アニメーション
		PlayAnimation();

		// カットイン表示までのウェイトタイム
		SetWaitTime(WaitType.InSendEffect);

        // This must follow SelectTarget so chained skills see the same targets.
        ChainSkillCtrl.Initialize(SkillUser, SkillUnbindTimeData.ActiveSkillList, TargetList, isBattleItemSkill);
    }
	#endregion
}
