/*
 * Shared base for enemy projectiles. Init copies the gun data's disappear depth and duration,
 * keeps the owning enemy controller and builds an optional avatar model, which Update keeps turned
 * according to its depth. Subclasses call the two Destroy helpers every frame and StopPlayerShot
 * on player hits. They override the empty trigger hooks for contact with the player and with skill
 * gain fields.
 */
using UnityEngine;

public class DREnemyShotBase : DRShotBase {
	public static int		InstantKillDamage	{ get; set; }
	public Quaternion		FireAngle			{ get; set; }
	public DREnemyCtrlBase	Ctrl				{ get; protected set; }
	public bool				IsCheckPlayerShotCollision	{ get; protected set; }
	public float			DisappearPositionZ			{ get; protected set; }

	/// <summary>
	/// Seconds left before DestroyOnDuration removes the shot, where zero or less means no time
	/// limit.
	/// </summary>
	public float _duration;

	public override void Init( DRCharacterCtrlBase ctrl, DRData.DRDataGun gunData ) {
		base.Init( ctrl, gunData );
		DisappearPositionZ = gunData.DisappearPositionZ;
		_duration			= gunData.Shot.Duration;
		// This is null when the owner is not an enemy controller, because the cast uses as.
		Ctrl				= ctrl as DREnemyCtrlBase;
		GunData				= gunData;
		IsCheckPlayerShotCollision = false;

		if ( gunData.Shot.Avatar != null ) {
			float scale			= gunData.Shot.Avatar.Scale;
			long  avatarUnitID	= gunData.Shot.Avatar.BaseUnitId;

			//"0" means same as Enemy model.
			if ( 0L < avatarUnitID ) {
				GameObject refObject = DRObjectRecycleManager.Inst.GetEnemyUnitModel( avatarUnitID );
				if ( refObject == null ) {
					// If the model is missing, Init returns here with no avatar and no scaling.
					return;
				}

				// The avatar is created under the shot's parent, not under the shot, so it does
				// not follow the shot by itself; DREnemyNormalShot copies the shot position to it.
				Avatar = DRUtility.Instantiate( refObject, transform.parent.transform );
				Avatar.transform.eulerAngles = new Vector3( 1.0f, 180.0f, 1.0f );
			} else {

				// This branch reuses the enemy's own model, and its body and face meshes are
				// tinted gray below.
				Avatar = DRUtility.Instantiate( Ctrl.RefModelObject, transform.parent.transform );

				Transform deviceTransform = Avatar.transform.Find( "mesh/body" );
				if ( deviceTransform != null ) {
					SwitchSharedMaterialToNormal( deviceTransform );
				}
				Transform faceTransform = Avatar.transform.Find( "mesh/face" );
				if ( faceTransform != null ) {
					SwitchSharedMaterialToNormal( faceTransform );
				}
			}

			Avatar.transform.localScale = new Vector3( scale, scale, scale );
		}
	}

	#region Utility
	// ------------------------------------------------
	private void SwitchSharedMaterialToNormal( Transform target ) {
		// Reading renderer.material gives this renderer its own copy, so the gray tint does not
		// reach other objects that share the model's material.
		Material material = target.renderer.material;
		material.SetColor( "_Color", Color.gray );
		target.renderer.sharedMaterial	= null;
		target.renderer.material		= material;
	}
	#endregion


	// - Internal Methods -------------
	protected void StopPlayerShot( DRPlayerCtrl playerCtrl ) {
		// Players that cannot shoot at the moment are left alone.
		if ( !playerCtrl.GetCanUseShot() ) {
			return;
		}

		// Stun times are the battle parameter for Titan golems, 0.5 seconds for other golems and
		// 1.5 seconds for every other class.
		if ( playerCtrl.UnitData.Class == DRData.EClass.Golem ) {
			//Golem.
			if ( playerCtrl.UnitData.IsTitan ) {
				playerCtrl.Stun( _battleParams.TitanStunTime );
			}
			else {
				playerCtrl.Stun( 0.5f );
			}
		}
		else {
			playerCtrl.Stun( 1.5f );
		}
	}

	protected void DestroyOnDisappearPosition(){
		if ( _myTransform.localPosition.z < DisappearPositionZ ) {
			Destroy( gameObject );
		}	
	}

	protected void DestroyOnDuration(){
		// For example, a 2-second duration counts down in enemy-shot time, and the shot is
		// destroyed on the first frame it drops below zero; later frames skip the countdown.
		if ( _duration > 0.0f ) {
			_duration -= DRTime.deltaTime[ (int)DRTime.Group.EnemyShot ];
			if ( _duration < 0.0f ) {
				Destroy( gameObject );
			}
		}
	}

	#region Trigger
	// ------------------------------------------------
	/// <summary>
	/// Triggers the enter.
	/// </summary>
	/// <param name="player">Player.</param>
	public virtual void TriggerEnter( DRPlayerCtrl player ) {}


	// ------------------------------------------------
	/// <summary>
	/// Triggers the stay.
	/// </summary>
	/// <param name="player">Player.</param>
	public virtual void TriggerStay( DRPlayerCtrl player ) {}


	// ------------------------------------------------
	/// <summary>
	/// Triggers the exit.
	/// </summary>
	/// <param name="player">Player.</param>
	public virtual void TriggerExit( DRPlayerCtrl player ) {}
	
	
	// ------------------------------------------------
	/// <summary>
	/// Triggers the enter.
	/// </summary>
	/// <param name="skillGainField">Skill gain field.</param>
	public virtual void TriggerEnter( DRUtmostSkillSkillGainFieldCtrl skillGainField ) {}
	
	
	// ------------------------------------------------
	/// <summary>
	/// Triggers the stay.
	/// </summary>
	/// <param name="skillGainField">Skill gain field.</param>
	public virtual void TriggerStay( DRUtmostSkillSkillGainFieldCtrl skillGainField ) {}
	
	
	// ------------------------------------------------
	/// <summary>
	/// Triggers the exit.
	/// </summary>
	/// <param name="skillGainField">Skill gain field.</param>
	public virtual void TriggerExit( DRUtmostSkillSkillGainFieldCtrl skillGainField ) {}
	
	
	// ------------------------------------------------
	/// <summary>
	/// Collisions the executed.
	/// </summary>
	public virtual void CollisionExecuted() {}
	#endregion

	protected virtual void Update() {
		base.Update();
		if ( null != Avatar ) {
			
			// The avatar's rotation is recomputed each frame from its depth, passing the z
			// component of its current rotation quaternion.
			Avatar.transform.localRotation = DRBattleUtility.Inst.EnemyAngle( Avatar.transform.localPosition.z, Avatar.transform.localRotation.z );
		}
	}
}
