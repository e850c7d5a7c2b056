/*
 * Runs an enemy skill that makes the enemy manager act on its battle schedule. Initialize shows
 * the skill start effect at the user and sets a 1.5 second wait; after that Update plays the
 * support animation and charge voice and waits 1 second, then Take calls TakeBattleSchedule. The
 * end wait is zero, so Finish runs on the next frame, resetting the user's special action flag and
 * ending its skill icon before the object is destroyed.
 */
using DRData;
using UnityEngine;

public class DREnemySkillBattleSchedule : DREnemySkillBase
{
	private void Update()
	{
		if (base.IsOtherStaticSkill)
		{
			return;
		}
		// This skill does not use CheckSkillEnd; it ends only when the user is missing or dying.
		if (null == this.SkillUser || this.SkillUser.IsDying)
		{
			this.Finish();
			return;
		}
		this.ActTime += base.DeltaTime;
		int state = this.State;
		if (state != 0)
		{
			if (state != 1)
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
		else if (this.ActTime >= this.WaitTime)
		{
			// State 0 to 1 after the start effect wait, so the action fires 2.5 seconds of skill
			// time after Initialize.
			this.PlayAnimation();
			this.SetWaitTime(DREnemySkillBattleSchedule.WaitType.InReceiveEffect);
			this.ActTime = 0f;
			this.State++;
		}
	}

	private void PlayAnimation()
	{
		DRConstant.AnimType animType = DRConstant.AnimType.SkillActionSupport;
		base.PlaySkillUserAnim(animType, true, -1f);
		SysGame.Sound.PlayVoiceEnemy(EVoiceType.EnemySkillCharge, "VO_Enm_Skill", base.SkillUser.RefModelObject, base.SkillUser.EnemyUnitData, base.SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder);
	}

	protected override void Take()
	{
		DREnemyManager.Inst.TakeBattleSchedule();
		this.SetWaitTime(DREnemySkillBattleSchedule.WaitType.SkillEnd);
		this.ActTime = 0f;
		this.State = SkillEndState;
	}

	protected override void Finish()
	{
		if (null != base.SkillUser)
		{
			base.SkillUser.ResetSpecialActionFlag();
			base.SkillUser.SkillIconAnim.PlayEndAnim(false);
		}
		base.Finish();
	}

	private void SetWaitTime(DREnemySkillBattleSchedule.WaitType type)
	{
		if (type != DREnemySkillBattleSchedule.WaitType.InStartAnim)
		{
			if (type != DREnemySkillBattleSchedule.WaitType.InReceiveEffect)
			{
				if (type == DREnemySkillBattleSchedule.WaitType.SkillEnd)
				{
					this.WaitTime = 0f;
				}
			}
			else
			{
				this.WaitTime = 1f;
			}
		}
		else
		{
			this.WaitTime = 1.5f;
		}
	}

	public override void Setting(DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase user, bool isStatic)
	{
		// No skill data is kept, so the base SkillData stays null.
		base.Setting(null, user, isStatic);
	}

	public override void Initialize(bool isResume = false)
	{
		this.SetWaitTime(DREnemySkillBattleSchedule.WaitType.InStartAnim);
		DRRecycleEffect skillEffect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.SkillStartNormal);
		// The x rotation is 360 minus the enemy rotation's x angle, which cancels that tilt for
		// the effect.
		skillEffect.Setup(DRTime.Group.EnemyUnit, base.SkillUserTransform, base.SkillUserTransform.position, Quaternion.Euler(new Vector3(360f - DRConstant.EnemyRotation.eulerAngles.x, 0f, 0f)));
		skillEffect.SetLayer(DRConstant.Layer3DMiddle);
		skillEffect.SetParticleStartSize(base.GetEffectSize(base.SkillUser.EnemyUnitData.Size));
		skillEffect.Play(false);
		SysGame.Sound.PlaySE("SE_Btl_Skill_Invoke_Normal", skillEffect.Effect, 0f);
	}

	private enum WaitType
	{
		InStartAnim,
		InReceiveEffect,
		SkillEnd
	}
}
