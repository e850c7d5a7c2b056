/*
 * Runs as a state machine. State 0 shows the skill name and plays the start motion. State 1 waits
 * for that motion's length, then builds the skill object for the skill type. State 2 waits until
 * that object is gone, then moves to SkillEndState and Finish. A dead user sends states 0 and 1
 * straight to the end, and destroying this object destroys any live skill object. Flee instead
 * calls ItemDropCancel and pushes the Escape command on the user.
 */
using UnityEngine;
using DRData;

/// <summary>
/// 敵のアクティブスキルの開始演出。スキル名を出し、発動モーションの後に
/// スキルの種類ごとのスキルオブジェクトを生成して、それが終わるまで待ってから消える。
/// 逃走スキルはスキルオブジェクトを作らず、使用者を逃走させる。
/// </summary>
public class DREnemySkillStart : DREnemySkillBase
{
	#region SerializeField members.
	[SerializeField] private GameObject RefDamagePf;
	[SerializeField] private GameObject RefSpecialAttackPf;
	[SerializeField] private GameObject RefRecoverPf;
	[SerializeField] private GameObject RefShieldPf;
	[SerializeField] private GameObject RefSpeedUpPf;
	[SerializeField] private GameObject RefBlackCurtainPf;
	[SerializeField] private GameObject RefBarrierPf;
	[SerializeField] private GameObject RefDecreaseSkillPf;
	[SerializeField] private GameObject RefBindPf;
	[SerializeField] private GameObject RefReduceShotTimePf;
	[SerializeField] private GameObject RefIncreaseWaitTimePf;
	[SerializeField] private GameObject RefSlowPlayerPf;
	[SerializeField] private GameObject RefDecreaseShotChangeTimePf;
	[SerializeField] private GameObject RefLabelPf;
	#endregion

	/// <summary> スキル名のラベル </summary>
	public DREnemySkillNameLabelComponent LabelComponent { get; private set; }
	/// <summary> フィーバー（迎撃）待ちからのスキルか </summary>
	public bool IsFever { get; private set; }
	/// <summary> 使うスキル </summary>
	public DRDataActiveSkillEnemy ActiveSkill { get; private set; }

	private GameObject SkillObj;
	private bool IsCounterSkill;

	/// <summary>
	/// 発動するスキルと使用者を設定する
	/// </summary>
	public void Setting(DRDataActiveSkillEnemy activeSkill, DREnemyCtrlBase user, bool isCounter)
	{
		ActiveSkill = activeSkill;
		IsCounterSkill = isCounter;
		// The fever flag is read once here, so later changes on the user do not alter the start
		// motion.
		IsFever = user.IsWhileFeverWait;
		base.Setting(activeSkill.Action, user, false);
	}

	public override void Initialize(bool isResume = false)
	{
		// isResume is ignored; every start begins at state 0.
		State = 0;
		ActTime = 0.0f;
		WaitTime = 0.0f;
	}

	private void Update()
	{
		if (IsOtherStaticSkill)
		{
			return;
		}

		switch (State)
		{
			// スキル名と発動モーション
			case 0:
				if (IsDeadSkillUser)
				{
					State = SkillEndState;
					return;
				}
				CreateSkillLabel();
				PlayStartAnimation();
				ActTime = 0.0f;
				State++;
				break;

			// 発動モーションが終わったらスキルオブジェクトを生成
			case 1:
				if (IsDeadSkillUser)
				{
					State = SkillEndState;
					return;
				}
				// With a WaitTime of 0, the skill object is built on the first pass through this
				// state.
				ActTime += DeltaTime;
				if (ActTime < WaitTime)
				{
					return;
				}
				CreateSkillObject();
				State++;
				break;

			// スキルオブジェクトが消えるまで待つ
			case 2:
				// Flee, an unset prefab or a prefab without the skill component leaves SkillObj
				// null, so this state ends on its first pass.
				if (SkillObj == null)
				{
					State = SkillEndState;
				}
				break;

			case SkillEndState:
				Finish();
				break;
		}
	}

	private void OnDestroy()
	{
		if (SkillObj != null)
		{
			Destroy(SkillObj);
			SkillObj = null;
		}
	}

	/// <summary>
	/// スキル名のラベルを敵の上に出す
	/// </summary>
	private void CreateSkillLabel()
	{
		if (RefLabelPf == null)
		{
			return;
		}
		GameObject labelObj = Create(DrawPlace.Draw2DForeground, RefLabelPf, DREnemyManager.Inst.RefDamageParentTrans, Side.None);
		// The label goes 60 units above the user's screen position.
		labelObj.transform.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, SkillUserTransform.position) + Vector3.up * 60.0f;
		LabelComponent = labelObj.GetComponent<DREnemySkillNameLabelComponent>();
		if (LabelComponent != null)
		{
			LabelComponent.SettingCounter(IsCounterSkill);
			LabelComponent.RefSkillNameLabel.text = ActiveSkill.Name;
		}
	}

	/// <summary>
	/// 発動モーション（フィーバー・協力・通常）を再生し、その長さだけ待つ
	/// </summary>
	private void PlayStartAnimation()
	{
		// Fever takes precedence over coop parent, which takes precedence over the normal start
		// motion; coop members play theirs too.
		DRConstant.AnimType animType = IsFever ? DRConstant.AnimType.SkillStartEnemyFever
			: (SkillUser.IsCoopParent ? DRConstant.AnimType.SkillStartEnemyCoop : DRConstant.AnimType.SkillStartNormal);
		PlaySkillUserAnim(animType, true);
		if (SkillUser.IsCoopParent)
		{
			PlayAllCoopMemberAnim();
		}

		Animation anim = SkillUser.AnimCtrl.RefAnim;
		string animName = SkillUser.AnimCtrl.NowAnimName;
		// Read after the play call so that NowAnimName names the new motion; with no clip, the
		// wait is 0.
		WaitTime = (anim != null && anim[animName] != null) ? anim[animName].length : 0.0f;
	}

	/// <summary>
	/// スキルの種類に応じたスキルオブジェクトを生成して発動させる
	/// </summary>
	private void CreateSkillObject()
	{
		GameObject prefab = null;
		switch (ActiveSkill.Type)
		{
			case EEnemySkillType.Damage:				prefab = RefDamagePf; break;
			// SpecialAttack falls back to the damage prefab when its own prefab is unset.
			case EEnemySkillType.SpecialAttack:			prefab = RefSpecialAttackPf != null ? RefSpecialAttackPf : RefDamagePf; break;
			case EEnemySkillType.Recover:				prefab = RefRecoverPf; break;
			case EEnemySkillType.Shield:				prefab = RefShieldPf; break;
			case EEnemySkillType.SpeedUp:				prefab = RefSpeedUpPf; break;
			case EEnemySkillType.BlackCurtain:			prefab = RefBlackCurtainPf; break;
			case EEnemySkillType.Barrier:				prefab = RefBarrierPf; break;
			case EEnemySkillType.DecreaseSkill:			prefab = RefDecreaseSkillPf; break;
			case EEnemySkillType.Bind:					prefab = RefBindPf; break;
			case EEnemySkillType.ReduceShotTime:		prefab = RefReduceShotTimePf; break;
			case EEnemySkillType.IncreaseWaitTime:		prefab = RefIncreaseWaitTimePf; break;
			case EEnemySkillType.SlowPlayer:			prefab = RefSlowPlayerPf; break;
			case EEnemySkillType.DecreaseShotChangeTime:	prefab = RefDecreaseShotChangeTimePf; break;
			case EEnemySkillType.Flee:
				// 逃走：スキルオブジェクトは作らず、その場から逃げる
				ItemDropCancel();
				SkillUser.PushCmd(DRConstant.EnemyCmdType.Escape);
				return;
		}

		if (prefab == null)
		{
			return;
		}
		SkillObj = DRUtility.Instantiate(prefab, DRPlayerManager.Inst.RefSkill3DParent.transform);
		DREnemySkillBase skillComponent = SkillObj.GetComponent<DREnemySkillBase>();
		// A prefab without a DREnemySkillBase is destroyed at once.
		if (skillComponent == null)
		{
			Destroy(SkillObj);
			SkillObj = null;
			return;
		}
		// The new skill is set up with the same action and user, then initialized from the start.
		skillComponent.Setting(ActiveSkill.Action, SkillUser, false);
		skillComponent.Initialize(false);
	}
}
