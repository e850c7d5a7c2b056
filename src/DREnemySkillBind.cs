/*
 * Runs an enemy skill that binds the active player for the time given in its data. Initialize
 * plays the motion animation, voice and angry face and sets a 0.8 second wait; Update then calls
 * Take, which shakes the camera and either binds the player or, during unbind time, only animates
 * the unbind icon. After the end wait Finish destroys the object, and CheckSkillEnd can stop it
 * earlier.
 */
using DRData;
using System;
using UnityEngine;

public class DREnemySkillBind : DREnemySkillBase
{
	/// <summary>
	/// This property hides the base SkillData with the bind-specific type, so code in this class
	/// reads the bind data.
	/// </summary>
	public DRDataActiveSkillActionEnemyBind SkillData { get; protected set; }

	private void Update()
	{
		if (base.IsOtherStaticSkill)
		{
			return;
		}
		if (base.CheckSkillEnd())
		{
			this.Finish();
			return;
		}
		// The camera shake update runs every frame that is not paused or ending, in any state.
		this.UpdateCamaraShake();
		this.ActTime += base.DeltaTime;
		int state = this.State;
		if (state != 0)
		{
			if (state == SkillEndState)
			{
				if (this.ActTime >= this.WaitTime)
				{
					this.Finish();
				}
			}
		}
		else if (this.ActTime >= this.WaitTime)
		{
			this.Take();
		}
	}

	private void PlayAnimation()
	{
		DRConstant.AnimType animType = DRConstant.AnimType.Natual;
		bool isPlayVoice = true;
		switch (this.SkillData.Motion)
		{
		case ESkillMotion.Support:
			animType = DRConstant.AnimType.SkillActionSupport;
			break;
		case ESkillMotion.Attack:
			animType = DRConstant.AnimType.SkillActionAttack;
			break;
		case ESkillMotion.Summon:
			animType = DRConstant.AnimType.SkillActionSummon;
			break;
		}
		base.PlaySkillUserAnim(animType, true, -1f);
		// The skill voice is skipped for special attacks when the voice option allows voices and
		// the user has super-skill voices.
		if (DRBattleUtility.Inst.IsPlayVoiceFromReductionOption && this.SkillData.Type == EEnemySkillType.SpecialAttack && 0 < base.SkillUser.EnemyUnitData.GetVoiceList(EVoiceType.EnemySuperSkill).Count)
		{
			isPlayVoice = false;
		}
		if (isPlayVoice)
		{
			SysGame.Sound.PlayVoiceEnemy(EVoiceType.EnemySkill, "VO_Enm_Skill", base.SkillUser.RefModelObject, base.SkillUser.EnemyUnitData, base.SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder);
		}
		// The face lasts as long as the clip now playing, read after the body animation has been
		// started.
		base.SkillUser.FacialAnimCtrl.PlayMostPriorityAnim(DRConstant.FacialAnimType.Angry, DRFacialAnimationCtrl.MostPriorityRank.Middle, base.SkillUser.AnimCtrl.RefAnim[base.SkillUser.AnimCtrl.NowAnimName].length);
		if (base.SkillUser.IsCoopParent)
		{
			base.PlayAllCoopMemberAnim(DRConstant.AnimType.SkillStartEnemyCoop);
		}
	}

	protected override void Take()
	{
		DRPlayerManager playerManager = DRPlayerManager.Inst;
		// When the user is dying or there is no active player, nothing happens, UseSkill is not
		// cleared, and the 0.8 second start wait is reused as the end wait.
		if (!base.SkillUser.IsDying && playerManager.ActivePlayerCtrl != null)
		{
			DRObjectRecycleManager recycleManager = DRObjectRecycleManager.Inst;
			AnimationClip cameraShakeAnimationClip = recycleManager.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.LL);
			DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D, cameraShakeAnimationClip);
			base.ItemDropCancel();
			// During unbind time no bind is applied, and WaitTime keeps its earlier 0.8 seconds.
			if (playerManager.UnbindTimeCtrl.IsUnbindTime)
			{
				playerManager.UnbindTimeCtrl.AnimateIcon();
			}
			else
			{
				playerManager.ActivePlayerCtrl.StartBindAbility(this.SkillData.Time);
				this.SetWaitTime(DREnemySkillBind.WaitType.SkillEnd);
			}
		}
		this.ActTime = 0f;
		this.State = SkillEndState;
	}

	private void SetWaitTime(DREnemySkillBind.WaitType type)
	{
		if (type != DREnemySkillBind.WaitType.InSkillEffect)
		{
			if (type != DREnemySkillBind.WaitType.InDamageEffect)
			{
				if (type == DREnemySkillBind.WaitType.SkillEnd)
				{
					// Static skills end at once after the bind; others wait 0.8 seconds.
					this.WaitTime = ((!this.IsStaticSkill) ? 0.8f : 0f);
				}
			}
			else
			{
				this.WaitTime = 0.5f;
			}
		}
		else
		{
			this.WaitTime = 0.8f;
		}
	}

	public override void Setting(DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase user, bool isStatic)
	{
		base.Setting(skill, user, isStatic);
		this.SkillData = (skill as DRDataActiveSkillActionEnemyBind);
	}

	public override void Initialize(bool isResume = false)
	{
		this.PlayAnimation();
		this.SetWaitTime(DREnemySkillBind.WaitType.InSkillEffect);
	}

	private enum WaitType
	{
		InSkillEffect,
		InDamageEffect,
		SkillEnd
	}
}
