/*
 * Runs a shot that slows enemies rather than firing bullets. Initialization always enters the
 * Always state, which reads the bullet-time data, creates a BulletTime object under the shot
 * parent and switches bullet time on unless touch control holds it off; touch input then toggles
 * it. SetBulletTimeEnable is the one switch for the shared enemy speed rate, the start, loop and
 * coerce effects, the player model's layer and the sound, and it ignores requests for the state it
 * already holds. OnDisable moves to Finished and switches bullet time off.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

public class DRBulletTimeCtrl : DRShotCtrl {

	const string GameObjectName = "BulletTime";
	/// <summary>
	/// Read from GunData.Shot on entering Always and again on disable; its SlowDown becomes the
	/// enemy speed rate while bullet time is on.
	/// </summary>
	private DRData.DRDataShotBulletTime _shotData = null;
	DRRecycleEffect _startEffect;
	DRRecycleEffect _loopEffect;
	DRRecycleEffect _coerceEffect;
	GameObject _gameObject;
	/// <summary>
	/// Mirrors the last applied state so SetBulletTimeEnable can skip repeated requests;
	/// Always.Enter resets it to false so that a request for true then applies.
	/// </summary>
	bool isBulletTimeEnable = false;
	/// <summary>
	/// When true, switching off leaves the shared enemy speed rate as it is instead of putting it
	/// back to 1.
	/// </summary>
	bool isMultiBulletTimeShot;

	public DRBulletTimeCtrl( bool isMultiBulletTimeShot ) {
		this.isMultiBulletTimeShot = isMultiBulletTimeShot;
	}

	public override void Update() {
		base.Update();
	}

	public override void OnDisable() {
		// Moves to Finished first, then forces bullet time off; if it is already off, the call
		// returns at once.
		StateMachine.ChangeShotState(StateList[1]);
		_shotData = GunData.Shot as DRData.DRDataShotBulletTime;
		SetBulletTimeEnable(false);
	}
	
	protected override void InitializeStateMachine() {

			if (StateMachine == null) {
				StateMachine = new DRShotStateMachine(this);
				 StateMachine.IsAutoStateChange = true;
				StateList = new List<DRState<DRShotCtrl>>();
				StateList.Add( new DRAlways() );
				StateList.Add( new DRFinished()   );
			}

			// Always is entered on every initialization, even when the machine already existed, so
			// each one creates a new BulletTime object and re-evaluates the enable state.
			StateMachine.ChangeState( StateList[0] );	//発射開始
	}

	private class DRAlways : DRState<DRShotCtrl> {
		public DRAlways() : base((int)(DRConstant.ShotTapStateType.Always), "Always") {}

		public override void Enter(DRShotCtrl owner) {
			base.Enter(owner);

			DRBulletTimeCtrl ctrl = owner as DRBulletTimeCtrl;
			ctrl._shotData = ctrl.GunData.Shot as DRData.DRDataShotBulletTime;
			
			ctrl._gameObject = new GameObject( GameObjectName );
			ctrl._gameObject.transform.parent = DRBattleUtility.Inst.RefShotParentTrans;

			ctrl.isBulletTimeEnable = false;
			// Bullet time starts at once when touch control is off, or when it is on and the touch
			// is already active.
			ctrl.SetBulletTimeEnable(!ctrl.IsEnableTouchControl || ctrl.IsActiveOnTouch);
		}
		
		public override void Update(DRShotCtrl owner) {
			base.Update(owner);
		}

		public override void Exit(DRShotCtrl owner) {
			base.Exit(owner);
			if (DREnemyManager.Inst != null) {
				// Leaving Always restores normal enemy speed whatever isMultiBulletTimeShot says;
				// the null check covers the manager being gone.
				DREnemyManager.Inst.SpeedRateByBulletTime = 1.0f;
			}
		}
	}

	private class DRFinished : DRState<DRShotCtrl> {
		public DRFinished() : base((int)(DRConstant.ShotTapStateType.Finished), "Finish") {}
		
		public override void Enter(DRShotCtrl owner) {
			base.Enter(owner);
		}
		
		public override void Update(DRShotCtrl owner) {
			base.Update(owner);
		}
		
		public override void Exit(DRShotCtrl owner) {
			base.Exit(owner);
		}
	}

	protected override void PlayInputActon( bool IsInput ) {
		// Each input event maps to the touch-control flag; repeats are absorbed by the early
		// return in SetBulletTimeEnable.
		SetBulletTimeEnable(!IsDisableShotByTouchControl);
	}

	public void SetBulletTimeEnable( bool IsEnable ) {
		
		if(isBulletTimeEnable == IsEnable)
		{
			return;
		}
		if (IsEnable) {

			// SlowDown goes straight into the shared rate, so a value of 0.5 is what enemies read
			// while this is on; _shotData and the enemy manager must already be set.
			DREnemyManager.Inst.SpeedRateByBulletTime = _shotData.SlowDown;

			// バレットタイム発生エフェクトの表示開始
			Transform player = null;
			// Viewer mode anchors the effects to the dummy object, otherwise to the player; with
			// neither, no effect is spawned.
			if (DRBattleUtility.IsShotViewerMode) {
				player = DRBattleUtility.Inst.DummyObj.transform;
			} else if (PlayerCtrl != null) {
				player = PlayerCtrl.MyTransform;
			}
			if (player != null) {
				// スロー開始時に再生するエフェクト
				_startEffect = DRObjectRecycleManager.Inst.GetBulletTimeEffect( DRData.EShotBulletTimeEffect.Start );
				_startEffect.Setup(DRTime.Group.PlayerShot, player, player.position, player.rotation);
				_startEffect.Play(false);

				// バレットタイム用エフェクト
				_loopEffect = DRObjectRecycleManager.Inst.GetBulletTimeEffect( DRData.EShotBulletTimeEffect.Loop );
				_loopEffect.Setup(DRTime.Group.PlayerShot, player, player.position, player.rotation);
				_loopEffect.Play(false);

				// バレットタイムにプレイヤーが被弾した時に再生するエフェクト
				_coerceEffect = DRObjectRecycleManager.Inst.GetBulletTimeEffect( DRData.EShotBulletTimeEffect.Coerce );
				_coerceEffect.Setup(DRTime.Group.PlayerShot, player, player.position, player.rotation);
				_coerceEffect.Play(false);
			}
			// The coerce effect and the player model share Layer3DMiddle while bullet time lasts;
			// switching off puts the model back on LayerDefault.
			if (_coerceEffect != null) {
				NGUITools.SetLayer(_coerceEffect.Effect, DRConstant.Layer3DMiddle);
			}

			// プレイヤーのレイヤーを一時的に変更
			if (PlayerCtrl != null) {
				DRUtility.SetLayer(PlayerCtrl.ModelTrans, DRConstant.Layer3DMiddle);
			}
			
			// プレイヤーのバレットタイムのSE再生
			if (PlayerCtrl != null) {
				SysGame.Sound.PlaySE("SE_Btl_Field_BulletTime", PlayerCtrl.RefPlayerObj);
			}

		} else {

			// バレットタイムで出ている音を止める
			SysGame.Sound.StopSE("SE_Btl_Field_BulletTime", SysSound.FadeTimeType.None);

			if (_loopEffect != null) {
				_loopEffect.Despawn();
				_loopEffect = null;
			}
			if (_coerceEffect != null) {
				_coerceEffect.Despawn();
				_coerceEffect = null;
			}

			// プレイヤーのレイヤーを戻す
			if (PlayerCtrl != null) {
				DRUtility.SetLayer(PlayerCtrl.ModelTrans, DRConstant.LayerDefault);
			}
			
			if(!isMultiBulletTimeShot)
			{
				DREnemyManager.Inst.SpeedRateByBulletTime = 1;
			}

			
		}
		isBulletTimeEnable = IsEnable;
	}
}
