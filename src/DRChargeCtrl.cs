/*
 * Keeps a charge gauge object for the player and fires stored charge bullets when the charge is
 * released. Entering Always creates a ChargeObject whose DRPlayerCharge component is linked back
 * to this controller and given the gun set from SetChargeData, so that call has to come first.
 * Touch input hides or shows the gauge's loop effect and fires when shots become blocked with a
 * full charge; Fire does the same check for a lever release. UpdateStunned hides the gauge while
 * the player is stunned and shows it again only if touch control is not blocking shots.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRChargeCtrl : DRShotCtrl {
	ChargeObject ChargeObj;
	/// <summary>
	/// Records that the stun hide was applied, so neither UpdateStunned nor PlayInputActon re-shows
	/// the gauge while stunned.
	/// </summary>
	bool IsStunned = false;
	private DRData.DRDataGunSet _gunSet;

	public DRData.DRDataShotCharge ShotData {private set; get;}
	/// <summary>
	/// Fired when the charge reports no step index; null makes ShotChargeBullet do nothing.
	/// </summary>
	public List<DRData.DRDataGun> ChargeBulletGunDataList { get; set;}

	public DRChargeCtrl() {
	}

	public override void OnDisable() {
		base.OnDisable();
		DisableCharge();
	}

	public override void Update() {
		base.Update();
		UpdateStunned();
	}

	protected override void InitializeStateMachine() {
		ShotData = GunData.Shot as DRData.DRDataShotCharge;

		if (StateMachine == null) {
			StateMachine = new DRShotStateMachine(this);
			StateMachine.IsAutoStateChange = true;
			StateList = new List<DRState<DRShotCtrl>>();
			StateList.Add( new DRAlways() );
			StateList.Add( new DRFinished()   );
		}
		StateMachine.ChangeState( StateList[0] );	//発射開始
	}

	public class ChargeObject {
		public GameObject PlayerChargeGameObj;
		public DRPlayerCharge PlayerCharge;
	}

	// ゲームオブジェクトの作成
	GameObject CreateChargeObject() {
		GameObject chargeObject = new GameObject("Shot");
		chargeObject.transform.parent = DRBattleUtility.Inst.RefShotParentTrans;
		chargeObject.layer = DRBattleUtility.Inst.RefShotParentTrans.gameObject.layer;
		// Placed at the player's local position under the shot parent, so PlayerCtrl must be set.
		chargeObject.transform.localPosition = PlayerCtrl.PlayerObjTrans.localPosition;
		return chargeObject;
	}
	
	// チャージの作成	
	void CreateCharge() {
		ChargeObj = new ChargeObject();
		ChargeObj.PlayerChargeGameObj = CreateChargeObject();
		ChargeObj.PlayerCharge = ChargeObj.PlayerChargeGameObj.AddComponent<DRPlayerCharge>();
		ChargeObj.PlayerCharge.ChargeCtrl = this;
		// Init receives _gunSet, so SetChargeData must have run before CreateCharge.
		ChargeObj.PlayerCharge.Init(PlayerCtrl, GunData, _gunSet);
		ChargeObj.PlayerCharge.CreateLoopEffect();
	}

	private class DRAlways : DRState<DRShotCtrl> {
		public DRAlways() : base((int)(DRConstant.ShotTapStateType.Always), "Always") {}
		
		public override void Enter(DRShotCtrl owner) {
			base.Enter(owner);

			DRChargeCtrl ctrl = CastCtrl(owner);
			
			ctrl.ShotData = ctrl.GunData.Shot as DRData.DRDataShotCharge;
			ctrl.CreateCharge();
		}
		
		public override void Update(DRShotCtrl owner) {
			base.Update(owner);
			DRChargeCtrl ctrl = CastCtrl(owner);
			if(ctrl == null) {
				return;
			}
		}
		
		public override void Exit(DRShotCtrl owner) {
			base.Exit(owner);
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

	// DRShotCtrlからキャストする
	static DRChargeCtrl CastCtrl(DRShotCtrl ctrl) {
		return ctrl as DRChargeCtrl;
	}

	void DisableCharge() {
		if(ChargeObj.PlayerChargeGameObj != null) {
			// Destroying the game object also removes the DRPlayerCharge component on it.
			GameObject.Destroy(ChargeObj.PlayerChargeGameObj);
		}
	}

	protected override void PlayInputActon( bool IsInput ) {

		// Input is ignored while game time is paused, so a release during a pause fires nothing.
		if (DRTime.Paused) {
			return;
		}

		// When touch control blocks shots, a full charge is fired first and the gauge is hidden
		// either way; otherwise it is shown unless the player is stunned.
		if( IsDisableShotByTouchControl ) {
			if( ChargeObj.PlayerCharge.IsCharged ) {
				ShotChargeBullet();
			}

			SetVisible( false );

		} else {
			if( !IsStunned ) {
				SetVisible( true );
			}
		}
	} 

	// チャージA参照ならば1拡散A、チャージB参照ならば1拡散B
	void ShotChargeBullet() {

		if( ChargeBulletGunDataList == null ) {
			return;
		}

		int selectStepIndex = ChargeObj.PlayerCharge.GetStepIndex();
		// A non-negative step index picks one gun from GunList3, e.g. index 1 fires only
		// GunList3[1]; a negative index fires every gun in ChargeBulletGunDataList.
		List<DRData.DRDataGun> gunDataList = (selectStepIndex >= 0) ? new List<DRData.DRDataGun>{ _gunSet.GunList3[selectStepIndex] } : ChargeBulletGunDataList;
		for( int i = 0; i < gunDataList.Count; ++i ) {

			//1.ゲームオブジェクトの作成
			GameObject shotObject = new GameObject("Shot");
			shotObject.transform.parent = DRBattleUtility.Inst.RefShotParentTrans;

			DRData.DRDataGun gunDataNow = gunDataList[i];
			Vector3 localPosition = DRBattleUtility.Inst.CalcCharacterShootPosition( PlayerCtrl, gunDataNow );
			// The horizontal position comes from the per-gun shoot position, but the height is
			// forced to the shared shot height.
			localPosition.y = DRConstant.BattleShotHeight;
			shotObject.transform.localPosition = localPosition;

			DRPlayerNormalShot playerShot = shotObject.AddComponent<DRPlayerNormalShot>();
			playerShot.Init(PlayerCtrl, gunDataNow);
			// Marked as not a normal shot before it is registered with the collision manager.
			playerShot.IsNormalShot = false;

			//2.DRCollisionManagerへの参照を持つ
			DRCollisionManager.Inst.AddPlayerShot( playerShot, gunDataNow.Shot.Type );
		}
	}

	//スタンしている時は弾が撃てないようにする
	void UpdateStunned() {
		
		// Each branch acts only on a change of stun state, so SetVisible runs once per transition
		// and not every frame; the bool cast is Unity's destroyed-object check.
		if( !IsStunned && (bool)PlayerCtrl && PlayerCtrl.GetIsStunned() ) {
			SetVisible( false );
			IsStunned = true;
		}
		
		if( IsStunned && (bool)PlayerCtrl && !PlayerCtrl.GetIsStunned() ) {
			if( !IsDisableShotByTouchControl ) {
				SetVisible( true );
			}
			IsStunned = false;
		}
	}

	//レバー離す時に撃つ
	public override void Fire() {
		if( ChargeObj.PlayerCharge.IsCharged ) {
			ShotChargeBullet();
		}
	}

	void SetVisible( bool IsVisible ) {

		if( ChargeObj == null ) {
			return;
		}

		if( IsVisible ) {
			if( ChargeObj.PlayerCharge != null ) {
				// Showing with a live component restarts the loop effect by despawning first;
				// without one the whole charge object is rebuilt.
				ChargeObj.PlayerCharge.DespawnEffect();
				ChargeObj.PlayerCharge.CreateLoopEffect();
			} else {
				CreateCharge();
			}
		} else {
			if (ChargeObj.PlayerCharge) {
				ChargeObj.PlayerCharge.StopLoopEffect();
			}
		}
	}

	public void SetChargeData( DRData.DRDataGunSet gunSet ) {
		_gunSet = gunSet;
	}
}
