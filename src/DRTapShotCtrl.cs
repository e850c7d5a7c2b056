/*
 * Fires a player explosion shot wherever the player taps or drags, working through the gun list of
 * the tap shot data. InitializeStateMachine resets the counters, enters the Always state,
 * subscribes the gesture handlers, turns off player collision and puts the active slider into bind
 * mode; OnDisable undoes each of these. Update advances a cooldown timer, and DropBomb fires only
 * once that timer reaches MinWaitTime, choosing the gun from CurrentBurstCount and
 * CurrentFireCount.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRTapShotCtrl : DRShotCtrl {
	#region variables
	private class DRAlways	: DRState<DRShotCtrl> {
		public DRAlways() : base((int)DRConstant.ShotTapStateType.Always, "Always")	{ }
		
		public override void Enter(DRShotCtrl owner) {
			base.Enter(owner);
			DRTapShotCtrl tapCtrl = DRTapShotCtrl.CastCtrl(owner);
			tapCtrl.ShotData = tapCtrl.GunData.Shot as DRData.DRDataShotTap;
		}
		
		public override void Update(DRShotCtrl owner) {
			base.Update(owner);
		}
		
		public override void Exit(DRShotCtrl owner) {
			base.Exit(owner);
		}
	}

	private class DRFinished : DRState<DRShotCtrl> {
		public DRFinished() : base((int)DRConstant.ShotTapStateType.Finished, "Finish") { }
		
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

	public DRData.DRDataShotTap ShotData { get; private set; }
	
	public List<DRData.DRDataGun> GunList { get; private set; }
	
	public bool TapShotOnly { get; set; }

	public int CurrentBurstCount = 0;
	public int CurrentFireCount = 0;

	private float ElapsedTime = 0f;

	#endregion
	
	#region local methods
	public override void OnDisable() {
		base.OnDisable();
		
		Gesture.onTouchDownE -= OnTouchDown;
		Gesture.onMouse1DownE -= OnTouchDown;
		Gesture.onDraggingE -= OnDragging;
		Gesture.onDraggingEndE -= OnDraggingEnd;
		
		PlayerCtrl.IsCollision = true;
		PlayerCtrl.IsTapShot = false;
		
		DRPlayerManager.Inst.RefActiveSliderCtrl.SetBindMode(false);
	}
	
	public override void Update() {
		base.Update();
		
		if(DRTime.Paused) {
			return;
		}
		
		ElapsedTime += DRTime.deltaTime[(int)DRTime.Group.PlayerShot];
		// Capping at MinWaitTime keeps the timer bounded while idle; DropBomb only compares it
		// with that value and resets it to zero on each shot.
		ElapsedTime = Mathf.Min(ElapsedTime, ShotData.MinWaitTime);
	}
	#endregion
	
	#region global methods
	protected override void InitializeStateMachine() {
		ShotData = GunData.Shot as DRData.DRDataShotTap;
		TapShotOnly = false;
		CurrentFireCount = 0;
		CurrentBurstCount = 0;
		ElapsedTime = 0;
		
		PlayerCtrl.IsFirstShotEnd = true;
		
		if(StateMachine == null) {
			StateMachine = new DRShotStateMachine(this);
			StateMachine.IsAutoStateChange = true;
			
			StateList = new List<DRState<DRShotCtrl>>();
			StateList.Add(new DRAlways());
			StateList.Add(new DRFinished());
		}
		
		StateMachine.ChangeState(StateList[(int)DRConstant.ShotTapStateType.Always]);
		
		Gesture.onTouchDownE += OnTouchDown;
		Gesture.onMouse1DownE += OnTouchDown;
		Gesture.onDraggingE += OnDragging;
		Gesture.onDraggingEndE += OnDraggingEnd;
		
		PlayerCtrl.IsCollision = false;
		PlayerCtrl.IsTapShot = true;
		
		DRPlayerManager.Inst.RefActiveSliderCtrl.SetBindMode(true);
	}
	
	private static DRTapShotCtrl CastCtrl(DRShotCtrl ctrl) {
		return ctrl as DRTapShotCtrl;
	}
	
	void OnDragging(DragInfo di) {
		// Fires at the drag's current point, its position plus delta, so a continuing drag fires
		// again each time the cooldown allows.
		DropBomb(di.pos + di.delta);
	}
			
	void OnDraggingEnd(Vector2 pos) {
		
	}

	public void OnTouchDown(Vector2 pos) {
		DropBomb(pos);
	}

	protected override void PlayInputActon(bool IsInput) {
		
	}

	System.Nullable<Vector3> ConvToWorldPosition(Vector3 displayPos) {
		System.Nullable<Vector3> tapPosition = DRTapUtility.TapPosition(displayPos);
		System.Nullable<Vector3> worldPos = null;

		if(tapPosition != null) {
			worldPos = DRTapUtility.ConvertToEnemyField(tapPosition.Value);
		}
		return worldPos;
	}
	
	void DropBomb(Vector3 pos) {
		if(ElapsedTime < ShotData.MinWaitTime){
			return;
		}
		
		List<DRData.DRDataGun> gunList = ShotData.GunList;
		
		// Once every gun in the list is used up, a tap only ends the unit's attack, and only when
		// TapShotOnly is set.
		if(gunList.Count <= CurrentBurstCount) {
			if(TapShotOnly) {
				DRPlayerManager.Inst.EndCurrentUnitAttack();
			}
			return;
		}
		
		DRData.DRDataGun gunData = gunList[CurrentBurstCount];
		
		// A null FireCount leaves the gun unlimited. With FireCounts 2 and null, taps one and two
		// fire gun 0; tap three finds 2 <= 2, moves to gun 1 and recurses to fire it, and gun 1
		// then fires on every later tap. A FireCount of 0 skips its gun.
		if(gunData.FireCount != null && gunData.FireCount.Value <= CurrentFireCount) {
			CurrentFireCount = 0;
			CurrentBurstCount++;
			DropBomb(pos);
			return;
		}
		
		// The count and cooldown are consumed before the tap is converted, so a tap that maps to
		// no field position still uses a shot and restarts the wait.
		CurrentFireCount++;
		ElapsedTime = 0f;

		GameObject go = new GameObject("Shot");
		go.transform.parent = DRBattleUtility.Inst.RefShotParentTrans;
		
		Vector3? worldPos = ConvToWorldPosition(pos);
		if(worldPos == null) {
			Object.Destroy(go);
			return;
		}
		
		// The shot starts at the converted field point, raised by the shared battle shot height.
		go.transform.position = worldPos.Value + new Vector3(0, DRConstant.BattleShotHeight, 0);

		DRPlayerExplosionShot expShot = go.AddComponent<DRPlayerExplosionShot>();
		expShot.Init(PlayerCtrl, gunData);
		expShot.IsNormalShot = false;
		DRCollisionManager.Inst.AddPlayerShot(expShot, gunData.Shot.Type);
		
		SysGame.Sound.PlaySE(ShotData.TapSE);
	}
	#endregion
}
