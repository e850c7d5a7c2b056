/*
 * Shared base for enemy skill objects, holding the skill user and the checks that the skill
 * behaviours use each frame. Setting must come before anything else, since it stores the user, the
 * static flag and cancellability that the other properties read. Subclasses step through states
 * using ActTime and WaitTime, call CheckSkillEnd to stop when the user dies or its skill is
 * cancelled, and call ItemDropCancel once the skill takes effect. SkillEndState is the common last
 * state, after which Finish destroys the object.
 */
using System;
using UnityEngine;

public abstract class DREnemySkillBase : DRSkillBase
{
	/// <summary>
	/// Shared final state; subclasses finish once ActTime reaches WaitTime in this state.
	/// </summary>
	protected const int SkillEndState = 999;

	private DREnemyCtrlBase User;

	protected bool IsStaticSkill;

	protected DRData.DRDataActiveSkillActionEnemy SkillData { get; set; }

	protected DREnemyCtrlBase SkillUser
	{
		get
		{
			return this.User;
		}
	}

	protected Transform SkillUserTransform
	{
		get
		{
			return this.SkillUser.MyTransform;
		}
	}

	protected bool IsDeadSkillUser
	{
		get
		{
			// Counts as dead either when the user is missing or when its Hp is zero or below.
			return null == this.SkillUser || this.SkillUser.InstanceData.Hp <= 0;
		}
	}

	protected bool IsCanCancel { get; set; }

	protected bool IsCancelSkill
	{
		get
		{
			// A cleared UseSkill means the skill was cancelled, except for counter skills, which
			// never count as cancelled.
			return null == this.SkillUser.UseSkill && this.IsCounter != true;
		}
	}

	protected float DeltaTime
	{
		get
		{
			// Counter skills run on Unity's frame time; other skills run on the enemy-unit time
			// group.
			return (!this.IsCounter) ? DRTime.deltaTime[(int)DRTime.Group.EnemyUnit] : Time.deltaTime;
		}
	}

	protected bool IsOtherStaticSkill
	{
		get
		{
			// A non-static skill pauses while any static enemy skill is in use; a static skill
			// never pauses for this reason.
			return !this.IsStaticSkill && DREnemyManager.Inst.IsUseStaticSkill;
		}
	}

	protected bool IsCounter
	{
		get
		{
			return this.SkillUser.IsUseCounterSkill;
		}
	}

	protected void PlaySkillUserAnim(DRConstant.AnimType animType, bool isFade = true, float fadeTime = -1f)
	{
		if (this.IsDeadSkillUser)
		{
			return;
		}
		this.SkillUser.AnimCtrl.PlayHighPriorityAnim(animType, isFade, fadeTime);
	}

	protected void PlayAllCoopMemberAnim(DRConstant.AnimType animType = DRConstant.AnimType.SkillStartEnemyCoop)
	{
		int i = 0;
		int count = DREnemyManager.Inst.CoopMemberList.Count;
		while (i != count)
		{
			DREnemyCtrlBase coopMember = DREnemyManager.Inst.CoopMemberList[i];
			if (!(coopMember == null))
			{
				if (!(coopMember == this.SkillUser))
				{
					if (!coopMember.IsDying)
					{
						coopMember.AnimCtrl.PlayHighPriorityAnim(animType, false, -1f);
					}
				}
			}
			i++;
		}
	}

	protected void PlayAllCoopMemberFacialAnim(DRConstant.FacialAnimType animType = DRConstant.FacialAnimType.Laugh, float stopTime = -1f)
	{
		int i = 0;
		int count = DREnemyManager.Inst.CoopMemberList.Count;
		while (i != count)
		{
			DREnemyCtrlBase coopMember = DREnemyManager.Inst.CoopMemberList[i];
			if (!(coopMember == null))
			{
				if (!(coopMember == this.SkillUser))
				{
					if (!coopMember.IsDying)
					{
						coopMember.FacialAnimCtrl.PlayHighPriorityAnim(animType, stopTime);
					}
				}
			}
			i++;
		}
	}

	protected void ItemDropCancel()
	{
		if (!this.SkillUser.IsUseCounterSkill)
		{
			if (this.SkillUser.IsCoopParent)
			{
				int i = 0;
				int count = DREnemyManager.Inst.CoopMemberList.Count;
				while (i != count)
				{
					if (!(DREnemyManager.Inst.CoopMemberList[i] == null))
					{
						if (!(DREnemyManager.Inst.CoopMemberList[i] == this.SkillUser))
						{
							DREnemyManager.Inst.CoopMemberList[i].SkillIconAnim.PlayEndAnim(false);
							DREnemyManager.Inst.CoopMemberList[i].UseSkill = null;
						}
					}
					i++;
				}
			}
			this.SkillUser.SkillIconAnim.PlayEndAnim(false);
			this.SkillUser.UseSkill = null;
			// UseSkill has just been cleared, which would make IsCancelSkill true; turning off
			// IsCanCancel keeps CheckSkillEnd from taking that as a cancel.
			this.IsCanCancel = false;
			DREnemyManager.Inst.CheckWaveMove(false);
		}
	}

	protected bool CheckSkillEnd()
	{
		if (this.IsDeadSkillUser)
		{
			this.SkillEnd(true);
			return true;
		}
		if (this.IsCancelSkill && this.IsCanCancel)
		{
			this.SkillEnd(false);
			return true;
		}
		return false;
	}

	protected void SkillEnd(bool isDead)
	{
		// Setting ActTime to 1000 makes any wait in the end state count as already over.
		this.ActTime = 1000f;
		this.State = SkillEndState;
		if (!isDead)
		{
			this.SkillUser.SkillIconAnim.PlayEndAnim(false);
		}
	}

	public virtual void Setting(DRData.DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase user, bool isStatic = false)
	{
		this.SkillData = skill;
		// The user must be a DREnemyCtrlBase, or this cast throws.
		this.User = (DREnemyCtrlBase)user;
		this.IsStaticSkill = isStatic;
		this.IsCanCancel = true;
	}

	public virtual void Initialize(bool isResume = false)
	{
	}

	protected virtual void Use()
	{
	}

	protected virtual void Take()
	{
	}

	protected virtual void Finish()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
