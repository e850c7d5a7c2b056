/*
 * Drives an enemy lock-on marker shot that flies forward at its data speed. When it crosses a
 * depth of -6, it becomes a standalone DRLockLaserTarget object, the component type the lock-laser
 * damage shot steers toward and detonates. Start attaches the lock-on effect and aims the shot,
 * and Update moves it and hands the cutoff to OnArrivedAtDeadline. That method swaps effects,
 * builds the target, plays the lock sound and destroys this shot.
 */
using UnityEngine;

using DRData;

public class DREnemyLockLaserTargetShot : DREnemyShotBase {
	DRRecycleEffect _effectShot;
	DRRecycleEffect _effectHit;
	DRData.DRDataShotLockLaser _data;

	// - public properties ---------------------------
	public DRLockLaserCtrl LockLaserCtrl { get; set; }
	// -----------------------------------------------


	#region Unity Function
	// ------------------------------------------------
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	protected override void OnDestroy() {
		if ( _effectShot != null ) {
			_effectShot.Despawn();
			_effectShot = null;
		}
	}


	// ------------------------------------------------
	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start () {

		// The data is read before base.Start so it is ready for the effect and collision setup
		// that follow.
		_data = GunData.Shot as DRDataShotLockLaser;

		base.Start();

		// Effect
		_effectShot = DRObjectRecycleManager.Inst.GetLockLaserShotEffect( EShotLockLaserEffect.EnemyLockOn );

		_effectShot.Setup( DRTime.Group.PlayerShot, _myTransform, _myTransform.position, _myTransform.rotation );
		_effectShot.SetParticleStartSize( _data.EffectScale );

		_effectShot.Play( false );


		// The shot starts facing world back (negative Z), then yaws around Y by the gun's Angle in
		// degrees.
		_myTransform.localRotation = Quaternion.LookRotation( Vector3.back, Vector3.up ) * Quaternion.AngleAxis( GunData.Angle, Vector3.up );

		IsCollision			= true;
		ShotRadius			= 1.0f;
		CollisionOffset		= new Vector3( 0.0f, 0.0f, _data.CollisionOffset );
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected override void Update () {

		base.Update();

		float dt	= DRTime.deltaTime[ (int)DRTime.Group.PlayerShot ];

		_myTransform.localPosition += _myTransform.forward * _data.Speed * dt;
		// The position is clamped to the cutoff so the target is planted exactly at -6 on z.
		if ( _myTransform.localPosition.z < -6.0f ) {
			_myTransform.localPosition = new Vector3( _myTransform.localPosition.x, _myTransform.localPosition.y, -6.0f );
			OnArrivedAtDeadline();
		}

		DestroyOnDuration();
		DestroyOnDisappearPosition();
	}
	#endregion


	#region Internal Methods...
	// ------------------------------------------------
	protected void OnArrivedAtDeadline() {
		_myTransform.localPosition = new Vector3 ( _myTransform.localPosition.x, _myTransform.localPosition.y, _myTransform.localPosition.z );
		if ( _effectShot != null ) {
			_effectShot.Despawn();
			_effectShot = null;
		}

		_effectHit = DRObjectRecycleManager.Inst.GetLockLaserShotEffect( EShotLockLaserEffect.EnemyStartLockOn );

		_effectHit.Setup( DRTime.Group.PlayerShot, DRBattleUtility.Inst.RefShotHitParentTrans, _myTransform.position, _myTransform.rotation );

		_effectHit.Play( false );

		// The target lives on its own GameObject under the shot parent, so it outlasts this shot,
		// which is destroyed at the end of this method.
		GameObject root = new GameObject( "EnemyLockLaserTargetShot" );
		DRLockLaserTarget lockLaserTarget = root.AddComponent<DRLockLaserTarget>();

		lockLaserTarget.transform.parent = DRBattleUtility.Inst.RefShotParentTrans;
		lockLaserTarget.transform.localPosition = this.transform.localPosition;
		
		lockLaserTarget.Init( Ctrl, Vector3.zero, GunData.Shot.Element, false );

		// The sound is attached to the new target object rather than to this shot, which is about
		// to be destroyed.
		SysGame.Sound.PlaySE( "SE_Btl_LockonLaser_Lock", root, 0.0f );

		Destroy(gameObject);
	}
	#endregion
}
