/*
 * Runs an enemy skill that slows the active player. Initialize plays the caster's attack animation
 * and voice and arms a 0.8 s wait. Update then calls Take once that wait passes, and Take starts
 * the player slowdown with the skill's Time and Rate. The end state waits out its delay and calls
 * Finish. Setting must run first so that SkillData is filled.
 */
using UnityEngine;

public class DREnemySkillSlowPlayer : DREnemySkillBase
{
	public DRData.DRDataActiveSkillActionEnemySlowPlayer SkillData
	{
		get; protected set;
	}

	public DREnemySkillSlowPlayer()
	{
	}

	private void Update()
	{
		if ( IsOtherStaticSkill )
		{
			return;
		}

		if ( CheckSkillEnd() )
		{
			Finish();
			return;
		}
		UpdateCamaraShake();
		ActTime += DeltaTime;

		switch ( State )
		{
			// スキル演出開始待ち
			case 0:
				if ( ActTime >= WaitTime )
				{
					Take();
				}
				break;

			// 演出完了待ち
			case SkillEndState:
				if ( ActTime >= WaitTime )
				{
					Finish();
				}
				break;
		}
	}

	#region 処理

	// アニメーション再生
	private void PlayAnimation()
	{
		var animType = DRConstant.AnimType.Natual;
		var motion = SkillData.Motion;
		animType = DRConstant.AnimType.SkillActionAttack;
		PlaySkillUserAnim( animType, true );

		bool isPlayVoice = true;
		// special技かつ、そのvoiceListが空でなく、preferences.voice:falseの場合は、voiceを再生しない
		if ( DRBattleUtility.Inst.IsPlayVoiceFromReductionOption
			&& SkillData.Type == DRData.EEnemySkillType.SpecialAttack
			&& 0 < SkillUser.EnemyUnitData.GetVoiceList( DRData.EVoiceType.EnemySuperSkill ).Count )
		{
			isPlayVoice = false;
		}
		if ( isPlayVoice )
		{
			// ボイス再生
			SysGame.Sound.PlayVoiceEnemy( DRData.EVoiceType.EnemySkill, "VO_Enm_Skill", SkillUser.RefModelObject, SkillUser.EnemyUnitData, SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder );
		}

		// 表情アニメーション再生
		SkillUser.FacialAnimCtrl.PlayMostPriorityAnim(
			DRConstant.FacialAnimType.Angry,
			DRFacialAnimationCtrl.MostPriorityRank.Middle,
			SkillUser.AnimCtrl.RefAnim[ SkillUser.AnimCtrl.NowAnimName ].length );

		// 自分がコープ時は、全てのコープメンバのアニメーションを再生する
		if ( SkillUser.IsCoopParent )
		{
			PlayAllCoopMemberAnim( DRConstant.AnimType.SkillStartEnemyCoop );
		}
	}

	// アイテムドロップの瞬間
	protected override void Take()
	{
		var playerManager = DRPlayerManager.Inst;
		// If the caster is dying or no player is active, nothing is slowed and WaitTime keeps its
		// starting 0.8 s, so the skill still ends after that delay.
		if ( !SkillUser.IsDying
			&& playerManager.ActivePlayerCtrl != null )
		{
			DRObjectRecycleManager objManager = DRObjectRecycleManager.Inst;
			AnimationClip llClip = objManager.GetCameraShakeAnimationClip( DRConstant.CameraShakeAnimID.LL );
			DRUtility.PlayCameraAnimation( DRUtility.SetAnimCameraType.All3D, llClip );

			ItemDropCancel();
			playerManager.StartSlowPlayer( SkillData.Time, SkillData.Rate );

			SetWaitTime( WaitType.SkillEnd );
		}

		// State jumps straight to SkillEndState in both branches, so Take runs only once.
		ActTime = 0.0f;
		State = SkillEndState;
	}

	#endregion

	#region 初期化

	// スキル演出の時間帯
	private enum WaitType
	{
		InSkillEffect,	// スキル演出中
		InDamageEffect,	// ダメージ発動まで
		SkillEnd,		// スキル終了
	}

	// 時間設定
	private void SetWaitTime( WaitType type )
	{
		switch ( type )
		{
			case WaitType.InSkillEffect:
				WaitTime = 0.8f;
				break;

			case WaitType.InDamageEffect:
				WaitTime = 0.5f;
				break;

			case WaitType.SkillEnd:
				// A static skill ends on its first update in the end state, since ActTime always
				// reaches 0; otherwise it waits 0.8 s.
				WaitTime = IsStaticSkill ? 0f : 0.8f;
				break;
		}
	}

	public override void Setting( DRData.DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase user, bool isStatic )
	{
		base.Setting( skill, user, isStatic );
		SkillData = skill as DRData.DRDataActiveSkillActionEnemySlowPlayer;
	}

	public override void Initialize( bool isResume = false )
	{
		PlayAnimation();
		SetWaitTime( WaitType.InSkillEffect );
	}

	#endregion
}
