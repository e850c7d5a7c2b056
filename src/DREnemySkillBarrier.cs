/*
 * Runs an enemy skill that puts a barrier on the skill user itself. Initialize plays the support
 * animation and voice and sets a 0.5 second wait; Update then calls Take, which creates the
 * barrier and moves to the end state, and after another 0.8 seconds Finish destroys the object.
 * Update stops early through CheckSkillEnd when the user dies or the skill is cancelled, and
 * pauses while another static skill is in use.
 */
using DRData;
using System.Collections.Generic;
using UnityEngine;

public class DREnemySkillBarrier : DREnemySkillBase
{
	public DRDataActiveSkillActionEnemyBarrier SkillBarrierData { get; protected set; }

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
		this.ActTime += base.DeltaTime;
		switch (this.State)
		{
		// State 0 waits out the start animation before the barrier is made.
		case 0:
			if (this.ActTime >= this.WaitTime)
			{
				this.Take();
			}
			break;
		case SkillEndState:
			if (this.ActTime >= this.WaitTime)
			{
				this.Finish();
			}
			break;
		}
	}

	private void SelectTarget()
	{
		// The only target is the skill user.
		this.TargetList = new List<DRCharacterCtrlBase>(1);
		this.TargetList.Add(this.SkillUser);
	}

	private void PlayAnimation()
	{
		DRConstant.AnimType animType = DRConstant.AnimType.SkillActionSupport;
		base.PlaySkillUserAnim(animType, true, -1f);
		SysGame.Sound.PlayVoiceEnemy(EVoiceType.EnemySkill, "VO_Enm_Skill", base.SkillUser.RefModelObject, base.SkillUser.EnemyUnitData, base.SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder);
	}

	private void CreateReceiveEffect(DRDataActiveSkillEnemy useSkill)
	{
		SysGame.Sound.PlaySE("SE_Btl_Enm_Barrier", base.SkillUser.RefModelObject, 0f);
		int i = 0;
		int count = this.TargetList.Count;
		while (i != count)
		{
			// Only the first non-null, non-dying target gets a barrier, and only when barrier data
			// is set; the break stops after it, so at most one barrier is made.
			if (!(this.TargetList[i] == null))
			{
				DREnemyCtrlBase targetEnemy = (DREnemyCtrlBase)this.TargetList[i];
				if (!targetEnemy.IsDying)
				{
					if (this.SkillBarrierData != null)
					{
						// Barrier life and defense are both taken at the skill user's level.
						DREnemyBarrierManager.Inst.CreateBarrier(targetEnemy, this.SkillBarrierData.BarrierRadius, this.SkillBarrierData.EffectiveTime, this.SkillBarrierData.GetBarrierLife(base.SkillUser.EnemyBattleInfo.Level), this.SkillBarrierData.GetBarrierDefense(base.SkillUser.EnemyBattleInfo.Level), this.SkillBarrierData.BarrierPositionType, this.SkillBarrierData.IsUnbreakable, this.SkillBarrierData.IsEndlessEffectiveTime, this.SkillBarrierData.EffectSize, this.SkillBarrierData.OffsetX, this.SkillBarrierData.OffsetY, useSkill);
						break;
					}
				}
			}
			i++;
		}
	}

	protected override void Take()
	{
		// The skill is read before ItemDropCancel, which clears the user's UseSkill for
		// non-counter skills.
		DRDataActiveSkillEnemy useSkill = base.SkillUser.UseSkill;
		base.ItemDropCancel();
		// During the Deadline and Continue phases no barrier is made, but the skill still goes to
		// the end state.
		if (DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Deadline && DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Continue)
		{
			this.SelectTarget();
			this.CreateReceiveEffect(useSkill);
		}
		this.SetWaitTime(DREnemySkillBarrier.WaitType.SkillEnd);
		this.ActTime = 0f;
		this.State = SkillEndState;
	}

	private void SetWaitTime(DREnemySkillBarrier.WaitType type)
	{
		if (type != DREnemySkillBarrier.WaitType.InStartAnim)
		{
			if (type != DREnemySkillBarrier.WaitType.InReceiveEffect)
			{
				if (type == DREnemySkillBarrier.WaitType.SkillEnd)
				{
					this.WaitTime = 0.8f;
				}
			}
			else
			{
				this.WaitTime = 1f;
			}
		}
		else
		{
			this.WaitTime = 0.5f;
		}
	}

	public override void Setting(DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase user, bool isStatic)
	{
		base.Setting(skill, user, isStatic);
		// If the data is not barrier data, the cast gives null and no barrier is created.
		this.SkillBarrierData = (skill as DRDataActiveSkillActionEnemyBarrier);
	}

	public override void Initialize(bool isResume = false)
	{
		this.PlayAnimation();
		this.SetWaitTime(DREnemySkillBarrier.WaitType.InStartAnim);
	}

	private enum WaitType
	{
		InStartAnim,
		InReceiveEffect,
		SkillEnd
	}
}
