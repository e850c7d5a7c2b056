/*
 * Holds an enemy skill's wind-up as a short state machine: it plays the user's support animation,
 * waits for its length, then destroys itself, and OnDestroy undoes what Initialize set up. For
 * SpecialAttack skills, Initialize stops player-side time, marks the skill static, and moves
 * layers and UI panels so the user stands out. It also adds a gray filter unless the skill is a
 * counter. Update removes or reapplies that layer setup as DRTime pauses and resumes, tracked by
 * LayerSwitch. Setting must come before Initialize, which reads the skill data back from the base.
 */
using System;
using UnityEngine;

/// <summary>
/// Enemy skill prev action.
/// </summary>
public class DREnemySkillPrevAction : DREnemySkillBase
{
	/// <summary>
	/// グレーのフィルター
	/// </summary>
	[SerializeField]
	private	UnityEngine.GameObject	RefGrayFilterPf					= null;

	/// <summary>
	/// 発動したスキルの情報
	/// </summary>
	private DRData.DRDataActiveSkillActionEnemy		UseSkillData;

	/// <summary>
	/// グレーフィルターのユニティオブジェクト
	/// </summary>
	private UnityEngine.GameObject					GrayFilterObj								= null;
	private TweenAlpha								TwAlpha										= null;

	/// <summary>
	/// 効果の状態
	/// </summary>
	private enum EActionState
	{
		/// <summary>
		/// スキル開始時.
		/// </summary>
		BeginState,
		/// <summary>
		/// スキル発動時.
		/// </summary>
		ActiveState,
		/// <summary>
		/// スキル終了.
		/// </summary>
		EndState,
	}
	/// <summary>
	/// 効果の状態
	/// </summary>
	private EActionState							ActState					= EActionState.BeginState;

	/// <summary>
	/// プレイヤーキャラのレイヤー変更を検出する
	/// </summary>
	private bool									LayerSwitch;

	private void Update()
	{
		if( DRTime.Paused ) {
			// This toggle runs before the blocking checks below, so the layers follow the pause
			// state even while another static skill holds the game.
			if( LayerSwitch && IsStaticSkill ) {
				SetLayer( false );
				LayerSwitch		= false;
			}
		} else {
			if( !LayerSwitch && IsStaticSkill ) {
				SetLayer( true );
				LayerSwitch		= true;
			}
		}

		if( IsOtherStaticSkill ) {
			return;
		}

		// ゲームが止められているか
		if( DRPlayerManager.Inst.PauseActiveTime ) {
			return;
		}

		// スキルの発動元が死亡したならスキルを終了させる
		if( IsDeadSkillUser ) {
			ActState = EActionState.EndState;
		}

		// ゲームが動いているか
		if( !DRPlayerManager.Inst.PauseActiveTime &&
			DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active &&
			DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Deadline &&
			DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Continue ) {
			// 経過時間を加算
			ActTime		+= DeltaTime;
		}

		// スキルがキャンセルされていないときの処理
		switch( ActState ) {
		case EActionState.BeginState:
			// アクティブスキルが null ならスキル発動を終了させる
			if( SkillUser.UseSkill == null ) {
				ActState = EActionState.EndState;
				return;
			}

			// 待機時間を過ぎたら
			if( ActTime >= WaitTime ) {
				PlayAnimation();

				// 経過時間をリセット
				ActTime		= 0.0f;
				ActState	= EActionState.ActiveState;
			}
			break;
		case EActionState.ActiveState:
			// アクティブスキルが null ならスキル発動を終了させる
			if( SkillUser.UseSkill == null ) {
				ActState = EActionState.EndState;
				return;
			}

			// 待機時間を過ぎたら
			if( ActTime >= WaitTime ) {
				// 経過時間をリセット
				ActTime				= 0.0f;

				ActState			= EActionState.EndState;
			}
			break;
		case EActionState.EndState:
			// Cleanup lives in OnDestroy, so every exit path, including the dead-user and
			// null-skill ones, restores time and layers.
			UnityEngine.Object.Destroy( gameObject );
			break;
		}
	}

	private void OnDestroy()
	{
		// down
		SetColliderEnable( false );
		// Only a static skill changed the time scale, the flags and the slider, so only then are
		// they restored.
		if( IsStaticSkill ) {
			SetTimeStop( false );
			DREnemyManager.Inst.IsUseStaticSkill = false;
			DREnemyManager.Inst.SkillTimeStopMode = DRConstant.EnemySkillTimeStopMode.None;
			DRPlayerManager.Inst.RefActiveSliderCtrl.Show( true );
		}
		// black out
		if( GrayFilterObj != null ) {
			// Swapping from and to and replaying fades the filter back out, and the object is
			// destroyed after 2 seconds.
			float	fromAlpha	= TwAlpha.from;
			TwAlpha.from		= TwAlpha.to;
			TwAlpha.to			= fromAlpha;
			TwAlpha.ResetToBeginning();
			TwAlpha.Play( true );
			UnityEngine.Object.Destroy( GrayFilterObj, 2.0f );
		}
	}

	/// <summary>
	/// スキルの動きを設定.
	/// </summary>
	private void PlayAnimation()
	{
		// Only SpecialAttack plays an animation; other types leave WaitTime at 0.
		if( UseSkillData.Type == DRData.EEnemySkillType.SpecialAttack ) {
			DRConstant.AnimType		animType	= DRConstant.AnimType.SkillActionSupport;
			PlaySkillUserAnim( animType, true, -1 );
			// アニメーションの再生時間を WaitTime に代入
			WaitTime	= SkillUser.AnimCtrl.RefAnim[ SkillUser.AnimCtrl.NowAnimName ].length;
		}
	}

	/// <summary>
	/// モノクロの画面をレイヤー2Dデフォルトカメラに作成
	/// </summary>
	private void CreateGrayFilter()
	{
		GrayFilterObj	= DRUtility.Instantiate( RefGrayFilterPf, DRBattleUtility.Inst.RefTemp2DMiddleObj.transform);
		TwAlpha			= GrayFilterObj.GetComponent<TweenAlpha>();
		TwAlpha.Play( true );
	}

	/// <summary>
	/// コライダーを設定
	/// </summary>
	/// <param name="isEnable"></param>
	private void SetColliderEnable( bool isEnable )
	{
		if( transform.parent.collider == null ) {
			return;
		}

		transform.parent.collider.enabled	= isEnable;
	}

	/// <summary>
	/// プレイヤーの動きを止める, エネミーの動きは止まらない
	/// </summary>
	/// <param name="spd">Spd.</param>
	private void SetTimeStop( float spd, DRConstant.EnemySkillTimeStopMode stopMode )
	{
		// EnemyUnit is not in this list, so enemies keep moving while the player side freezes.
		DRTime.SetTimeScale( DRTime.Group.PlayerShot,	spd );
		DRTime.SetTimeScale( DRTime.Group.PlayerUnit,	spd );
		DRTime.SetTimeScale( DRTime.Group.EnemyShot,	spd );
		DRTime.SetTimeScale( DRTime.Group.Item,			spd );
		DRTime.SetTimeScale( DRTime.Group.Other,		spd );
		DREnemyManager.Inst.SkillTimeStopMode = stopMode;
		SetLayer( stopMode != DRConstant.EnemySkillTimeStopMode.None );
	}

	/// <summary>
	/// バトルの時間停止. false だと元に戻す.
	/// エネミーが扱うスキル用なので、プレイヤーのモデルのレイヤーも変更する
	/// </summary>
	/// <param name="isStop">If set to <c>true</c> is stop.</param>
	private void SetTimeStop( bool isStop )
	{
		float				saveTimeScale	= isStop ? 0.0f : 1.0f;

		// 時間停止解除処理
		if( isStop == false ) {
			SetTimeStop( 1.0f, DRConstant.EnemySkillTimeStopMode.None );
			return;
		}

		// スキル効果
		if( UseSkillData.Type == DRData.EEnemySkillType.SpecialAttack ) {
			Debug.Log( "DREnemySkillPrevAction SetTimeStop" );
			IsStaticSkill = true;
			SetTimeStop( saveTimeScale, DRConstant.EnemySkillTimeStopMode.SpecialAtk );

			// Counter skills stop time without the gray filter.
			if( isStop && !IsCounter ) {
				CreateGrayFilter();
			}

			return;
		}
	}

	/// <summary>
	/// 汎用的なレイヤー変更方式
	/// </summary>
	/// <param name="isStop">時間停止するときはtrue</param>
	private void SetLayer( bool isStop )
	{
		DRBattleUtility				battleUtility	= DRBattleUtility.Inst;

		DREnemyManager				enemyMng		= DREnemyManager.Inst;
		// Stopping moves the unfocused enemy skill icons from the 2D middle panel to the 2D
		// default panel. Restoring swaps the panel pair and uses the skill counters parent.
		UIPanel						fromPanel		= ( isStop ? battleUtility.Ref2DMiddleUIPanel : battleUtility.Ref2DDefaultUIPanel  );
		UIPanel						toPanel			= ( isStop ? battleUtility.Ref2DDefaultUIPanel : battleUtility.Ref2DMiddleUIPanel  );
		UnityEngine.Transform		fromParent		= ( isStop ? battleUtility.RefTemp2DDefaultObj.transform : enemyMng.RefSkillCountersParentTrans );

		DRBattleUtility.Inst.SwitchUnfocusedEnemySkillIconLayer( SkillUser, fromParent, fromPanel, toPanel );

		// 各インスタンスのTimeScaleの影響を無視 NowWaveEnemy
		if( isStop ) {
			SkillUser.IsIgnoreTimeScale = true;
			SetLayer( SkillUser.ModelTrans, true );
			// 遮蔽物よりシールドスキルのアイコンを非表示にする
			DRShieldSkillManager.Inst.SetLayerEnemyIcon( false );
			// 遮蔽物よりスキルゲージをマイフレームの前面に描画するように設定
			if( SkillUser.SkillIconAnim != null && ( SkillUser.SkillIconAnim as MonoBehaviour ).gameObject.activeSelf ) {
				SkillUser.SkillIconAnim.SetLayer( DRBattleUtility.Inst.RefTemp2DForegroundObj.transform, DRBattleUtility.Inst.Ref2DMiddleUIPanel, DRBattleUtility.Inst.Ref2DForegroundUIPanel );
			}
		} else {
			// 遮蔽物よりスキルゲージをマイフレームの前面に移動
			foreach( DREnemyManager.EnemyCtrlInfo data in enemyMng.WaveInfo.AppearedInfos ) {
				if( data == null ||
					data.Ctrl == null ) {
					continue;
				}

				data.Ctrl.IsIgnoreTimeScale = false;
				SetLayer( data.Ctrl.ModelTrans, false );
				if( data.Ctrl.SpAttackAuraEffectObj != null ) {
					data.Ctrl.SpAttackAuraEffectObj.SetLayer( DRConstant.Layer3DMiddle );
				}
			}
			// Escaped enemies get the same time-scale and model-layer restore, and their icons
			// move between the same panels as the unfocused ones.
			for( int i = 0;i < enemyMng.WaveInfo.EscapeInfos.Count;i++ ) {
				DREnemyCtrlBase		ctrl	= enemyMng.WaveInfo.EscapeInfos[ i ];
				// Escaped enemies get the same restore; their SkillIconAnim may be
				// null.
				ctrl.IsIgnoreTimeScale	= false;
				if( ctrl.SkillIconAnim != null ) {
					ctrl.SkillIconAnim.SetLayer( fromParent, fromPanel, toPanel );
				}
				SetLayer( ctrl.ModelTrans, false );
			}
			if( SkillUser.SkillIconAnim != null && ( SkillUser.SkillIconAnim as MonoBehaviour ).gameObject.activeSelf ) {
				SkillUser.SkillIconAnim.SetLayer( enemyMng.RefSkillCountersParentTrans, DRBattleUtility.Inst.Ref2DForegroundUIPanel, DRBattleUtility.Inst.Ref2DMiddleUIPanel );
			}
		}
	}

	/// <summary>
	/// エフェクトの制作及び配置
	/// </summary>
	private void CreateEffect()
	{
	}

	public void Setting( DRData.DRDataActiveSkillEnemy	activeSkill, DRCharacterCtrlBase user )
	{
		// activeSkill must not be null. Only its Action part is passed on as the base's skill
		// data, together with the flag false.
		DRData.DRDataActiveSkillActionEnemy	useSkillData	= activeSkill.Action;
		base.Setting( useSkillData, user, false );
	}

	/// <summary>
	/// サスペンドからの再開操作
	/// </summary>
	public override void Initialize( bool isResume = false )
	{
		// UseSkillData is read back from the base, so Setting must already have run; SetTimeStop
		// below depends on it.
		UseSkillData	= SkillData;

		WaitTime		= 0.0f;
		ActState		= EActionState.BeginState;

		// グレーフィルターはサスペンドからの再開時には作成しない
		// レイヤー変更はサスペンドからの再開時に行わないようにする
		// WebAPIがよぶときは行わない。
		if( !SkillUser.IsResumeSkillIconAmountPro ) {
			SetTimeStop( true );
			DREnemyManager.Inst.IsUseStaticSkill	= IsStaticSkill;
			DRPlayerManager.Inst.RefActiveSliderCtrl.Show( false );
		}

		// サスペンドからの再開時にエネミーのスキル使用レイヤー調整
		LayerSwitch		= true;

		// コライダーを有効化
		SetColliderEnable( true );
		CreateEffect();
	}
}
