/*
 * Runs an enemy skill that raises enemy speed through a shared running total. Initialize collects
 * the wave's lesser enemies as targets, plays the caster's support animation and arms a 0.5 s
 * wait. Update then moves State from 0 to 1 to SkillEndState. State 0 spawns the send effect, and
 * state 1 calls Take, which plays receive effects, adds the skill's amount to
 * DREnemyManager.SpeedUpSkillAddValue and calls CheckWaveMove. The end state calls Finish.
 */
using System.Collections.Generic;
using UnityEngine;

public class DREnemySkillSpeedUp : DREnemySkillBase
{
	// スキルデータ
	public DRData.DRDataActiveSkillActionEnemySpeedUp SkillSpeedUpData
	{
		get; protected set;
	}

	public DREnemySkillSpeedUp()
	{
	}

	private void Update()
	{
		if ( IsOtherStaticSkill )
		{
			return;
		}
		
		if ( this.CheckSkillEnd() )
		{
			Finish();
			return;
		}
		ActTime += DeltaTime;

		switch ( State )
		{
			// 送信エフェクト中
			case 0:
				if ( ActTime >= WaitTime )
				{
					// During fever, the caster is returned to its Natual animation before the send
					// effect plays.
					if ( SkillUser.SkillStart.IsFever )
					{
						SkillUser.AnimCtrl.PlayAnim( DRConstant.AnimType.Natual, false );
					}

					CreateSendEffect();
					SetWaitTime( WaitType.InReceiveEffect );
					ActTime = 0.0f;
					// The next state waits 1.0 s before calling Take.
					State++;
				}
				break;

			// 受信エフェクト中
			case 1:
				if ( ActTime >= WaitTime )
				{
					Take();
				}
				break;

			// 演出終了
			case SkillEndState:
				if ( ActTime >= WaitTime )
				{
					Finish();
				}
				break;
		}
	}

	#region 処理

	// ターゲット選定
	private void SelectTarget()
	{
		TargetList = new List<DRCharacterCtrlBase>();

		DREnemyManager manager = DREnemyManager.Inst;
		// Every lesser entry is added without null or dying checks; CreateReceiveEffect later
		// skips null entries.
		foreach ( var info in manager.WaveInfo.AppearedLesserInfos )
		{
			TargetList.Add( info.Ctrl );
		}
	}

	// アニメーション再生
	private void PlayAnimation()
	{
		var animType = DRConstant.AnimType.SkillActionSupport;
		PlaySkillUserAnim( animType, true );

		// ボイス再生
		SysGame.Sound.PlayVoiceEnemy( DRData.EVoiceType.EnemySkill, "VO_Enm_Skill", SkillUser.RefModelObject, SkillUser.EnemyUnitData, SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder );

		// 表情アニメーション再生
		if ( SkillUser.SkillStart.IsFever )
		{
			// During fever, the caster's Angry face runs at High rank for one second longer than
			// the current clip. Outside fever, no facial animation is set here.
			SkillUser.FacialAnimCtrl.PlayMostPriorityAnim(
				DRConstant.FacialAnimType.Angry,
				DRFacialAnimationCtrl.MostPriorityRank.High,
				SkillUser.AnimCtrl.RefAnim[ SkillUser.AnimCtrl.NowAnimName ].length + 1f );
		}

		// 自分がコープ時は、全てのコープメンバのアニメーションを再生する
		if ( SkillUser.IsCoopParent )
		{
			PlayAllCoopMemberAnim( DRConstant.AnimType.SkillStartEnemyCoop );
		}
	}

	// 送信エフェクト作成
	private void CreateSendEffect()
	{
		DRTime.Group? timeGroup = DRTime.Group.EnemyUnit;
		if ( SkillUser.IsUseCounterSkill )
		{
			timeGroup = null;
		}
		// The send effect always uses the foreground layer, whether the skill is static or not.
		var layer = DRConstant.Layer3DForeground;
		var rot = Quaternion.Euler( new Vector3( 360f - DRConstant.EnemyRotation.eulerAngles.x, 0f, 0f ) );

		var effect = DRObjectRecycleManager.Inst.GetSkillEffect( DRObjectRecycleManager.SkillEffectID.FeverSend );
		effect.Setup( timeGroup, SkillUserTransform, SkillUserTransform.position, rot );
		effect.SetLayer( layer );
		effect.SetParticleStartSize( GetEffectSize( SkillUser.EnemyUnitData.Size ) );
		effect.Play( false );

		SysGame.Sound.PlaySE( "SE_Btl_Skill_SpeedUp", effect.Effect, 0f );
	}

	// 受信エフェクト作成
	private void CreateReceiveEffect()
	{
		SysGame.Sound.PlaySE( "SE_Btl_Skill_SpeedUp_FX", null, 0f );

		DRObjectRecycleManager recycleManager = DRObjectRecycleManager.Inst;
		var layer = IsStaticSkill ? 11 : 10;

		for ( int i = 0; i < TargetList.Count; i++ )
		{
			if ( TargetList[ i ] == null )
			{
				continue;
			}
			var ctrl = ( DREnemyCtrlBase )TargetList[ i ];

			// 2Pのみフィーバーアニメ中は表情アニメの演出を追加
			if ( SkillUser.SkillStart.IsFever )
			{
				// During fever, each target holds an Angry face at High rank for 1000 s.
				TargetList[i].FacialAnimCtrl.PlayMostPriorityAnim(
					DRConstant.FacialAnimType.Angry,
					DRFacialAnimationCtrl.MostPriorityRank.High,
					1000f );
			}

			DRTime.Group? timeGroup = DRTime.Group.EnemyUnit;
			if ( SkillUser.IsUseCounterSkill )
			{
				timeGroup = null;
			}
			var rot = Quaternion.Euler( new Vector3( 360f - DRConstant.EnemyRotation.eulerAngles.x, 0f, 0f ) );

			var effect = recycleManager.GetSkillEffect( DRObjectRecycleManager.SkillEffectID.FeverReceive );
			effect.Setup( timeGroup, ctrl.transform, ctrl.transform.position, rot );
			effect.SetLayer( layer );
			effect.SetParticleStartSize( GetEffectSize( ctrl.EnemyUnitData.Size ) );
			effect.Play( false );

			if ( IsStaticSkill )
			{
				ctrl.IsIgnoreTimeScale = true;
				SetLayer( ctrl.ModelTrans, true );
			}
		}
	}

	// 加算スタックを先に作る
	private void SetAddSpeed()
	{
		DREnemyManager manager = DREnemyManager.Inst;
		// This adds to the manager's running total, so repeated casts stack. A coop parent adds
		// base plus factor times the current coop member count: for example, base 0.2, factor 0.1
		// and 3 members add 0.5. Any other caster adds AmountChainless.
		manager.SpeedUpSkillAddValue += SkillUser.IsCoopParent ? SkillSpeedUpData.AmountChainBase.Value + SkillSpeedUpData.AmountChainFactor.Value * manager.GetNowCoopMemberCount() : SkillSpeedUpData.AmountChainless;
	}

	// アイテムドロップの瞬間
	protected override void Take()
	{
		var phase = DRPhaseManager.Inst.NowPhase;
		// TIMEOVER後、CONTINUE中にスキル発動しない。
		if ( phase != DRConstant.PhaseType.Deadline
			&& phase != DRConstant.PhaseType.Continue )
		{
			CreateReceiveEffect();
			PlaySkillTargetAnim( DRConstant.AnimType.SkillInfluencePositive, false );
			SetAddSpeed();
			DREnemyManager.Inst.CheckWaveMove( false );
		}
		// These steps run in every phase, so the skill still reaches its end state even when the
		// speed-up is skipped.
		ItemDropCancel();
		SetWaitTime( WaitType.SkillEnd );
		ActTime = 0.0f;
		State = SkillEndState;
	}

	#endregion

	#region 初期化

	// スキル演出の時間帯
	private enum WaitType
	{
		InStartAnim,	// 攻撃アニメーション開始
		InReceiveEffect,// 受信エフェクト中
		SkillEnd,		// スキル終了
	}

	// 時間設定
	private void SetWaitTime( WaitType type )
	{
		switch ( type )
		{
			case WaitType.InStartAnim:
				WaitTime = 0.5f;
				break;

			case WaitType.InReceiveEffect:
				WaitTime = 1.0f;
				break;

			case WaitType.SkillEnd:
				// The end wait is 1.5 s for a static skill and 0.7 s otherwise.
				WaitTime = IsStaticSkill ? 1.5f : 0.7f;
				break;
		}
	}

	public override void Setting( DRData.DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase user, bool isStatic )
	{
		base.Setting( skill, user, isStatic );
		SkillSpeedUpData = skill as DRData.DRDataActiveSkillActionEnemySpeedUp;
	}

	public override void Initialize( bool isResume = false )
	{
		// Targets are fixed here rather than in Take, so lesser enemies that appear during the 1.5
		// s of send and receive waits are not included.
		SelectTarget();
		PlayAnimation();
		SetWaitTime( WaitType.InStartAnim );
	}

	#endregion
}
