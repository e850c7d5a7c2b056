/*
 * Groups the shots of a lock-on laser burst into target sets. During rapid fire each shot is
 * attached to the current DRLockLaserTargetSetCtrl, which GetLockLaserTargetSetCtrl creates on
 * demand under the shot parent and records in a list. Entering the interval or finished state, or
 * disabling, tells the set all its shots are attached and clears the current reference, so the
 * next burst opens a new set. The state machine starts in WaitToShoot, switches states
 * automatically for enemies and follows a shot timeline for players.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRLockLaserCtrl : DRShotCtrl {

	/// <summary>
	/// Set receiving the shots of the current burst; null between bursts.
	/// </summary>
	DRLockLaserTargetSetCtrl _currentLockLaserTargetSetCtrl;
	/// <summary>
	/// Every set created, kept until ClearLockLaserObjects runs.
	/// </summary>
	List<DRLockLaserTargetSetCtrl> _lockLaserTargetSets = new List<DRLockLaserTargetSetCtrl>();


	// ターゲッティング確認用のデリゲート
	public delegate void OnCheckTargettingType();

	// ターゲッティング確認用のデリゲートのインスタンス
	public OnCheckTargettingType OnCheckTarggeting { get; set; }


	
	public DRLockLaserCtrl() {}

	// 現在追加できるターゲット・セット・コントローラーを返す
	DRLockLaserTargetSetCtrl GetLockLaserTargetSetCtrl()
	{
		if(_currentLockLaserTargetSetCtrl == null)
		{
			GameObject setObject = new GameObject("LockLaserSet");
			setObject.transform.parent = DRBattleUtility.Inst.RefShotParentTrans.gameObject.transform;
			setObject.layer = DRBattleUtility.Inst.RefShotParentTrans.gameObject.layer;
			
			_currentLockLaserTargetSetCtrl = setObject.AddComponent<DRLockLaserTargetSetCtrl>();
			
			// The cast expects lock-laser shot data; the interval is handed to the set as its
			// damage-shot fire interval.
			float interval = (GunData.Shot as DRData.DRDataShotLockLaser).LockDamageShotFireInterval;

			// A player owner is preferred; otherwise the set is bound to the enemy controller.
			if(PlayerCtrl != null) {
				_currentLockLaserTargetSetCtrl.Init(PlayerCtrl, interval, GunData, IsNormalShotCtrl);
			} else {
				_currentLockLaserTargetSetCtrl.Init(EnemyCtrl, interval, GunData, IsNormalShotCtrl);
			}
			_lockLaserTargetSets.Add(_currentLockLaserTargetSetCtrl);
		}
		
		return _currentLockLaserTargetSetCtrl;
	}

	// 現在のターゲット・セット・コントローラーに全ショットのアタッチ完了を通知する
	void SetAttachAllToLockLaserTargetSetCtrl()
	{
		if(_currentLockLaserTargetSetCtrl != null)
		{
			_currentLockLaserTargetSetCtrl.OnAttachedAllTargetShots();
			_currentLockLaserTargetSetCtrl = null;
		}
	}
	
	// 撃ち尽くした時にオブジェクトを消去する
	public void ClearLockLaserObjects()
	{
		for(int i=0; i<_lockLaserTargetSets.Count; i++)
		{
			GameObject.Destroy(_lockLaserTargetSets[i]);
		}
		
		// The current reference is dropped along with the list, so a later shot creates a fresh
		// set.
		_currentLockLaserTargetSetCtrl = null;
		_lockLaserTargetSets.Clear();
	}

	public override void OnDisable() {

		// Closes an unfinished set on disable so its shots still get released; the reference is
		// cleared so the next shot opens a new set.
		if(_currentLockLaserTargetSetCtrl != null) {
			_currentLockLaserTargetSetCtrl.OnAttachedAllTargetShots();
			_currentLockLaserTargetSetCtrl = null;
		}
		
		base.OnDisable();
	}

	// ステートマシンの作成
	protected override void InitializeStateMachine() {
		// States are created once, and their order matters because index 4, WaitToShoot, is used
		// as the starting state.
		if(StateMachine == null) {
			StateMachine = new DRShotStateMachine(this);
			StateList = new List<DRState<DRShotCtrl>>();
			StateList.Add(new DRFirstShotTimingState());
			StateList.Add(new DRShotForetasteTimeState());
			StateList.Add(new DRLockLaserRapidFireState());
			StateList.Add(new DRLockLaserShotIntervalState());
			StateList.Add(new DRShotWaitToShootState());
			StateList.Add(new DRLockLaserShotFinishedState());
		}
		
		if( EnemyCtrl != null ) {
			StateMachine.IsAutoStateChange = true;
		}
		else {
			StateMachine.InitShotTimeline(this);
		}
		
		StateMachine.ChangeShotState(StateList[4]);
		LaserShootNum = (int)LaserDirectionRoot;
	}

	// ロックレーザーの終了時間を定義
	public bool IsEndLaserCtrl() {
		// Compares state names as strings, so the names given to those states must match the
		// ShotStateType enum names.
		return (StateMachine.StateCurrent.Name == DRConstant.ShotStateType.WaitToShoot.ToString()) ||
			(StateMachine.StateCurrent.Name == DRConstant.ShotStateType.ShotInterval.ToString()) ||
			(StateMachine.StateCurrent.Name == DRConstant.ShotStateType.Finished.ToString());
	}



	protected class DRLockLaserRapidFireState : DRShotCtrl.DRRapidFireState {
		public DRLockLaserRapidFireState() : base() {
		}

		// 弾をターゲット・セットに登録する
		protected override void AttachPlayerShotData(DRShotCtrl owner, GameObject shotObj) {
			DRLockLaserCtrl ctrl = owner as DRLockLaserCtrl;
			
			// Fetches or creates the current set before attaching, so the first shot of a burst
			// opens it.
			DRLockLaserTargetSetCtrl lockLaserTargetSet = ctrl.GetLockLaserTargetSetCtrl();
			
			DRPlayerLockLaserTargetShot playerShot = shotObj.AddComponent<DRPlayerLockLaserTargetShot>();
			playerShot.Init(owner, lockLaserTargetSet);
			lockLaserTargetSet.OnAttachTargetShot(playerShot);
			
			DRCollisionManager.Inst.AddPlayerShot(playerShot, owner.GunData.Shot.Type);


			// Copies the controller's normal-shot flag onto whichever DRPlayerShotBase the object
			// carries, if any.
			DRPlayerShotBase playerShotBase = shotObj.GetComponent<DRPlayerShotBase>();
			if (playerShotBase)
			{
				playerShotBase.IsNormalShot = ctrl.IsNormalShotCtrl;
			}

		}
	}

	// ロックレーザーは全部ロックオンされてるので撃つのを終わった段階でアタッチし終える。
	protected class DRLockLaserShotIntervalState : DRShotCtrl.DRShotIntervalState
	{
		public DRLockLaserShotIntervalState() : base() {
		}
		
		public override void Enter(DRShotCtrl owner)
		{

			DRLockLaserCtrl ctrl = owner as DRLockLaserCtrl;

			// The set is closed before base.Enter, so it is complete before the interval logic
			// runs.
			ctrl.SetAttachAllToLockLaserTargetSetCtrl();

			base.Enter (owner);
		}
	}
		
	// 撃ち終わったときにアタッチし終える
	protected class DRLockLaserShotFinishedState : DRShotCtrl.DRShotFinishedState
	{
		public DRLockLaserShotFinishedState() : base() {
		}

		public override void Enter(DRShotCtrl owner)
		{
			
			DRLockLaserCtrl ctrl = owner as DRLockLaserCtrl;
			
			ctrl.SetAttachAllToLockLaserTargetSetCtrl();
			
			base.Enter (owner);
		}
	}
}
