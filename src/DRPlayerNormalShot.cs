/*
 * Drives a player bullet from spawn to removal. Start reads the normal-shot data, picks an effect
 * and a flight mode (homing, 3D, ellipse or straight), and sets the range, collision and
 * penetration rules. Update moves the bullet, applies the 3D ground rule and the range limit, and
 * counts penetrations. Trigger callbacks filter contacts by frame, by first-contact lists and by
 * multihit timing, then damage enemies, barriers or special enemy shots. Multihit or uncapped
 * penetrating bullets queue enemy hits and resolve them in DelayHit, rationed across all bullets
 * by the static DelayCreateEffectNum that LateUpdate resets each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRPlayerNormalShot : DRPlayerShotBase
{
	// ----------------------------------
	// Protected

	protected DRData.DRDataShotNormal		ShotNormalData;
	protected Vector3						StartShotPos = Vector3.zero;
	protected Vector3						EndShotPos;
	protected bool							IsDelayCreate = false;
	protected bool							IsRangeDestroy;
	protected float							ShotRangeMax;
	/// <summary>
	/// Counts frames in which this bullet registered a hit, but only when MaxPenetratingCount is
	/// positive. It drives CalcDamageReduce's falloff and ends the bullet once it goes past the
	/// maximum.
	/// </summary>
	protected int							PenetratingCount;
	/// <summary>
	/// Set by AddHitCount and consumed in Update, so any number of hits in one frame adds just one
	/// to PenetratingCount.
	/// </summary>
	protected bool							IsInterFrameHit;
	/// <summary>
	/// Current speed for the acceleration mode. It starts at 0 and grows every frame.
	/// </summary>
	protected float							Speed;
	protected DRShotBase.Speed				CurSpeed;

	/// <summary>
	/// Zero or less means no count limit. A positive value also makes the bullet penetrate and
	/// turns delayed hits off.
	/// </summary>
	protected int							MaxPenetratingCount = -1;
	
	// ----------------------------------
	// Inner

	private class DRDelayHitInfo
	{
		/// <summary>
		/// One queued enemy hit. The amplify flag is captured when the hit is queued and is not
		/// re-read when it resolves.
		/// </summary>
		public DREnemyCtrlBase	Enemy;
		public bool				IsCleanHit;
		public bool				IsDamageAmplifyEnable;

		public DRDelayHitInfo( DREnemyCtrlBase enemy, bool isCleanHit, bool isDamageAmplifyEnable )
		{
			Enemy					= enemy;
			IsCleanHit				= isCleanHit;
			IsDamageAmplifyEnable	= isDamageAmplifyEnable;
		}
	}

	// ----------------------------------
	// Private

	private DRRecycleEffect							_shotEffect;
	/// <summary>
	/// When false, the first resolved hit on an enemy or barrier destroys the bullet.
	/// </summary>
	private bool									IsPenetrating = false;
	/// <summary>
	/// Damage multiplier applied once per counted penetration. A value of 1 keeps damage flat.
	/// </summary>
	private float									PenetratingSubRate = 1f;

	private DRShotBase.EllipseShot					Ellipse;

	private Homing									HomingShot;

	/// <summary>
	/// First-contact lists. TriggerEnter refuses a target already listed, but a multihit bullet can
	/// still hit it again through TriggerStay.
	/// </summary>
	private List<DREnemyCtrlBase>					HitEnemiesList					= new List<DREnemyCtrlBase>();
	private List<DREnemyShotBase>					HitEnemyShotsList				= new List<DREnemyShotBase>();
	private List<DREnemyBarrierManager.BarrierObject>HitEnemyBarrierList			= new List<DREnemyBarrierManager.BarrierObject>();
	private List<DRDelayHitInfo>					DelayHitInfoList				= new List<DRDelayHitInfo>();

	/// <summary>
	/// Shared by all normal shots and reset each LateUpdate, so across every bullet, apart from
	/// full flushes, at most one queued hit is resolved per frame.
	/// </summary>
	private static int								DelayCreateEffectNum	= 0;

	// ------------------------------------------------------------------------
	// Property

	public static int InstantKillDamage { get; set; }


	// ------------------------------------------------------------------------
	// Method

	protected override void Start()
	{
		base.Start();

		ShotNormalData = GunData.Shot as DRData.DRDataShotNormal;

		// An avatar replaces the spawned effect. No effect is created, and Update keeps the avatar
		// at the bullet's position.
		if( this.Avatar == null )
		{
			// ShotEffect
			DRData.EShotNormalEffect effect = ShotNormalData.Effect;

			// if attribute color then id is changed
			if( ( 1005 <= (int)effect ) &&
				( (int)effect <= 1010 ) )
			{
				// Ids 1005 to 1010 are replaced by one chosen by element, whatever id was
				// configured. Example: element value 3 gives 1005 + 2 = 1007, and element value 1
				// gives 1005.
				effect = (DRData.EShotNormalEffect)( 1005 + ( (int)ShotNormalData.Element - 1 ) );
			}


			// Effect
			_shotEffect = DRObjectRecycleManager.Inst.GetNormalShotEffect( effect );

			// Every id from 1000 to 1999, including the remapped ones, leaves the effect untinted,
			// even though a color is still assigned below.
			if( 1000 <= (int)effect && (int)effect <= 1999 )	
			{
				// 通常弾は処理しない
				_shotEffect.IsEnabledEffectColor = false;
			}
			else
			{
				_shotEffect.IsEnabledEffectColor = true;
			}

			_shotEffect.EffectColor = DRUtility.AttributeToColor( ShotNormalData.Element );
			_shotEffect.Setup( DRTime.Group.PlayerShot, _myTransform, _myTransform.position, _myTransform.rotation );
			_shotEffect.SetParticleStartSize( ShotNormalData.EffectScale );
			_shotEffect.Play();
		}

		//// Homing
		if( ShotNormalData.IsHoming )
		{
			// Homing bullets skip all start positioning and ellipse setup, and Homing takes over
			// movement in Update.
			HomingShot = new Homing( GunData.Shot, this, Ctrl.MyTransform );
		}
		else
		{
			//set shot location
			// 3D
			if( GunData.Is3DShot )
			{
				// A 3D shot starts at the configured position and faces the target point, which is
				// given relative to the parent.
				this._myTransform.localPosition = StartShotPos = GunData.ThreeDShot.StartPos;

				this._myTransform.LookAt( this._myTransform.parent.position + GunData.ThreeDShot.TargetPos );
			}
			else
			{
				this._myTransform.Rotate( new Vector3( this._myTransform.localRotation.x, GunData.Angle, this._myTransform.localRotation.z ) );

				if( ShotNormalData.IsEllipseShot )
				{
					// The ellipse supplies both the start point and the initial facing, overriding
					// the rotation just applied.
					Ellipse = new DRShotBase.EllipseShot( ShotNormalData.Ellipse, this._myTransform.forward, Ctrl.MyTransform );
					this._myTransform.localPosition = StartShotPos = Ellipse.InitialPosition();
					this._myTransform.forward = Ellipse.Direction();
				}
				else
				{
					StartShotPos = this._myTransform.localPosition;
				}
			}
		}

		if( Avatar != null )
		{
			Avatar.transform.localPosition = _myTransform.localPosition;
		}


		// With Range 0 or less no limit applies. Otherwise the end point uses the facing after any
		// ellipse or 3D setup, and Update compares the squared distance with ShotRangeMax.
		if( 0f < ShotNormalData.Range )
		{
			EndShotPos   = _myTransform.forward * ShotNormalData.Range + StartShotPos;
			ShotRangeMax = ShotNormalData.Range * ShotNormalData.Range;
		}

		//// set Collision
		IsCollision           = true;
		
		ShotRadius          = ShotNormalData.CollisionRadius;
		CollisionOffset     = new Vector3( 0f, 0f, ShotNormalData.CollisionOffset );

		MaxPenetratingCount = ShotNormalData.MaxPenetratingCount;
		PenetratingSubRate  = ShotNormalData.PenetratingSubRate;
		IsPenetrating       = ( ShotNormalData.IsPenetrating || 0 < MaxPenetratingCount );//貫通　もしくは　貫通可能弾
		// Hits are queued only for multihit or penetrating bullets without a penetration cap.
		// Example: IsPenetrating with MaxPenetratingCount 0 queues its hits, while
		// MaxPenetratingCount 3 resolves each hit at once.
		IsDelayCreate       = ( ( ShotNormalData.IsMultihit || IsPenetrating ) && !( 0 < MaxPenetratingCount ) );

		// Replaces the field initializer's list with one pre-sized for 8 entries.
		if( IsDelayCreate )
		{
			// 少しキャパ多めで確保
			DelayHitInfoList = new List<DRPlayerNormalShot.DRDelayHitInfo>( 8 );
		}


		if( ShotNormalData.IsMultihit )
		{
			SetupMultiHit();
		}

		// Built after all other setup. Only the Normal speed type reads it.
		CurSpeed = new DRShotBase.Speed( ShotNormalData );
	}

	protected override void Update()
	{
		base.Update();

		// default action
		if( IsRangeDestroy )
		{
			// Range overrun is handled on the frame after it was detected, so the bullet sits at
			// EndShotPos for one frame. DestroyShotRangeOver may leave the bullet alive, and then
			// this branch runs again next frame.
			DestroyShotRangeOver();
			return;
		}

		//自機3Dショットの場合、縦軸Posが一定の値より小さくなったらPosとForwardを上書きする
		if( GunData.Is3DShot )
		{
			// Before moving, a 3D shot still heading up or down that has reached the target height
			// either turns level, when there is ground, or is removed.
			if( _myTransform.forward.y != 0 )
			{
				if( _myTransform.localPosition.y <= GunData.ThreeDShot.TargetPos.y )
				{
					if( GunData.ThreeDShot.GroundExists )
					{
						// Drops the vertical part of the facing and keeps the horizontal heading.
						Vector3 vPosDir = new Vector3( _myTransform.forward.x, 0, _myTransform.forward.z ).normalized;
						this._myTransform.forward = vPosDir * this._myTransform.forward.magnitude;
					}
					else
					{
						UnityEngine.Object.Destroy( this.gameObject );
						return;
					}
				}
			}
		}

		// Queued hits from earlier frames are resolved before this frame's movement, subject to
		// the per-frame ration in DelayHit.
		if( IsDelayCreate )
		{
			DelayHit( false );
		}


		float fDeltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];

		// action
		if( ShotNormalData.IsHoming )
		{
			HomingShot.UpdateLocation( fDeltaTime );
		}
		else
		{
			float move = 0f;
			switch( ShotNormalData.SpeedType )
			{
				case DRData.EShotNormalSpeedType.Normal:
				{
					// CurSpeed gives this frame's speed. On the ellipse path, Ellipse.Move turns
					// that distance into a position on its curve.
					float velocity = CurSpeed.CurSpeed( fDeltaTime );
					move = velocity * fDeltaTime;
					if( ShotNormalData.IsEllipseShot )
					{
						_myTransform.localPosition = Ellipse.Move( move, fDeltaTime );
						// The facing follows the curve only when enabled, and never on frames with
						// zero elapsed time.
						if( Ellipse.DirectionOfBullet && 0 < fDeltaTime )
						{
							_myTransform.forward = Ellipse.Direction();
						}
					}
					else
					{
						_myTransform.localPosition += _myTransform.forward * move;
					}
				}
				break;

				case DRData.EShotNormalSpeedType.Acceleration:
				{
					// Speed accumulates, so each frame moves farther. Example: data Speed 10 with
					// deltaTime 0.1 moves 0.1 on the first frame (Speed 1) and 0.2 on the second
					// (Speed 2).
					Speed += ShotNormalData.Speed * fDeltaTime;
					move = Speed * fDeltaTime;
					_myTransform.localPosition += _myTransform.forward * move;
				}
				break;
			}

			if( GunData.Shot.IsReflectionShot )
			{
				// Reflection takes this frame's distance and returns the final position. Homing
				// bullets skip it, and with any other speed type move stays 0.
				_myTransform.localPosition = GunData.Shot.Reflection.Move( _myTransform, move );
			}
		}

		if( Avatar != null )
		{
			Avatar.transform.localPosition = _myTransform.localPosition;
		}
		
		//自機3Dショットの場合、縦軸Posが一定の値より小さくなったらPosとForwardを上書きする
		if( GunData.Is3DShot )
		{
			if( _myTransform.forward.y != 0 )
			{
				if( _myTransform.localPosition.y <= GunData.ThreeDShot.TargetPos.y )
				{
					// After moving, a 3D shot at or below the target height is snapped to the
					// whole target point. Next frame, the check before movement then levels or
					// removes it.
					_myTransform.localPosition = GunData.ThreeDShot.TargetPos;
				}
			}
		}
		
		// Range
		if( 0f < ShotNormalData.Range )
		{
			// Only X and Z count. Example: Range 10 gives ShotRangeMax 100, and an offset of 6 in
			// X and 9 in Z gives 36 + 81 = 117, so the bullet snaps to EndShotPos.
			float squaredDistance =
				( _myTransform.localPosition.x - StartShotPos.x ) * ( _myTransform.localPosition.x - StartShotPos.x )
				+ ( _myTransform.localPosition.z - StartShotPos.z ) * ( _myTransform.localPosition.z - StartShotPos.z );
			if( ShotRangeMax < squaredDistance )
			{
				_myTransform.localPosition = EndShotPos;
				IsRangeDestroy = true;
			}
		}

		// Several hits in one frame add one. Example: MaxPenetratingCount 2 survives its first two
		// hit frames and is destroyed in the third, when the count reaches 3.
		if( IsInterFrameHit )
		{
			PenetratingCount++;
			IsInterFrameHit = false;
		}
		if( 0 < MaxPenetratingCount && MaxPenetratingCount < PenetratingCount )
		{
			IsCollision = false;
			Object.Destroy( gameObject );
		}

		// Still reached after a Destroy above, because Unity removes the object only at the end of
		// the frame.
		DestroyOnDuration();
	}

	private void LateUpdate()
	{
		// Every bullet resets the shared counter here, so each frame opens the ration of queued
		// hits again.
		DelayCreateEffectNum = 0;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// The tint is cleared before the effect goes back to the recycler.
		if( _shotEffect != null )
		{
			_shotEffect.EffectColor = DRConstant.NothingColor;
			_shotEffect.Despawn();
			_shotEffect = null;
		}
	}

	public override void TriggerEnter( DREnemyCtrlBase enemy, bool isCleanHit )
	{
		// Homing bullets never count as clean hits.
		isCleanHit = ShotNormalData.IsHoming ? false : isCleanHit;

		base.TriggerEnter( enemy, isCleanHit );

		//既に当たり判定を出してる場合は通さない
		if( IsNowFrameHitTarget( enemy.MyInstanceID ) ) { return; }


		//貫通する弾で且つ、ホーミング弾でない時は、貫通判定をチェック
		if( IsPenetrating &&
			!ShotNormalData.IsHoming &&
			ShotNormalData.Effect != DRData.EShotNormalEffect.WizardDeathBall &&
			enemy.EnemyUnitData.IsInvalidPenetrating )
		{
			// A penetrating, non-homing bullet that meets an enemy refusing penetration still
			// deals this hit, then ends. The WizardDeathBall effect is exempt. This path bypasses
			// the first-contact list and multihit timing.
			enemy.InvalidPenetratingShotIcon();

			//ダメージ処理
			DamageEnemy( enemy, isCleanHit );

			// In delayed mode DamageEnemy only queued the hit. This full flush resolves it, and
			// any older queued hits, before the bullet is destroyed.
			DelayHit( true );

			IsCollision = false;
			Object.Destroy( gameObject );

			return;
		}

		// 多段判定と貫通判定
		if( CheckHitEnemy( enemy ) == true )
		{
			return;
		}

		// 連打判定共通処理
		if( ShotNormalData.IsMultihit && !IsHitTiming( enemy.MyInstanceID, ShotNormalData.MultihitInterval ) )
		{
			return;
		}

		DamageEnemy( enemy, isCleanHit );
		if( ShotNormalData.IsHoming ) //ホーミング弾の場合、命中なら弾消去
		{
			// Homing bullets end after their first damaging contact.
			Object.Destroy( gameObject );
		}

		// 弾数カウント加算
		AddHitCount();
	}

	public override void TriggerStay( DREnemyCtrlBase enemy, bool isCleanHit )
	{
		isCleanHit = ShotNormalData.IsHoming ? false : isCleanHit;

		base.TriggerStay( enemy, isCleanHit );

		//既に当たり判定を出してる場合は通さない
		if( IsNowFrameHitTarget( enemy.MyInstanceID ) ) { return; }

		// TriggerStayは連打判定のみ
		if( !ShotNormalData.IsMultihit )
		{
			// Stay contacts add repeat damage only for multihit bullets. IsHitTiming's interval
			// gates each target, and the first-contact list is not consulted.
			return;
		}
		if( !IsHitTiming( enemy.MyInstanceID, ShotNormalData.MultihitInterval ) )
		{
			return;
		}

		DamageEnemy( enemy, isCleanHit );
		
		// 弾数カウント加算
		AddHitCount();
	}

	public override void TriggerEnter( DREnemyShotBase enemyShot, bool isCleanHit )
	{
		isCleanHit = ShotNormalData.IsHoming ? false : isCleanHit;

		base.TriggerEnter( enemyShot, isCleanHit );

		//既に当たり判定を出してる場合は通さない
		if( IsNowFrameHitTarget( enemyShot.MyInstanceID ) ) { return; }


		// Only special enemy shots can be damaged. Any other enemy shot is ignored.
		DREnemySpecialShot targetShot = enemyShot as DREnemySpecialShot;
		if( targetShot == null )
		{
			return;
		}

		// 多段判定と貫通判定
		if( CheckHitEnemyShot( enemyShot ) == true )
		{
			return;
		}

		// 連打判定共通処理
		if( ShotNormalData.IsMultihit && !IsHitTiming( enemyShot.MyInstanceID, ShotNormalData.MultihitInterval ) )
		{
			return;
		}


		// ダメージ計算
		float					damage							= ShotNormalData.Damage;
		bool					isEnabledBreakableShotDamageRatio = ShotNormalData.IsEnabledBreakableShotDamageRatio;
		float					breakableShotDamageRatio		= ShotNormalData.BreakableShotDamageRatio;
		int						minimumDamage					= ShotNormalData.MinimumDamage;
		DRData.EElement			shotElement						= ShotNormalData.Element;
		int						damageResistanceKind			= ShotNormalData.DamageResistanceKind;
		bool					isDefenseIgnoring				= ShotNormalData.IsDefenseIgnoring;
		// The multiplier is the penetration falloff times the skill increase. Normal shots use an
		// increase of 1.
		float					damageReduce					= CalcDamageReduce();
		float					skillDamageIncrease				= IsNormalShot ? 1.0f : Ctrl.ReceivedSkillEffect.SkillDamageIncrease;
		bool					isDamageAmplifyEnable			= DRBattleUtility.Inst.IsDamageAmplifyEnable( Ctrl, targetShot );
		int						analyzeValue							= 0;
		bool					isNoSE							= false;
		DRDamageUtility.PlayerShotDamageEnemySpecialShot(	ref analyzeValue,				// AnalyzeValue 攻撃側の攻撃力
															ref isNoSE,					// IsNoSE
															damage,						// shotDamage 攻撃側の弾攻撃力
															breakableShotDamageRatio,	// 弾ブレイクボーナス
															shotElement,				// shotElement 攻撃側の攻撃属性
															damageResistanceKind,		// shotDamageResist 攻撃側のダメージ種別
															isDefenseIgnoring,			// isShotDefenseIgnoring 攻撃側の防御無視フラグ
															Ctrl,						// attackerPlayerCtrl
															targetShot,					// targetEnemy 被攻撃側
															minimumDamage,				// minDamage 保証ダメージ
															damageReduce * skillDamageIncrease,	// damagereduce = skillereduce * Skill
															isCleanHit,					// isspot
															isDamageAmplifyEnable,		// isdamageamp
															0f);						// bornus

		DRConstant.AttributeRelativeMeritsType resultAttribute = DRUtility.AttributeCheck(ShotNormalData.Element, targetShot.Element);
		// First contact passes !IsPenetrating here, while the TriggerStay path passes false.
		targetShot.TakeDamage(	this,
								analyzeValue,
								isNoSE,
								resultAttribute,
								isCleanHit, // 近接発生系スキル・常時展開スキルダメージ
								isDamageAmplifyEnable,
								isEnabledBreakableShotDamageRatio,
								!IsPenetrating,
								false,
								false );

		CreateDamageElementHitBlastEffectOnHitPosition
		(
			damageResistanceKind,
			shotElement,
			ShotNormalData.HitDamageEffectType,
			targetShot.UseGunData.Shot.ResistanceValues,
			targetShot.MyTransform.position + targetShot.CollisionOffset,
			targetShot.MyTransform.localPosition + targetShot.CollisionOffset,
			targetShot.ShotRadius,
			false
		);

		// Hit counting and the Golem camera shake apply only when the special shot lacks default
		// collision.
		if( !targetShot.IsDefaultCollision )
		{
			AddHitCount();

			if( ShotNormalData.Effect == DRData.EShotNormalEffect.Golem )
			{
				ShakeCamera();
			}
		}


		if( ShotNormalData.IsHoming ) //ホーミング弾の場合、命中なら弾消去
		{
			Object.Destroy( gameObject );
		}
	}

	public override void TriggerStay( DREnemyShotBase enemyShot, bool isCleanHit )
	{
		isCleanHit = ShotNormalData.IsHoming ? false : isCleanHit;

		base.TriggerStay( enemyShot, isCleanHit );

		//既に当たり判定を出してる場合は通さない
		if( IsNowFrameHitTarget( enemyShot.MyInstanceID ) ) { return; }


		// TriggerStayは連打判定のみ
		if( !ShotNormalData.IsMultihit )
		{
			return;
		}

		DREnemySpecialShot targetShot = enemyShot as DREnemySpecialShot;
		if( targetShot == null )
		{
			return;
		}

		if( !IsHitTiming( enemyShot.MyInstanceID, ShotNormalData.MultihitInterval ) )
		{
			return;
		}


		// ダメージ計算
		float					damage							= ShotNormalData.Damage;
		bool					isEnabledBreakableShotDamageRatio = ShotNormalData.IsEnabledBreakableShotDamageRatio;
		float					breakableShotDamageRatio		= ShotNormalData.BreakableShotDamageRatio;
		int						minimumDamage					= ShotNormalData.MinimumDamage;
		DRData.EElement			shotElement						= ShotNormalData.Element;
		int						damageResistanceKind			= ShotNormalData.DamageResistanceKind;
		bool					isDefenseIgnoring				= ShotNormalData.IsDefenseIgnoring;
		// Stay hits pass the skill increase alone as the multiplier, without the penetration
		// falloff used on first contact.
		float					skillDamageIncrease				= IsNormalShot ? 1.0f : Ctrl.ReceivedSkillEffect.SkillDamageIncrease;
		bool					isDamageAmplifyEnable			= DRBattleUtility.Inst.IsDamageAmplifyEnable( Ctrl, targetShot );
		int						analyzeValue							= 0;
		bool					isNoSE							= false;
		DRDamageUtility.PlayerShotDamageEnemySpecialShot(		ref	analyzeValue,				// AnalyzeValue 攻撃側の攻撃力
																ref	isNoSE,					// IsNoSE
																damage,						// shotDamage 攻撃側の弾攻撃力
																breakableShotDamageRatio,	// 弾ブレイクボーナス
																shotElement,					// shotElement 攻撃側の攻撃属性
																damageResistanceKind,			// shotDamageResist 攻撃側のダメージ種別
																isDefenseIgnoring,				// isShotDefenseIgnoring 攻撃側の防御無視フラグ
																Ctrl,							// attackerPlayerCtrl
																targetShot,						// targetEnemy 被攻撃側
																minimumDamage,					// minDamage 保証ダメージ
																skillDamageIncrease,			// technicduce = Tehcnic
																isCleanHit,						// isspot
																isDamageAmplifyEnable,			// isdamageamp
																0f);							// bornus

		DRConstant.AttributeRelativeMeritsType resultAttribute = DRUtility.AttributeCheck( ShotNormalData.Element, targetShot.Element );
		targetShot.TakeDamage(	this,
								analyzeValue,
								isNoSE,
								resultAttribute,
								isCleanHit, // 近接発生系スキル・常時展開スキルダメージ
								isDamageAmplifyEnable,
								isEnabledBreakableShotDamageRatio,
								false,
								false,
								false );

		CreateDamageElementHitBlastEffectOnHitPosition
		(
			damageResistanceKind,
			shotElement,
			ShotNormalData.HitDamageEffectType,
			targetShot.UseGunData.Shot.ResistanceValues,
			targetShot.MyTransform.position + targetShot.CollisionOffset,
			targetShot.MyTransform.localPosition + targetShot.CollisionOffset,
			targetShot.ShotRadius,
			false
		);

		if( !targetShot.IsDefaultCollision )
		{
			AddHitCount();

			if( ShotNormalData.Effect == DRData.EShotNormalEffect.Golem )
			{
				ShakeCamera();
			}
		}
	}

	public override void TriggerEnter( DREnemyBarrierManager.BarrierObject barrier, bool isCleanHitRaw )
	{
		bool isCleanHit = ShotNormalData.IsHoming ? false : isCleanHitRaw;

		base.TriggerEnter( barrier, isCleanHit );

		if( barrier.IsSuperBarrier )
		{
			// Destroy is deferred to the end of the frame, so this contact still goes through the
			// checks and can damage the barrier.
			UnityEngine.Object.Destroy( gameObject );
		}

		//既に当たり判定を出してる場合は通さない
		if( IsNowFrameHitTarget( barrier.MyInstanceID ) ) { return; }


		// 多段判定と貫通判定
		if( CheckHitEnemyBarrier( barrier ) == true )
		{
			return;
		}

		// 連打判定共通処理
		if( ShotNormalData.IsMultihit && !IsHitTiming( barrier.MyInstanceID, ShotNormalData.MultihitInterval ) )
		{
			return;
		}

		DamageEnemyBarrier( barrier, isCleanHit );

		if( ShotNormalData.IsHoming ) //ホーミング弾の場合、命中なら弾消去
		{
			Object.Destroy( gameObject );
		}
	}

	public override void TriggerStay( DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit )
	{
		isCleanHit = ShotNormalData.IsHoming ? false : isCleanHit;

		base.TriggerStay( barrier, isCleanHit );

		//既に当たり判定を出してる場合は通さない
		if( IsNowFrameHitTarget( barrier.MyInstanceID ) ) { return; }

		// TriggerStayは連打判定のみ
		if( !ShotNormalData.IsMultihit )
		{
			return;
		}

		// 連打判定共通処理
		if( !IsHitTiming( barrier.MyInstanceID, ShotNormalData.MultihitInterval ) )
		{
			return;
		}

		DamageEnemyBarrier( barrier, isCleanHit );
	}

	// ---------------------------------------
	// 多段
	
	private bool CheckHitEnemy( DREnemyCtrlBase enemy )
	{
		// 一回の弾で同じ敵に2回命中しない
		bool		isAlreadyHit			= false;
		// Linear scan. The first call for an enemy records it and returns false, which allows the
		// hit, and every later call for it returns true.
		foreach( DREnemyCtrlBase hitEnemy in HitEnemiesList )
		{
			if( hitEnemy == enemy )
			{
				isAlreadyHit = true;
				break;
			}
		}
		if( !isAlreadyHit )
		{
			HitEnemiesList.Add( enemy );
			return false;
		}

		return true;
	}

	/// <summary>
	/// Same rule for enemy shots, kept in a separate list.
	/// </summary>
	private bool CheckHitEnemyShot( DREnemyShotBase enemyShot )
	{
		// 一回の弾で同じ敵弾に2回命中しない
		bool		isAlreadyHit			= false;
		foreach( DREnemyShotBase hitEnemyShot in HitEnemyShotsList )
		{
			if( hitEnemyShot == enemyShot )
			{
				isAlreadyHit = true;
				break;
			}
		}
		if( !isAlreadyHit )
		{
			HitEnemyShotsList.Add( enemyShot );
			return false;
		}

		return true;
	}

	private void DamageEnemy( DREnemyCtrlBase enemy, bool isCleanHit )
	{
		// In delayed mode only the target, the clean-hit flag and the amplify check are queued.
		// Damage, effects and Hit run later in DelayHit.
		if( IsDelayCreate )
		{

			bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable( Ctrl, enemy );

			DelayHitInfoList.Add( new DRDelayHitInfo( enemy, isCleanHit, isDamageAmplifyEnable ) );	
		}
		else
		{
			// On the immediate path, damage is scaled by CalcDamageReduce and, for non-normal
			// shots, by the skill increase. Example: a sub rate of 0.8 after two counted
			// penetrations, with an increase of 1.5, gives 0.64 × 1.5 = 0.96.
			DRConstant.AttributeRelativeMeritsType resultAttribute = DRUtility.AttributeCheck( ShotNormalData.Element, enemy.Element );
			float damageReduce = CalcDamageReduce();
			float skillDamageIncrease = IsNormalShot ? 1.0f : Ctrl.ReceivedSkillEffect.SkillDamageIncrease;
			bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable( Ctrl, enemy );
			int analyzeValue = 0;
			bool isNoSE = false;
			DRDamageUtility.PlayerShotDamage(
												ref analyzeValue,
												ref isNoSE,
												ShotNormalData.Damage,
												ShotNormalData.Element,
												ShotNormalData.DamageResistanceKind,
												ShotNormalData.IsDefenseIgnoring,
												Ctrl,
												enemy,
												ShotNormalData.MinimumDamage,
												damageReduce * skillDamageIncrease,	// technicduce = DRPlayerNormalShotとPenetratingCountで決まる //for guntec
												isCleanHit,
												isDamageAmplifyEnable,
												0f	);


			enemy.TakeDamage(
				            this,
				            analyzeValue,
				            isNoSE,
				            0.1f,
				            resultAttribute,
				            isCleanHit,
				            isDamageAmplifyEnable,
				            GetDeathAnimation( enemy.EnemyUnitData.Size ),
				            true,
							false	);

			// Only normal shots touch the enemy's deceleration timer.
			if( IsNormalShot )
			{
				enemy.DecelerationSkillTimer( Ctrl );
			}


			// Hit destroys the bullet when it does not penetrate.
			Hit( enemy );
		}
	}

	private bool CheckHitEnemyBarrier( DREnemyBarrierManager.BarrierObject barrier )
	{
		bool		isAlreadyHit			= false;
		foreach( DREnemyBarrierManager.BarrierObject hitEnemyBarrier in HitEnemyBarrierList )
		{
			// Compares references, so two distinct barrier objects never count as the same hit.
			if( (object)hitEnemyBarrier == (object)barrier )
			{
				isAlreadyHit = true;
				break;
			}
		}
		if( !isAlreadyHit )
		{
			HitEnemyBarrierList.Add( barrier );
			return false;
		}

		return true;
	}

	private void DamageEnemyBarrier( DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit )
	{
		float damageReduce = CalcDamageReduce();
		float skillDamageIncrease = IsNormalShot ? 1.0f : Ctrl.ReceivedSkillEffect.SkillDamageIncrease;
		bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable( Ctrl, barrier );
		// The barrier damage value is returned directly, not through ref parameters, and uses the
		// barrier damage ratio.
		int analyzeValue = DRDamageUtility.PlayerShotDamageEnemyBarrier(	ShotNormalData.Damage,
																			ShotNormalData.BarrierDamageRatio,
																			ShotNormalData.IsDefenseIgnoring,
																			Ctrl,
																			ShotNormalData.MinimumDamage,
																			barrier,
																			damageReduce * skillDamageIncrease,	// technicduce = DRPlayerNormalShotとPenetratingCountで決まる //for guntec
																			isCleanHit,
																			isDamageAmplifyEnable,
																			0f );

		barrier.TakeDamage( this, ShotNormalData, analyzeValue, isCleanHit, isDamageAmplifyEnable, false, false );
		
		Hit( barrier );
	}

	protected void DelayHit( bool isAll )
	{
		// 遅延追加なしなら
		if( DelayHitInfoList.Count == 0 )
		{
			return;
		}

		// Apart from a full flush, only the first bullet to reach this in a frame resolves any queued hits.
		if( !isAll && DelayCreateEffectNum >= 1 )
		{
			return;
		}


		// ヒットエフェクト生成上限数取得
		int hitActionPerFrame		= DRData.DRDataManager.Instance.ParameterManager.BattleParameters.PlayerShotHitActionPerFrame;

		// 度本使う数を確定
		int remainingHitCount	= isAll == true                         ? DelayHitInfoList.Count :
						DelayHitInfoList.Count >= hitActionPerFrame       ? hitActionPerFrame : DelayHitInfoList.Count;



		// A partial call takes at most PlayerShotHitActionPerFrame entries, and a full one takes
		// them all. Example: 5 queued with a limit of 3 resolves 3 now and leaves 2 for a later
		// frame. Those 3 also close the shared ration for the other bullets.
		while( remainingHitCount > 0 )
		{
			// 対象情報
			DRDelayHitInfo			hitInfo			= DelayHitInfoList[0];


			// set attribute
			DRConstant.AttributeRelativeMeritsType	resultAttribute	= DRUtility.AttributeCheck( ShotNormalData.Element, hitInfo.Enemy.Element );

			// Queued hits use the skill increase alone as the multiplier.
			float damageReduce = IsNormalShot ? 1.0f : Ctrl.ReceivedSkillEffect.SkillDamageIncrease;
			int analyzeValue = 0;
			bool isNoSE = false;
			DRDamageUtility.PlayerShotDamage(
												ref analyzeValue,
												ref isNoSE,
												ShotNormalData.Damage,
												ShotNormalData.Element,
												ShotNormalData.DamageResistanceKind,
												ShotNormalData.IsDefenseIgnoring,
												Ctrl,
												hitInfo.Enemy,
												ShotNormalData.MinimumDamage,
												damageReduce,
												hitInfo.IsCleanHit,
												hitInfo.IsDamageAmplifyEnable,
												0f );


			hitInfo.Enemy.TakeDamage(
						                this,
						                analyzeValue,
										isNoSE,
						                0.1f,
						                resultAttribute,
						                hitInfo.IsCleanHit,
						                hitInfo.IsDamageAmplifyEnable,
						                GetDeathAnimation(hitInfo.Enemy.EnemyUnitData.Size),
						                true,
										false	);

			if( IsNormalShot )
			{
				hitInfo.Enemy.DecelerationSkillTimer( Ctrl );
			}

			// Hit can destroy a non-penetrating bullet, but this loop still finishes, because
			// Unity removes the object only at frame end.
			Hit( hitInfo.Enemy );

			hitInfo = null;

			// Entries resolve in arrival order, from the front of the list.
			DelayHitInfoList.RemoveAt( 0 );

			remainingHitCount--;
			// Raising the shared count here ends a partial DelayHit for every other bullet this frame.
			DelayCreateEffectNum++;

			if( DelayHitInfoList.Count <= 0 )
			{
				break;
			}
		}
	}

	private void Hit( DREnemyCtrlBase enemyCtrl )
	{
		if( enemyCtrl.IsDying )
		{
			//同時に死亡した場合でも、表示が出来るように
			CreateDefaultHitTextEffect( enemyCtrl, enemyCtrl.MyTransform.position );
		}

		// set SE
		PlayShotHitSE( enemyCtrl, enemyCtrl.RefModelObject );

		// ShieldEffect
		CreateShieldResistEffect( ShotNormalData.Element, enemyCtrl);


		// HitEffect
		CreateDamageElementHitBlastEffectOnHitPosition
		(
			ShotNormalData.DamageResistanceKind,
			ShotNormalData.Element,
			ShotNormalData.HitDamageEffectType,
			enemyCtrl.EnemyUnitData.ResistanceValues,
			enemyCtrl.MyTransform.position,
			enemyCtrl.CollisionPosition,
			enemyCtrl.SphereRadius,
			false
		);

		// 弾数カウント加算
		AddHitCount();

		// A non-penetrating bullet ends on its first resolved hit. The camera shake below still
		// runs because destruction is deferred.
		if( !IsPenetrating )
		{
			IsCollision = false;
			UnityEngine.Object.Destroy( gameObject );
		}

		if( ShotNormalData.Effect == DRData.EShotNormalEffect.Golem )
		{
			ShakeCamera();
		}
	}


	/// <summary>
	/// Barriers pass no resistance values, and the blast effect gets the barrier's invincible flag.
	/// </summary>
	private void Hit( DREnemyBarrierManager.BarrierObject barrier )
	{
		// HitEffect
		CreateDamageElementHitBlastEffectOnHitPosition
		(
			ShotNormalData.DamageResistanceKind,
			ShotNormalData.Element,
			ShotNormalData.HitDamageEffectType,
			null,
			barrier.LastPosition,
			barrier.CollisionPosition,
			barrier.Radius,
			barrier.IsInvincible
		);

		// 弾数カウント加算
		AddHitCount();

		if( !IsPenetrating )
		{
			IsCollision = false;
			UnityEngine.Object.Destroy( gameObject );
		}

		if( ShotNormalData.Effect == DRData.EShotNormalEffect.Golem )
		{
			ShakeCamera();
		}
	}

	/// <summary>
	///  Set Shot HitSE.
	/// </summary>
	private void PlayShotHitSE( DREnemyCtrlBase enemyCtrl, GameObject hitEffect = null )
	{
		if( enemyCtrl.IsValidDamageDown )
		{
			//ダメージダウンが有効な場合
			SysGame.Sound.PlaySE( HIT_SOUND_DAMAGE_DOWN, hitEffect );
		}
		else
		{
			// Outside damage-down, the normal hit sound plays in every case, after the resist or
			// critical sound when one applies. The resist sound is skipped when the leader skill
			// ignores disadvantage.
			DRConstant.AttributeRelativeMeritsType attribute = DRUtility.AttributeCheck( this.ShotNormalData.Element, enemyCtrl.Element );
			if( attribute == DRConstant.AttributeRelativeMeritsType.Disadvantage && !DRPlayerManager.Inst.HasLeaderSkillIgnoreDamageDisadvantage )
			{
				SysGame.Sound.PlaySE( "SE_Btl_Shot_Hit_Resist", hitEffect );
			}
			else if( attribute == DRConstant.AttributeRelativeMeritsType.Advantage )
			{
				SysGame.Sound.PlaySE( "SE_Btl_Shot_Hit_Critical", hitEffect );
			}
			SysGame.Sound.PlaySE( "SE_Btl_Shot_Hit_Normal", hitEffect );
		}
	}

	/// <summary>
	/// DestroyShotRangeOver
	/// </summary>
	protected void DestroyShotRangeOver()
	{
		//遅延ヒットが未処理なら処理し終えてから消す
		if( IsDelayCreate )
		{
			DelayHit( true );
		}

		IsCollision = false;

		if( _shotEffect != null )
		{
			// エフェクト停止するものは停止
			foreach( var item in _shotEffect.ParticleSystems )
			{
				item.Stop();
			}
			// エフェクト待機
			foreach( var item in _shotEffect.ParticleSystems )
			{
				// All systems were told to stop, and the bullet is destroyed as soon as one
				// reports it is not playing. Otherwise the bullet stays, and Update retries next
				// frame because IsRangeDestroy remains set.
				if( item.isPlaying )
					continue;

				UnityEngine.Object.Destroy( gameObject );
				break;
			}
		}
		else
		{
			UnityEngine.Object.Destroy( gameObject );
		}
	}

	protected override void ShakeCamera()
	{
		// Skipped while a 3D camera animation is already playing, so a running one is not
		// replaced.
		if( DRUtility.IsPlayCameraAnimation( DRUtility.SetAnimCameraType.All3D ) )
		{
			return;
		}

		DRUtility.PlayCameraAnimation( DRUtility.SetAnimCameraType.All3D, DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip( DRConstant.CameraShakeAnimID.Golem ) );
	}


	/// <summary>
	/// 弾数カウント加算
	/// </summary>
	protected void AddHitCount()
	{
		// 重複を避ける
		if( IsInterFrameHit ) { return; }

		// Bullets without a positive penetration cap never count hits.
		if( MaxPenetratingCount <= 0 ) { return; }

		IsInterFrameHit = true;
	}

	private float CalcDamageReduce()
	{
		float subrate = 1.0f;

		// Returns PenetratingSubRate raised to PenetratingCount. A rate of 0.8 with count 3 gives
		// 0.512, and count 0 gives 1.
		for( int i = 0; i < PenetratingCount; ++i )
		{
			subrate *= PenetratingSubRate;
		}

		return subrate;
	}

}
