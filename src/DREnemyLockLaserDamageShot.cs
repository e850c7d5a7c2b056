/*
 * Drives an enemy lock-laser projectile that steers toward a DRLockLaserTarget in the horizontal
 * plane. It explodes when it touches the player or passes a fixed depth. Start attaches a tinted
 * trail effect, turns the shot round and picks a random extra turn rate, while Update steers it,
 * moves it forward and handles the depth cutoff. A player hit in TriggerEnter and the depth cutoff
 * both detonate the target, disable the component and destroy the object half a second later.
 * OnDestroy then removes the target object and returns the trail effect to its pool.
 */
using UnityEngine;

using DRData;

public class DREnemyLockLaserDamageShot : DREnemyShotBase {
	/// <summary>
	/// Base turn rate in degrees per second, to which CalcRotationSpeed adds the random extra.
	/// </summary>
	private const float RotationSpeed	= 600.0f;
	private const float MovementSpeed	= 30.0f;

	DRRecycleEffect _effectShot;
	DRRecycleEffect _effectHit;

	Transform	_targetTransform;

	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so this is a whole number from 0 to
	/// 199 and the shot turns at 600 to 799 degrees per second.
	/// </summary>
	float RandomRotationSpeed;

	// - public properties ---------------------------
	public DRLockLaserTarget			LockLaserTarget	{ get; set; }

	public DRData.DRDataShotLockLaser	Data			{ get; set; }

	/// <summary>
	/// Chooses which way the shot curls while its heading is still too far from the target to snap
	/// on.
	/// </summary>
	public DRShotCtrl.LaserDirection	ShotDirection	{ get; set; }
	// -----------------------------------------------


	// -----------------------------------------------
	// -----------------------------------------------
	/// <summary>
	///OnDestroy this instance.
	/// </summary>
	protected override void OnDestroy() {
		if ( LockLaserTarget != null ) {
			Destroy( LockLaserTarget.gameObject );
			LockLaserTarget = null;
		}

		if ( _effectShot != null ) {
			_effectShot.Despawn();
			_effectShot = null;
		}
	}


	// -----------------------------------------------
	/// <summary>
	///Start this instance.
	/// </summary>
	protected override void Start () {
		base.Start();

		Data = GunData.Shot as DRDataShotLockLaser;

		// Without a target, Start stops here, so no trail effect is taken and the collision
		// settings below are not applied.
		if ( LockLaserTarget == null ) {
			return;
		}

		_myTransform		= transform;

		_targetTransform	= LockLaserTarget.transform;

		// Effect
		_effectShot = DRObjectRecycleManager.Inst.GetLockLaserShotEffect( EShotLockLaserEffect.EnemyLaser );
		
		_effectShot.Setup( DRTime.Group.PlayerShot, _myTransform, _myTransform.position, _myTransform.rotation );
		_effectShot.EffectColor	= DRUtility.AttributeToColor( Data.Element );
		_effectShot.SetParticleStartSize( Data.EffectScale );
		_effectShot.Play( false );

		// Rotate reads the vector as Euler degrees, so the 180 on Y mainly turns the shot to head
		// the opposite way from its spawn orientation.
		_myTransform.Rotate( new Vector3( _myTransform.localRotation.x, _myTransform.localRotation.y + 180.0f, _myTransform.localRotation.z ) );

		RandomRotationSpeed = UnityEngine.Random.Range( 0, 200 );

		IsCollision = true;
		ShotRadius	 = Data.CollisionRadius;
		CollisionOffset	= new Vector3( 0.0f, 0.0f, Data.CollisionOffset );
	}


	// -----------------------------------------------
	/// <summary>
	///Update this instance.
	/// </summary>
	protected override void Update () {

		base.Update();

		float dt = DRTime.deltaTime[ (int)DRTime.Group.PlayerShot ];

		if ( LockLaserTarget != null ) {
			// Both vectors are flattened to the XZ plane so steering only ever turns around the up
			// axis.
			Vector3 targetVector			= _targetTransform.localPosition - _myTransform.localPosition;

			targetVector.y = 0;
			targetVector.Normalize();

			Vector3 forward			= _myTransform.forward;

			forward.y	= 0;
			forward.Normalize();

			float angleBetween		= DRUtility.ClockwiseAngleBetweenVectors( forward, targetVector, Vector3.up );

			// Sign of the shortest turn: clockwise angles up to 180 degrees give a positive turn,
			// larger ones a negative turn.
			float addValue			= ((angleBetween <= 180.0f)? 1 : -1);

			float diff				= Vector3.Angle( forward, targetVector );

			// Snaps when this frame's turn would overshoot: at 700 degrees per second and a dt of
			// 0.016 the step is 11.2 degrees, so an 8-degree gap is closed exactly.
			if ( ( CalcRotationSpeed() * dt ) > diff ) {

				_myTransform.localRotation *= Quaternion.AngleAxis( diff * addValue, Vector3.up );
			}
			else {
				// Further off, the shot turns at full rate in the fixed ShotDirection rather than
				// the shortest way, so it curves round before locking on.
				if ( ShotDirection == DRShotCtrl.LaserDirection.Left ) {
					addValue  = -1;
				}
				else {
					addValue  =  1;
				}

				_myTransform.localRotation *= Quaternion.AngleAxis( addValue * CalcRotationSpeed() * dt, Vector3.up );
			}
		}


		_myTransform.localPosition += _myTransform.forward * MovementSpeed * dt;
		// Uses the same cutoff of -6 on z at which the target shot plants its target.
		if ( _myTransform.localPosition.z < -6.0f ) {
			_myTransform.localPosition = new Vector3( _myTransform.localPosition.x, _myTransform.localPosition.y, -6.0f );

			// Reaching the cutoff counts as a hit, so the target detonates and the explosion plays
			// where the shot was clamped.
			LockLaserTarget.Detonate( this );

			DRRecycleEffect effectHit = DRObjectRecycleManager.Inst.GetLockLaserShotEffect( EShotLockLaserEffect.EnemyExplosion );

			effectHit.Setup( DRTime.Group.PlayerShot, DRBattleUtility.Inst.RefShotHitParentTrans, _myTransform.position, _myTransform.rotation );
			effectHit.EffectColor = DRUtility.AttributeToColor( Data.Element );
			effectHit.Play( false );

			// Disabling stops further Update calls during the half second before the object is
			// removed.
			enabled = false;
			Destroy( gameObject, 0.5f );
		}

		DestroyOnDuration();
		DestroyOnDisappearPosition();
	}


	// -----------------------------------------------
	/// <summary>
	///TriggerEnter the specified player.
	/// </summary>
	/// <param name="player">Player.</param>
	public override void TriggerEnter( DRPlayerCtrl player ) {
		base.TriggerEnter( player );

		// A shot without a target stops colliding instead of hitting.
		if ( LockLaserTarget == null ) {
			IsCollision = false;
			return;
		}

		// A player hit follows the cutoff's order: stun, explosion, detonate, then disable and a
		// delayed destroy.
		if( player != null ) {
			StopPlayerShot( player );
			Hit();
			LockLaserTarget.Detonate( this );
			enabled = false;
			Destroy( gameObject, 0.5f );
		}
	}

	#region Hit
	// -----------------------------------------------
	private void Hit() {
		IsCollision = false;

		_effectHit = DRObjectRecycleManager.Inst.GetLockLaserShotEffect( EShotLockLaserEffect.EnemyExplosion );

		_effectHit.Setup( DRTime.Group.PlayerShot, DRBattleUtility.Inst.RefShotHitParentTrans, _myTransform.position, _myTransform.rotation );

		_effectHit.EffectColor = DRUtility.AttributeToColor( Data.Element );

		_effectHit.Play( false );
	}
	#endregion


	#region Internal Methods and etc...
	// -----------------------------------------------
	private float CalcRotationSpeed() {
		return RandomRotationSpeed + RotationSpeed;
	}
	#endregion
}
