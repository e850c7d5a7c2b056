/*
 * Fires a straight-moving lock-on laser that, on its first contact with an enemy, barrier or
 * special enemy shot, attaches a DRLockLaserTarget component to that target and then destroys
 * itself. Init must run before the object is destroyed, because OnDestroy reports back to the
 * stored DRLockLaserTargetSetCtrl. Start reads the lock-laser data and spawns the trail effect.
 * Update advances the shot and removes it one frame after it passes its range. HitCommon is the
 * shared exit for each hit that locks a target.
 */
using UnityEngine;

public class DRPlayerLockLaserTargetShot : DRPlayerShotBase
{
	// ----------------------------------
	// Private

	private DRRecycleEffect				_effectShot;
	private DRRecycleEffect				_effectHit;
	private DRData.DRDataShotLockLaser	_data;
	/// <summary>
	/// Component added to the hit target. It stays null when nothing was hit, and OnDestroy hands
	/// it to the set controller either way.
	/// </summary>
	private DRLockLaserTarget			_lockLaserTarget;
	private DRLockLaserTargetSetCtrl	_targetSetCtrl;
	/// <summary>
	/// Set once an enemy or barrier is locked, so later TriggerEnter calls before the deferred
	/// destroy attach no second component.
	/// </summary>
	private bool						_isEnd;
	private bool						_isRangeDestroy;
	private Vector3						_posStart;
	private Vector3						_posEnd;
	/// <summary>
	/// Range squared, compared with a squared distance in Update so no square root is needed. It
	/// stays 0 when Range is not positive.
	/// </summary>
	private float						_rangeMax;

	// ------------------------------------------------------------------------
	// Method

	public void Init( DRShotCtrl owner, DRLockLaserTargetSetCtrl setCtrl )
	{
		base.Init( owner.PlayerCtrl, owner.GunData );
		_targetSetCtrl = setCtrl;
	}

	protected override void OnDestroy()
	{
		// Runs before any other cleanup, so the controller is told about every destroyed shot,
		// with a null target when no lock happened.
		_targetSetCtrl.OnDestroyTargetShot( this, _lockLaserTarget );

		if( _effectShot != null )
		{
			// Resets the tint before handing the effect back to the recycler. This is skipped when
			// HitCommon has already despawned it.
			_effectShot.EffectColor = DRConstant.NothingColor;
			_effectShot.Despawn();
			_effectShot = null;
		}
	}

	protected override void Start()
	{
		// Read first, because every later step of Start and Update reads this lock-laser data.
		_data = GunData.Shot as DRData.DRDataShotLockLaser;

		base.Start();
		
		_effectShot = DRObjectRecycleManager.Inst.GetLockLaserShotEffect( DRData.EShotLockLaserEffect.LockShot );
		_effectShot.Setup( DRTime.Group.PlayerShot, _myTransform, _myTransform.position, _myTransform.rotation );
		_effectShot.EffectColor = DRUtility.AttributeToColor( _data.Element );
		_effectShot.SetParticleStartSize( _data.EffectScale );
		_effectShot.Play();

		// rotation
		_myTransform.Rotate( new Vector3(_myTransform.localRotation.x, GunData.Angle, _myTransform.localRotation.z) );
		

		// shot
		IsCollision   = true;
		ShotRadius    = _data.CollisionRadiusLaser;
		CollisionOffset = new Vector3( 0f, 0f, _data.CollisionOffset );

		_posStart = _myTransform.localPosition;

		if( 0f < _data.Range )
		{
			// The end point is fixed from the facing at start, and Update snaps the shot to it
			// once the range is exceeded.
			_posEnd   = _myTransform.forward * _data.Range + _posStart;
			_rangeMax = _data.Range * _data.Range;
		}


	}

	protected override void Update()
	{
		base.Update();

		// default action
		if( _isRangeDestroy )
		{
			IsCollision = false;
			// Runs on the Update after the range flag was set, so the shot is shown at _posEnd for
			// one frame before removal.
			Object.Destroy( gameObject );
			return;
		}

		float fDeltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];

		// action
		_myTransform.localPosition += _myTransform.forward * _data.Speed * fDeltaTime;

		if( 0f < _data.Range )
		{
			// Only X and Z count, so vertical travel never ends the shot. Example: Range 5 gives
			// _rangeMax 25, and moving 3 in X and 4.1 in Z gives 9 + 16.81 = 25.81, which is over
			// the limit.
			float squaredDistance =
				( _myTransform.localPosition.x - _posStart.x ) * ( _myTransform.localPosition.x - _posStart.x )
				+ ( _myTransform.localPosition.z - _posStart.z ) * ( _myTransform.localPosition.z - _posStart.z );
			if( _rangeMax < squaredDistance )
			{
				_myTransform.localPosition = _posEnd;
				_isRangeDestroy = true;
			}
		}

	}


	public override void TriggerEnter( DREnemyCtrlBase enemy, bool isCleanHit )
	{
		base.TriggerEnter( enemy, isCleanHit );

		//既に当たり判定を出してる場合は通さない
		if( IsNowFrameHitTarget( enemy.MyInstanceID ) ) { return; }


		// Only the first accepted contact locks. HitCommon destroys the shot, and _isEnd refuses
		// further enemy and barrier contacts until the destroy takes effect.
		if( _isEnd == false )
		{
			// The shot's position relative to the target, passed to the target component's Init.
			Vector3 vOffset = this.MyTransform.position - enemy.MyTransform.position;


			// Targetオブジェクトを向き先に持たせる
			_lockLaserTarget = enemy.gameObject.AddComponent<DRLockLaserTarget>();
			_lockLaserTarget.Init( Ctrl, vOffset, GunData.Shot.Element, isCleanHit );

			HitCommon( enemy.gameObject );
			_isEnd = true;
		}
	}

	public override void TriggerEnter( DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit )
	{
		base.TriggerEnter( barrier, isCleanHit );

		//既に当たり判定を出してる場合は通さない
		if( IsNowFrameHitTarget( barrier.MyInstanceID ) ) { return; }
		

		if( _isEnd == false )
		{
			Vector3 vOffset = this.MyTransform.position - barrier.TargetObject.transform.position;

			// Targetオブジェクトを向き先に持たせる
			_lockLaserTarget = barrier.TargetObject.AddComponent<DRLockLaserTarget>();
			_lockLaserTarget.InitBarrier( Ctrl, barrier, vOffset, GunData.Shot.Element, isCleanHit );

			HitCommon( barrier.TargetObject );
			_isEnd = true;
		}
	}

	public override void TriggerEnter( DREnemyShotBase enemyShot, bool isCleanHit )
	{
		base.TriggerEnter( enemyShot, isCleanHit );

		//既に当たり判定を出してる場合は通さない
		if( IsNowFrameHitTarget( enemyShot.MyInstanceID ) ) { return; }


		if( _isEnd == false && enemyShot is DREnemySpecialShot )
		{

			Vector3 vOffset = this.MyTransform.position - enemyShot.MyTransform.position;

			// Targetオブジェクトを向き先に持たせる
			_lockLaserTarget = enemyShot.gameObject.AddComponent<DRLockLaserTarget>();
			_lockLaserTarget.InitSpecialShot( Ctrl, enemyShot as DREnemySpecialShot, vOffset, GunData.Shot.Element, isCleanHit );

			HitCommon( enemyShot.gameObject );
			_isEnd = false;
		}
	}

	//!=========================
	//! HitCommon
	//! 衝突共通処理
	//! @param targetObject 衝突先
	//!=========================
	protected void HitCommon( GameObject targetObject )
	{
		SysGame.Sound.PlaySE( "SE_Btl_LockonLaser_Lock", targetObject );

		// Despawning and nulling the effect here leaves OnDestroy nothing to despawn when the
		// destroy completes.
		if( _effectShot != null )
		{
			_effectShot.Despawn();
			_effectShot = null;
		}

		IsCollision = false;
		Object.Destroy( gameObject );
	}


}
