/*
 * Runs one enemy penalty skill as a timed three-step state machine driven by Update: play the
 * user's animation and apply the penalty, then show the description, then restore and destroy
 * itself. Applying the penalty writes which players it reaches into the shared PenaltyTarget array
 * and mirrors that array into icons. It also starts or removes the venom object, shows the name
 * label, plays an effect, and stops the player-side time groups behind a gray filter. Setting must
 * run first so PenaltySkill is set, and Initialize(true) reapplies only the lasting penalty parts
 * after a resume.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// エネミーの妨害スキルの基礎クラス. <c>SpecialSkillPenalty</c>にもたせるスクリプト.
/// </summary>
public class DREnemySkillPenalty : DREnemySkillBase
{
	/// <summary>
	/// Name label.
	/// </summary>
	[SerializeField]
	private	UnityEngine.GameObject	RefNameLabelPf	= null;
	/// <summary>
	/// Description label.
	/// </summary>
	[SerializeField]
	private	UnityEngine.GameObject	RefDescriptionLabelPf	= null;
	/// <summary>
	/// Gray filter.
	/// </summary>
	[SerializeField]
	private UnityEngine.GameObject	RefGrayFilterPf		= null;
	private UnityEngine.GameObject	GrayFilterObj		= null;
	private TweenAlpha				TwAlpha				= null;

	/// <summary>
	/// 発動した妨害スキルの情報
	/// </summary>
	private DRData.DRDataEnemyPenaltySkill	PenaltySkill;

	/// <summary>
	/// 妨害スキルの状態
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
	/// 妨害スキルの状態
	/// </summary>
	private EActionState	ActState	= EActionState.BeginState;

	private void Update()
	{
		// On frames held by another static skill, a pause or a pending element change, ActTime
		// does not advance and the state does not change.
		if( IsOtherStaticSkill ) {
			return;
		}

		// ゲームが止められているか
		if( DRPlayerManager.Inst.PauseActiveTime ) {
			return;
		}

		if( DREnemyManager.Inst.InvocationElementChangeCount > 0 ) {
			return;
		}

		// ゲームが動いているか
		if( !DRPlayerManager.Inst.PauseActiveTime &&
			DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active &&
			DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Deadline &&
			DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Continue ) {
			// 経過時間を加算
			ActTime		+= DeltaTime;
		}

		// ActTime only advances in the Active phase. With WaitTime at 0 after Initialize, the
		// Begin step still fires on its first unblocked frame.
		switch( ActState ) {
		case EActionState.BeginState:
			// 待機時間を過ぎたら
			if( ActTime >= WaitTime ) {
				PlayAnimation();
				ActivatePenalty();

				// 経過時間をリセット
				ActTime		= 0.0f;
				// This overwrites the animation length that PlayAnimation just stored, so the
				// description follows the name label after one second of ActTime.
				WaitTime	= 1.0f;	// 妨害の説明文出現までの待機時間
				ActState	= EActionState.ActiveState;

				// プレイヤーのアクティブスキルスライダーを非表示にする
				DRPlayerManager.Inst.RefActiveSliderCtrl.Show( false );
			}
			break;
		case EActionState.ActiveState:
			// 待機時間を過ぎたら
			if( ActTime >= WaitTime ) {
				CreateSkillDescriptionLabel();

				// 経過時間をリセット
				ActTime				= 0.0f;
				WaitTime			= 1.5f;	// 妨害の効果が終了するまでの待機時間

				ActState			= EActionState.EndState;
			}
			break;
		case EActionState.EndState:
			if( ActTime >= WaitTime ) {
				DRPlayerManager.Inst.RefActiveSliderCtrl.Show( true );
				// down
				SetColliderEnable( false );
				// black out
				if( GrayFilterObj != null ) {
					// Swapping from and to and replaying the tween fades the gray filter back out
					// along the same curve. Destroying it after 2 seconds gives the fade time to
					// finish.
					float flamTest = TwAlpha.from;
					TwAlpha.from = TwAlpha.to;
					TwAlpha.to = flamTest;
					TwAlpha.ResetToBeginning();
					TwAlpha.Play( true );
					UnityEngine.Object.Destroy( GrayFilterObj, 2.0f );
				}
				// Clearing the mode, the time stop and IsUseStaticSkill before self-destruction
				// lets the venom controller, which checks IsUseStaticSkill, resume its updates.
				DREnemyManager.Inst.SkillTimeStopMode	= DRConstant.EnemySkillTimeStopMode.None;
				SetTimeStop( false );
				DREnemyManager.Inst.IsUseStaticSkill	= false;
				// 自殺
				UnityEngine.Object.Destroy( gameObject );
			}
			break;
		}
	}

	/// <summary>
	/// スキルの動きを設定.
	/// </summary>
	private void PlayAnimation()
	{
		SysGame.Sound.PlayVoiceEnemy( DRData.EVoiceType.EnemySkill, "VO_Enm_Skill", SkillUser.RefModelObject, SkillUser.EnemyUnitData, SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder );
		DRConstant.AnimType	animType = DRConstant.AnimType.SkillActionSupport;
		PlaySkillUserAnim( animType, true, -1 );
		// アニメーションの再生時間を WaitTime に代入
		WaitTime	= SkillUser.AnimCtrl.RefAnim[ SkillUser.AnimCtrl.NowAnimName ].length;
	}

	/// <summary>
	/// モノクロの画面をレイヤー2Dデフォルトカメラに作成
	/// </summary>
	private void CreateGrayFilter()
	{
		GrayFilterObj	= DRUtility.Instantiate( RefGrayFilterPf, DRBattleUtility.Inst.RefTemp2DMiddleObj.transform );
		TwAlpha			= GrayFilterObj.GetComponent<TweenAlpha>();
		TwAlpha.Play( true );
	}

	/// <summary>
	/// コライダーを設定
	/// </summary>
	/// <param name="isEnable"></param>
	private void SetColliderEnable( bool isEnable )
	{
		// Returns early when the parent carries no collider. The parent itself must exist.
		if( transform.parent.collider == null ) {
			return;
		}

		transform.parent.collider.enabled	= isEnable;
	}

	/// <summary>
	/// プレイヤーの動きを止める, エネミーの動きは止まらない
	/// プレイヤーのモデルをレイヤー変更
	/// </summary>
	/// <param name="spd">Spd.</param>
	private void SetTimeStop( float spd, DRConstant.EnemySkillTimeStopMode stopMode )
	{
		// The player groups plus EnemyShot, Item and Other all get the same scale. EnemyUnit is
		// not in the list, so enemies keep moving. Any mode other than None also moves models to
		// the stop layers through SetLayer.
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
		// Restoring goes straight to scale 1 with mode None. Stopping uses scale 0 with mode
		// SpecialAtk and then creates a new gray filter object each time.
		float saveTimeScale	= isStop ? 0.0f : 1.0f;

		// 時間停止解除処理
		if( isStop == false ) {
			SetTimeStop( 1.0f, DRConstant.EnemySkillTimeStopMode.None );
			return;
		}

		SetTimeStop( saveTimeScale, DRConstant.EnemySkillTimeStopMode.SpecialAtk );

		if( isStop ) {
			CreateGrayFilter();
		}
	}

	/// <summary>
	/// 汎用的なレイヤー変更方式
	/// </summary>
	/// <param name="isStop">時間停止するときはtrue</param>
	private void SetLayer( bool isStop )
	{
		// Stopping changes only the skill user. Restoring walks every appeared enemy, skipping
		// null entries, and returns each one to normal time scale, model layer and HP slider
		// layer.
		if( isStop ) {
			SkillUser.IsIgnoreTimeScale = true;
			DRUtility.SetLayer( SkillUser.HpSlider.transform, DRConstant.Layer.EnemyUIOn2DMiddle );
			SetLayer( SkillUser.ModelTrans, true );
		} else {
			// 各インスタンスのTimeScaleの影響を無視 NowWaveEnemy
			List<DREnemyManager.EnemyCtrlInfo> betweenEnemies	= DREnemyManager.Inst.WaveInfo.AppearedInfos;
			foreach( DREnemyManager.EnemyCtrlInfo data in betweenEnemies ) {
				if( data == null ||
					data.Ctrl == null ) {
					continue;
				}
				data.Ctrl.IsIgnoreTimeScale	= false;
				SetLayer( data.Ctrl.ModelTrans, false );

				// 遮蔽物よりスキルゲージをマイフレームの前面に描画するように設定
				DRUtility.SetLayer( data.Ctrl.HpSlider.transform, DRConstant.Layer.EnemyUI );
			}
		}
	}

	/// <summary>
	/// Activates the penalty.
	/// </summary>
	private void ActivatePenalty()
	{
		// target
		SelectTarget();
		// SelectTarget must run first, because CreatePenaltyIcon reads the PenaltyTarget flags
		// that SelectTarget writes.
		CreatePenaltyIcon();
		// player
		DRPlayerManager.Inst.RefPlayerLevelLabelCtrl.StartLevelLabelSwich();
		// venom
		if( PenaltySkill.PenaltyType == DRData.EPenaltyType.Venom ) {
			DRPlayerPenaltyManager.Inst.CreateVenomObject( PenaltySkill );
		} else {
			DRPlayerPenaltyManager.Inst.DestroyVenomObject();
		}
		// SkillName
		CreateSkillNameLabel();

		SysGame.Sound.PlaySE( "SE_Btl_Skill_Penalty_Start", SkillUser.RefModelObject, 0.0f);
		DRTime.Group?	group		= DRTime.Group.EnemyUnit;
		// Counter skills pass a null group, so the effect is not tied to the EnemyUnit time group.
		if( SkillUser.IsUseCounterSkill ) {
			group = null;
		}
		DRRecycleEffect	effect		= DRObjectRecycleManager.Inst.GetSkillEffect( DRObjectRecycleManager.SkillEffectID.EnemyElementChange );
		// Using 360 minus the enemy's X tilt undoes that tilt; for example, a 30 degree tilt gives
		// 330.
		effect.Setup( group, SkillUser.MyTransform, SkillUser.MyTransform.position, UnityEngine.Quaternion.Euler( new UnityEngine.Vector3( (360.0f - DRConstant.EnemyRotation.eulerAngles.x), 0.0f, 0.0f ) ) );
		effect.SetLayer( DRConstant.Layer3DForeground );
		effect.Play();
		// Each particle's start size is multiplied by the enemy-size aura factor; a factor of 1.5
		// turns size 2 into 3.
		float scale = DRUtility.GetEnemySpAttackAuraSize(SkillUser.EnemyUnitData.Size);
		foreach (var particle in effect.ParticleSystems)
		{
			particle.startSize *= scale;
			particle.startColor = DRConstant.NothingColor;
		}

		// The time stop comes after the effect and the name label are set up. It also creates the
		// gray filter and moves the user's model to the stop layers.
		SetTimeStop( true );
		SetColliderEnable( true );
		DREnemyManager.Inst.IsUseStaticSkill = IsStaticSkill;
	}

	private void CreatePenaltyIcon()
	{
		DRPlayerPenaltyManager		penaltyMng	= DRPlayerPenaltyManager.Inst;
		for( int i = 0;i < penaltyMng.PenaltyTarget.Length;i++ ) {
			// Index i is the player slot, so after this loop the icons match PenaltyTarget,
			// including removal of stale icons from an earlier penalty.
			if( penaltyMng.PenaltyTarget[ i ] ) {
				penaltyMng.CreatePlayerPenaltyIcon( i );
			} else {
				penaltyMng.DestroyPenaltyIcon( i );
			}
		}
	}

	/// <summary>
	/// Creates the skill name label.
	/// </summary>
	/// <returns>The skill name label.</returns>
	private void CreateSkillNameLabel()
	{
		UnityEngine.GameObject		objLabel	= Create( DRSkillBase.DrawPlace.Draw2DMiddle, RefNameLabelPf, DRBattleUtility.Inst.RefSkillStartPopParentObj.transform, DRSkillBase.Side.None );
		DREnemySkillNameLabelComponent	comp		= objLabel.GetComponent<DREnemySkillNameLabelComponent>();
		UnityEngine.Transform		labelTrans	= objLabel.transform;
		// Users with a local z below 0 take the upper label column and all others the lower one.
		// For example, the first upper non-counter label sits at y 250.
		labelTrans.localPosition		= new UnityEngine.Vector3( 0.0f, DREnemySkillNameLabelManager.Inst.GetLabelPosY( objLabel, SkillUser.MyTransform.localPosition.z < 0.0f, IsCounter ), 0.0f );
		comp.RefSkillNameLabel.text		= PenaltySkill.Name;
		comp.RefSkillNameLabel.color	= DRConstant.NothingColor;
	}

	/// <summary>
	/// スキルの詳細用ラベルの作成
	/// </summary>
	/// <returns>The skill description label.</returns>
	private void CreateSkillDescriptionLabel()
	{
		UnityEngine.GameObject		objLabel	= Create( DRSkillBase.DrawPlace.Draw2DMiddle, RefDescriptionLabelPf, DRBattleUtility.Inst.RefSkillStartPopParentObj.transform, DRSkillBase.Side.None );
		DREnemySkillDescriptionLabelComponent	comp		= objLabel.GetComponent<DREnemySkillDescriptionLabelComponent>();
		UnityEngine.Transform		labelTrans	= objLabel.transform;
		// Clearing first destroys the name labels. The centre position then claims lower slot 3,
		// which places the description at y 100.
		DREnemySkillNameLabelManager.Inst.ClearAllLabel();
		labelTrans.localPosition					= new UnityEngine.Vector3( 0.0f, DREnemySkillNameLabelManager.Inst.GetCenterPosition( objLabel ), 0.0f );
		// Descriptions store a literal backslash followed by n, and this turns it into a real line
		// break.
		comp.RefSkillDescriptionLabel.text			= PenaltySkill.Description.Replace( "\\n", "\n" );
		comp.RefSkillDescriptionLabel.color			= DRConstant.NothingColor;
	}

	/// <summary>
	/// 対象の選択
	/// </summary>
	private void SelectTarget()
	{

		// A fresh list is built on each call. Null player slots are skipped and leave their
		// PenaltyTarget entry as it was.
		TargetList						= new List<DRCharacterCtrlBase>();
		for( int i = 0;i < DRPlayerManager.Inst.RefPlayerCtrls.Length;i++ ) {
			DRPlayerCtrl	playerCtrl	= DRPlayerManager.Inst.RefPlayerCtrls[ i ];
			if( playerCtrl == null ) {
				continue;
			}

			// サポートスキルで状態異常を防御していないかチェック
			bool			isValid		= !playerCtrl.SupportSkillCtrl.CheckInvalidPenalty( ( int )PenaltySkill.PenaltyType );
			// CheckInvalidPenalty receives the penalty type's integer value and returns true when
			// a support skill blocks it, so isValid is true when the penalty applies.
			DRPlayerPenaltyManager.Inst.PenaltyTarget[ i ]	= isValid;
			if( isValid ) {
				TargetList.Add( playerCtrl );
			}
		}
	}

	/// <summary>
	/// データの設定
	/// </summary>
	public void Setting( DREnemyCtrlBase user, DRData.DRDataEnemyPenaltySkill penaltySkill )
	{
		// The base receives no skill data and the flag true. PenaltySkill must be set here before
		// Update or Initialize(true) reads it.
		base.Setting( null, user, true );
		PenaltySkill		= penaltySkill;
	}

	/// <summary>
	/// サスペンドからの再開操作
	/// </summary>
	public override void	Initialize( bool isResume = false )
	{
		ActTime		= 0.0f;
		WaitTime	= 0.0f;
		ActState	= EActionState.BeginState;

		// サスペンドからの復帰
		if( isResume == true ) {
			// On resume, the lasting effects are rebuilt without the animation, labels, effect or
			// time stop, and the object then destroys itself.
			SelectTarget();
			CreatePenaltyIcon();
			// player
			DRPlayerManager.Inst.RefPlayerLevelLabelCtrl.StartLevelLabelSwich();
			// venom
			if( PenaltySkill.PenaltyType == DRData.EPenaltyType.Venom ) {
				DRPlayerPenaltyManager.Inst.CreateVenomObject( PenaltySkill );
			}
			UnityEngine.Object.Destroy( gameObject );
		}
	}
}
