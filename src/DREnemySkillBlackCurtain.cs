/*
 * Runs an enemy skill that starts a black curtain effect through the enemy manager. Initialize
 * plays the motion animation, voice and default face and sets a 0.8 second wait; Update then calls
 * Take, which clears the pending skill, shows the smoke effect at the user and asks DREnemyManager
 * to create the curtain. The end wait is zero, so the object is destroyed on the next frame,
 * unless CheckSkillEnd stops it earlier.
 */
using DRData;
using UnityEngine;

public class DREnemySkillBlackCurtain : DREnemySkillBase
{
	public DRDataActiveSkillActionEnemyBlackCurtain SkillBlackCurtainData { get; protected set; }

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

	/// <summary>
	/// No target is chosen here; the curtain is created by the enemy manager from the skill data
	/// and user.
	/// </summary>
	private void SelectTarget()
	{
	}

	private void PlayAnimation()
	{
		DRConstant.AnimType animType = DRConstant.AnimType.Natual;
		switch (this.SkillBlackCurtainData.Motion)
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
		SysGame.Sound.PlayVoiceEnemy(EVoiceType.EnemySkill, "VO_Enm_Skill", base.SkillUser.RefModelObject, base.SkillUser.EnemyUnitData, base.SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder);
		base.SkillUser.FacialAnimCtrl.PlayMostPriorityAnim(DRConstant.FacialAnimType.Default, DRFacialAnimationCtrl.MostPriorityRank.Middle, base.SkillUser.AnimCtrl.RefAnim[base.SkillUser.AnimCtrl.NowAnimName].length);
		if (base.SkillUser.IsCoopParent)
		{
			base.PlayAllCoopMemberAnim(DRConstant.AnimType.SkillStartEnemyCoop);
		}
	}

	private void CreateSendEffect()
	{
		DRRecycleEffect skillEffect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.BlackCurtainBegin);
		if (skillEffect != null)
		{
			// Counter skills pass no time group, while other skills tie the effect to the
			// enemy-unit time group.
			DRTime.Group? group = DRTime.Group.EnemyUnit;
			if (base.SkillUser.IsUseCounterSkill)
			{
				group = null;
			}
			// The effect is placed at the user's position but parented under the shared shot
			// effect transform.
			skillEffect.Setup(group, DRBattleUtility.Inst.RefShotEffectTrans, base.SkillUserTransform.position, Quaternion.identity);
			skillEffect.Play(false);
			SysGame.Sound.PlaySE("SE_Btl_Skill_Smoke", skillEffect.Effect, 0f);
		}
	}

	protected override void Take()
	{
		base.ItemDropCancel();
		this.CreateSendEffect();
		// Creating the curtain is handed to DREnemyManager with the skill data and the user.
		DREnemyManager.Inst.CreateBlackCurtainSkillEffect(this.SkillBlackCurtainData, base.SkillUser);
		this.SetWaitTime(DREnemySkillBlackCurtain.WaitType.SkillEnd);
		this.ActTime = 0f;
		this.State = SkillEndState;
	}

	private void SetWaitTime(DREnemySkillBlackCurtain.WaitType type)
	{
		if (type != DREnemySkillBlackCurtain.WaitType.InSkillEffect)
		{
			if (type == DREnemySkillBlackCurtain.WaitType.SkillEnd)
			{
				// A zero end wait lets Finish run on the next Update.
				this.WaitTime = 0f;
			}
		}
		else
		{
			// Time given to the start animation before Take runs.
			this.WaitTime = 0.8f;
		}
	}

	public override void Setting(DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase user, bool isStatic)
	{
		base.Setting(skill, user, isStatic);
		this.SkillBlackCurtainData = (skill as DRDataActiveSkillActionEnemyBlackCurtain);
	}

	public override void Initialize(bool isResume = false)
	{
		this.SelectTarget();
		this.PlayAnimation();
		this.SetWaitTime(DREnemySkillBlackCurtain.WaitType.InSkillEffect);
	}

	private enum WaitType
	{
		InSkillEffect,
		SkillEnd
	}
}
