/*
 * Runs an enemy normal bullet whose path comes from its shot data: an ellipse built from the enemy
 * and the player's position at burst, a homing course or a straight line, optionally followed by a
 * reflection step. Init must run before Start, because Start and Update read the shot data and the
 * speed object that Init creates. Each Update advances the speed, applies any slowdown from a
 * skill gain field the bullet is in, and moves the bullet and its avatar. It removes the bullet
 * when it is out of range or out of time. Against the player, TriggerEnter chooses direct damage,
 * a bind or a stun by shot type, and each branch ends in Hit, which destroys the bullet.
 */
using UnityEngine;

using DRData;

public class DREnemyNormalShot : DREnemyShotBase {
	private DRRecycleEffect			_effect;

	public DRData.DRDataShotNormal	ShotNormalData	{ get; private set; }
	public float					LifeTime;

	/// <summary>
	/// Player position captured at burst, which only the ellipse path uses.
	/// </summary>
	public Vector3					PlayerLocalPositionAtBurst;

	/// <summary>
	/// Set while the bullet is inside a slowing skill gain field, where the two coefficients
	/// rescale the speed as speed * alpha + beta.
	/// </summary>
	private bool					_isDeceleration;
	private float					_coefficientAlpha;
	private float					_coefficientBeta;

	private Speed					CurSpeed;
	private EllipseShot				Ellipse;
	private EnemyHoming				HomingShot;

	/// <summary>
	/// Start point for the Range check in Update, which for ellipse shots is the ellipse's initial
	/// position rather than the spawn point.
	/// </summary>
	Vector3							_startShotPos		= Vector3.zero;

	protected override void Start () {
		base.Start();

		// A bullet with an avatar model shows that model instead of a particle effect.
		if ( null == Avatar ) {
			_effect = DRObjectRecycleManager.Inst.GetEnemyNormalShotEffect( ShotNormalData );

			_effect.Setup( DRTime.Group.EnemyShot, _myTransform, _myTransform.position, _myTransform.rotation );
			_effect.SetParticleStartSize( ShotNormalData.EffectScale );

			NGUITools.SetLayer( _effect.Effect, DRConstant.BattleLayerShotEffectEnemy );

			_effect.Play( false );
		}

		_myTransform.rotation = FireAngle;
		
		if( ShotNormalData.IsEllipseShot ) {
            Ellipse		= new EllipseShot( ShotNormalData.Ellipse, _myTransform, GunData, PlayerLocalPositionAtBurst, Ctrl.MyTransform );

			// The ellipse decides where the bullet begins, overriding its spawn position.
			_startShotPos = _myTransform.localPosition = Ellipse.InitialPosition();
			
			if( Ellipse.DirectionOfBullet ){
				_myTransform.forward = Ellipse.Direction();
			}
		}
        else if( ShotNormalData.IsHoming ) {
			HomingShot		= new EnemyHoming( GunData.Shot, this );

			_startShotPos	= _myTransform.localPosition;
        }
		else {
			_startShotPos	= _myTransform.localPosition;
        }

        if (Avatar != null) {
            Avatar.transform.localPosition = _myTransform.localPosition;
        }
	}

	public override void Init( DRCharacterCtrlBase ctrl, DRDataGun gunData ) {
		base.Init( ctrl, gunData );
		ShotNormalData				= gunData.Shot as DRDataShotNormal;
		IsCollision				= true;
		ShotRadius				= ShotNormalData.CollisionRadius;
		CollisionOffset			= new Vector3( 0.0f, 0.0f, ShotNormalData.CollisionOffset );
		CurSpeed				= new Speed( ShotNormalData );
	}

	protected override void OnDestroy() {
		base.OnDestroy();

		if ( null != _effect ) {
			_effect.Despawn();
			_effect = null;
		}
	}

	protected override void Update () {
		base.Update();
		float dt = DRTime.deltaTime[ (int)DRTime.Group.EnemyShot ];
		
		float Distance	= Vector3.Distance( _startShotPos, _myTransform.localPosition );

        // A Range of zero or less turns off the distance limit.
        if( ( (Distance < 0)? -Distance : Distance ) > ShotNormalData.Range && ShotNormalData.Range > 0 ){
			DestroyShotRangeOver();
		}

		float speed = CurSpeed.CurSpeed( dt );

		if ( _isDeceleration ) {
			// For example, a speed of 10 with alpha 0.5 and beta 1 becomes 6 while inside the
			// field.
			speed = speed * _coefficientAlpha + _coefficientBeta;
		}

		float Distancedt = speed * dt;
		
		if( ShotNormalData.IsEllipseShot ){
			if( _isDeceleration ) {
				// The ellipse path also receives the coefficients along with the already slowed
				// step.
				_myTransform.localPosition = Ellipse.Move( Distancedt, dt, _coefficientAlpha, _coefficientBeta );
			}
			else {
			_myTransform.localPosition = Ellipse.Move( Distancedt, dt );
			}

			if( Ellipse.DirectionOfBullet ){
				_myTransform.forward = Ellipse.Direction();
			}
		}
        else if( ShotNormalData.IsHoming ) {
			// Homing only turns the bullet, and the forward move below then follows the new
			// heading.
			HomingShot.Update( dt );
			
			_myTransform.localPosition += _myTransform.forward * Distancedt;
        }
        else{
            _myTransform.localPosition += _myTransform.forward * Distancedt;
		}
		
		// Reflection runs after the path move and replaces the position that move produced.
		if ( GunData.Shot.IsReflectionShot ) {
			_myTransform.localPosition = GunData.Shot.Reflection.Move( _myTransform, Distancedt );
		}
		
		if ( null != Avatar ) {
			Avatar.transform.localPosition = _myTransform.localPosition;
		}

		DestroyOnDuration();
		// Passing the disappear depth uses the range-over removal, which stops the particles
		// first, instead of an immediate destroy.
		if( _myTransform.localPosition.z < DisappearPositionZ ){
			DestroyShotRangeOver();
		}
	}

	#region Trigger
	// ------------------------------------------------
	/// <summary>
	/// Triggers the enter.
	/// </summary>
	/// <param name="player">Player.</param>
	public override void TriggerEnter( DRPlayerCtrl player ) {
		base.TriggerEnter( player );

		if ( ShotNormalData.Type == DRData.EShotType.DirectDamage ||
			 ShotNormalData.Type == DRData.EShotType.DirectNormalDamage
			 ) {
			int damage = DRDamageUtility.EnemyShotDamage( ShotNormalData, Ctrl.EnemyBattleInfo, false );
			// When TakeDamage returns true, the action log records a shot as the reason of death,
			// along with the current route and wave.
			if( DRPlayerManager.Inst.TakeDamage( null, damage, true, DRConstant.AnimType.SkillInfluenceDamage, true, DRConstant.DamageSoundType.DefaultDamage, false ) ) {
				DRTemporaryGameData.DRActionLogData.SetReasonOfDeath( DRPhaseManager.Inst.NowWaveData.ID, RequestActionLog.ReasonOFDeath.byShot );
				DRTemporaryGameData.DRActionLogData.SetGameOverWave( DRPhaseManager.Inst.UseWaveRouteData.ID, DRPhaseManager.Inst.NowWaveData.ID );
			}
			Hit();
		}
		else if ( ShotNormalData.IsBindShot ) {
			Hit();

			// If the player has been invalidated already, the binding time will not be extended.
			if ( DRPlayerManager.Inst.UnbindTimeCtrl.IsUnbindTime ) {
				// Vibration of the icon together with voice and effect sound output
				DRPlayerManager.Inst.UnbindTimeCtrl.AnimateIcon();
			}
			else {
				// Bind
				player.StartBindAbility( ShotNormalData.BindTime );
			}
		}
		else {
			// Other shot types stun the player through StopPlayerShot before the hit.
			StopPlayerShot( player );

			Hit();
		}
	}


	// ------------------------------------------------
	/// <summary>
	/// Triggers the enter.
	/// </summary>
	public override void TriggerEnter( DRUtmostSkillSkillGainFieldCtrl skillGainField ) {
		base.TriggerEnter( skillGainField );

		// The field tracks the bullets inside it: they are registered here and removed on exit.
		skillGainField.AddHitShot( this );
		if ( skillGainField.SkillData.IsDeceleration ) {
			_isDeceleration		= true;
			_coefficientAlpha	= skillGainField.SkillData.CoefficientAlpha;
			_coefficientBeta	= skillGainField.SkillData.CoefficientBeta;
		}
	}


	// ------------------------------------------------
	/// <summary>
	/// Triggers the exit.
	/// </summary>
	public override void TriggerExit( DRUtmostSkillSkillGainFieldCtrl skillGainField ) {
		base.TriggerExit( skillGainField );

		skillGainField.RemoveHitShot( this );
		// The coefficients stay set after exit but are ignored once this flag is cleared.
		_isDeceleration	= false;
	}
	#endregion

	#region Hit
	// ------------------------------------------------
	/// <summary>
	/// Hit this instance.
	/// </summary>
	private void Hit() {
		IsCollision = false;
		// Display of effects with particle generated at the time of collision
		GameObject HitEffect = CreateDefaultHitBlastEffect( _myTransform.position, DRConstant.EnemyShotHitEffectColor, false );

		// The hit sound is attached to the blast effect object, not to this bullet, which is
		// destroyed next.
		PlayShotHitSE( HitEffect );

		// Remove a bullet from the memory
		Destroy( gameObject );
	}

	private void PlayShotHitSE( GameObject HitEffect = null ) {
		SysGame.Sound.PlaySE( "SE_Btl_Shot_Hit_Normal", HitEffect, 0.0f );
	}
	#endregion

	private void DestroyShotRangeOver() {
		IsCollision = false;

		if( _effect != null ) {
			// Emission stops on every system first, and the object is destroyed only if some
			// system reports it is no longer playing. Otherwise, with collision already off, the
			// bullet stays and is checked again next frame while it is still out of range.
			foreach( var particle in _effect.ParticleSystems ) {
				particle.Stop();
			}

			foreach( var particle in _effect.ParticleSystems ) {
				if( particle.isPlaying ) {
					continue;
				}

				Destroy( gameObject );
			}
		}
		else {
			Destroy( gameObject );
		}
	}

	protected override void ShakeCamera()
	{
		// Does nothing while a 3D camera animation is already playing, so shakes do not restart
		// one another.
		if( DRUtility.IsPlayCameraAnimation( DRUtility.SetAnimCameraType.All3D ) ) { return; }

		DRUtility.PlayCameraAnimation( DRUtility.SetAnimCameraType.All3D, DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip( DRConstant.CameraShakeAnimID.Golem ) );
	}
}
