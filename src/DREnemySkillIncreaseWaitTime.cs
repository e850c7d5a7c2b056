/*
 * Runs an enemy skill that lengthens the player's wait time, as a two-state timer on top of
 * DREnemySkillBase. Setting casts the skill data, and Initialize plays the user's attack motion,
 * voice and angry face and sets a 0.8 s wind-up. Update adds DeltaTime to ActTime, calls Take once
 * the wind-up has passed, and calls Finish once the end wait has passed. Take applies the effect
 * through DRPlayerManager.StartIncreaseWaitTime only when the user is alive, a player is active
 * and no unbind time is running.
 */
using UnityEngine;
using System.Linq;

public class DREnemySkillIncreaseWaitTime : DREnemySkillBase
{
	enum WaitType
	{
		InSkillEffect, InDamageEffect, SkillEnd
	}

	public DRData.DRDataActiveSkillActionEnemyIncreaseWaitTime SkillData { get; protected set; }

	void Update()
	{
		// While IsOtherStaticSkill is set, the timer does not advance at all.
		if (IsOtherStaticSkill) return;

		if (CheckSkillEnd()) {
			this.Finish();
			return;
		}

		// カメラシェイク
		UpdateCamaraShake();

		ActTime += DeltaTime;
		switch (State) {
		case 0:
			// ベースフレーム再生タイミングになったら行動させる
			if (ActTime >= WaitTime) {
				Take();
			} break;
		case SkillEndState:
			// 終了ステートの待ち時間が過ぎたら終了する
			if (ActTime >= WaitTime) {
				Finish();
			} break;
		}
	}

	private void PlayAnimation()
	{
		DRConstant.AnimType animType = DRConstant.AnimType.Natual;
		switch (SkillData.Motion) {
		case DRData.ESkillMotion.Attack: animType = DRConstant.AnimType.SkillActionAttack; break;
		case DRData.ESkillMotion.Support: animType = DRConstant.AnimType.SkillActionAttack; break;
		default: animType = DRConstant.AnimType.SkillActionAttack; break;
		}
		PlaySkillUserAnim(animType, true);
		bool isPlaySE = true;
		// A special attack skips the ordinary skill voice when the reduction option allows voices
		// and the user has super-skill voices.
		if (DRBattleUtility.Inst.IsPlayVoiceFromReductionOption && SkillData.Type == DRData.EEnemySkillType.SpecialAttack)
		{
			if (0 < SkillUser.EnemyUnitData.GetVoiceList(DRData.EVoiceType.EnemySuperSkill).Count)
			{
				isPlaySE = false;
			}
		}
		if (isPlaySE)
		{
			SysGame.Sound.PlayVoiceEnemy(DRData.EVoiceType.EnemySkill, "VO_Enm_Skill", SkillUser.RefModelObject, SkillUser.EnemyUnitData, SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder);
		}
		// The angry face lasts as long as the clip the user is playing now, which is the one just
		// started above.
		SkillUser.FacialAnimCtrl.PlayMostPriorityAnim(
			DRConstant.FacialAnimType.Angry, DRFacialAnimationCtrl.MostPriorityRank.Middle, SkillUser.AnimCtrl.RefAnim[SkillUser.AnimCtrl.NowAnimName].length
		);

		if (SkillUser.IsCoopParent) { PlayAllCoopMemberAnim(DRConstant.AnimType.SkillStartEnemyCoop); }
	}

	protected override void Take() {
		var pm = DRPlayerManager.Inst;
		// 死亡しておらずプレイヤーが存在する場合
		if (SkillUser.IsDying == false
		&&	pm.ActivePlayerCtrl != null
		&&	pm.UnbindTimeCtrl.IsUnbindTime == false
		) {
			DRObjectRecycleManager recycle = DRObjectRecycleManager.Inst;
			AnimationClip clip = recycle.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.LL);
			DRUtility.PlayCameraAnimation( DRUtility.SetAnimCameraType.All3D , clip );

			// 勇者からアイテムドロップをやめさせる
			ItemDropCancel();

			pm.StartIncreaseWaitTime(SkillData.EffectTime, SkillData.IncreaseTime);

			SetWaitTime(WaitType.SkillEnd);
		}
		// Both branches reset ActTime and move to the end state. If the effect was skipped,
		// WaitTime is still the 0.8 s set in Initialize, so the skill still waits 0.8 s before
		// finishing.
		ActTime = 0.0f;
		State = SkillEndState;
	}

	private void SetWaitTime(WaitType type) {
		switch (type) {
		case WaitType.InSkillEffect: WaitTime = 0.8f; break;
		case WaitType.InDamageEffect: WaitTime = 0.5f; break;
		// A static skill finishes on the first update after Take; any other skill waits 0.8 s.
		case WaitType.SkillEnd: WaitTime = IsStaticSkill ? 0.0f : 0.8f; break;
		}
	}

	public override void Setting(DRData.DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase user, bool isStatic)
	{
		base.Setting(skill, user, isStatic);
		// The skill passed in must be of this data type; as yields null otherwise, and SkillData
		// is then read without a check.
		SkillData = skill as DRData.DRDataActiveSkillActionEnemyIncreaseWaitTime;
	}

	/*----------------------------------------------------------------*/
	/*!
		@~japanese
		スキルの初期化
		@param		isResume	再開フラグ。
								true ならループから再開された。
	*/
	/*----------------------------------------------------------------*/
	public override void Initialize(bool isResume = false) {
		PlayAnimation();

		SetWaitTime(WaitType.InSkillEffect);
	}

}
