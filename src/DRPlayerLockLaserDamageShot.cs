/*
 * Flies a homing lock-on laser toward a DRLockLaserTarget at constant speed, turning toward it
 * each frame. Start drops the shot when no target was assigned, copies target and shot data into
 * fields, and spawns the flight effect. Contact with anything other than the assigned enemy,
 * barrier or special shot is ignored. On contact with that target, HitCommon turns collision off,
 * plays an explosion, tells the target to detonate and schedules this object's destruction.
 */
using UnityEngine;
using DRData;

public class DRPlayerLockLaserDamageShot : DRPlayerShotBase
{
	/// <summary>
	/// 回転スピード.
	/// </summary>
	private const float RotationSpeed = 700f;

	/// <summary>
	/// 移動速度.
	/// </summary>
	private const float MovementSpeed = 30f;
	/// <summary>
	/// Extra turn rate picked once in Start with Unity's integer Random.Range, so 0 to 199 degrees
	/// per second are added to RotationSpeed.
	/// </summary>
	private float RandomRotationSpeed;

	/// <summary>
	/// 飛翔エフェクト.
	/// </summary>
	[SerializeField]
	private DRRecycleEffect _effectShot;

	/// <summary>
	/// 狙いを定めた敵の位置.
	/// </summary>
	[SerializeField]
	private Transform _targetTransform;

	[SerializeField]
	private DRData.EElement Element;

	[SerializeField]
	private float EffectScale;

	[SerializeField]
	private float CollisionOffsetZ;

	[SerializeField]
	private DREnemyCtrlBase TargetEnemy;

	[SerializeField]
	private DREnemyBarrierManager.BarrierObject TargetBarrierObject;

	[SerializeField]
	private DREnemySpecialShot TargetSpecialShot;

	/// <summary>
	/// レーザーターゲット.
	/// </summary>
	/// <value>The lock laser target.</value>
	public DRLockLaserTarget LockLaserTarget
	{
		get;
		set;
	}

	/// <summary>
	/// 回転方向.
	/// </summary>
	public DRShotCtrl.LaserDirection ShotDirection
	{
		get;
		set;
	}

	/// <summary>
	/// ショットデータ.
	/// </summary>
	public DRData.DRDataShotLockLaser Data
	{
		// Null when the gun's shot is not lock-laser data; SettingShotData checks for that.
		get { return GunData.Shot as DRData.DRDataShotLockLaser; }
	}

	/// <summary>
	/// Destroys the lock target reference and returns the flight effect to the pool.
	/// </summary>
	protected override void OnDestroy()
	{
		if (LockLaserTarget != null)
		{
			Destroy(LockLaserTarget);
			LockLaserTarget = null;
		}

		if (_effectShot != null)
		{
			_effectShot.Despawn();
			_effectShot = null;
		}
	}

	/// <summary>
	/// 開始時の処理.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		// A shot spawned without a target removes itself at once.
		if (LockLaserTarget == null)
		{
			Destroy(gameObject);
			return;
		}

		// データセット.
		SettingTargetData();
		SettingShotData();

		// 位置、回転を設定.
		_myTransform = transform;

		// Steering aims at this transform's position plus LockLaserTarget.EffectPosition.
		_targetTransform = LockLaserTarget.transform;

		// エフェクト生成.
		_effectShot = DRObjectRecycleManager.Inst.GetLockLaserShotEffect(DRData.EShotLockLaserEffect.Laser);
		_effectShot.Setup(DRTime.Group.PlayerShot, _myTransform, _myTransform.position, _myTransform.rotation);
		_effectShot.EffectColor = DRUtility.AttributeToColor(Element);
		_effectShot.SetParticleStartSize(EffectScale);
		_effectShot.Play();

		RandomRotationSpeed = 	Random.Range(0, 200);

		// ブリンクには当たり判定が必要なのでCTRのをベースに調整.
		IsCollision = true;
		// The radius is fixed here; only the Z offset comes from the shot data.
		ShotRadius = 1.0f;
		CollisionOffset = new Vector3(0.0f, 0.0f, CollisionOffsetZ);
	}

	/// <summary>
	/// 更新時の処理.
	/// </summary>
	protected override void Update()
	{
		base.Update();

		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];

		// With a living target the laser steers toward it. Otherwise it skips steering and only
		// flies straight ahead.
		if (LockLaserTarget != null && LockLaserTarget.IsAliveTarget())
		{
			// 移動方向を計算する.
			Vector3 velocity = _targetTransform.position + LockLaserTarget.EffectPosition - _myTransform.position;
			// The aim and forward vectors are flattened to the horizontal plane, so turning
			// happens only around the up axis.
			velocity.y = 0;
			velocity.Normalize();

			// 前方ベクトル.
			Vector3 forward = _myTransform.forward;
			forward.y = 0;
			forward.Normalize();

			// 時計回りの角度を求める.
			float clockwise = DRUtility.ClockwiseAngleBetweenVectors(forward, velocity, Vector3.up);

			// 左右どちらから回転すべきか求める.
			float leftRight;
			// A clockwise angle up to 180 degrees gives a positive turn sign; a larger angle gives
			// a negative one.
			if (clockwise <= 180)
			{
				leftRight = 1.0f;
			}
			else
			{
				leftRight = -1.0f;
			}

			// ターゲットに接近したら回転はせずに前進する.
			if (IsAbleTakeDamage())
			{
				// Within 0.5 units of the target the laser moves straight without turning. The
				// return skips the second move at the end.
				_myTransform.localPosition += _myTransform.forward * MovementSpeed * deltaTime;
				return;
			}

			// 回転する必要がある軸を計算する.
			float headingRotationRange = Vector3.Angle(forward, velocity);

			// 求めた回転する必要があるかを比較して、回転量を調整する.
			if (CalcRotationSpeed() * deltaTime > headingRotationRange)
			{
				// If a full-speed turn this frame would overshoot, the laser turns exactly the
				// remaining angle. At 750 degrees per second and 0.02 s the step is 15 degrees, so
				// a 10-degree gap closes at once.
				_myTransform.localRotation *= Quaternion.AngleAxis(headingRotationRange * leftRight, Vector3.up);
			}
			else
			{
				// Otherwise it turns at full speed in the fixed ShotDirection, negative for Left
				// and positive for anything else, regardless of the side computed above. A
				// 40-degree gap thus gets a 15-degree turn that way.
				leftRight = ShotDirection == DRShotCtrl.LaserDirection.Left ? -1 : 1;
				_myTransform.localRotation *= Quaternion.AngleAxis(leftRight * CalcRotationSpeed() * deltaTime, Vector3.up);
			}
		}

		// Forward movement at 30 units per second along the current heading.
		_myTransform.localPosition += _myTransform.forward * MovementSpeed * deltaTime;
	}

	/// <summary>
	/// Fills only the target fields still null, so targets set in the inspector take precedence
	/// over those of LockLaserTarget.
	/// </summary>
	private void SettingTargetData()
	{
		if (LockLaserTarget == null)
		{
			return;
		}

		if (TargetEnemy == null)
		{
			TargetEnemy = LockLaserTarget.TargetEnemy;
		}

		if (TargetBarrierObject == null)
		{
			TargetBarrierObject = LockLaserTarget.TargetBarrier;
		}

		if (TargetSpecialShot == null)
		{
			TargetSpecialShot = LockLaserTarget.TargetSpecialShot;
		}
	}

	/// <summary>
	/// Copies element, collision offset and effect scale from the lock-laser data. Without such
	/// data the fields keep their serialized values.
	/// </summary>
	private void SettingShotData()
	{
		if (Data == null)
		{
			return;
		}

		DRData.DRDataShotLockLaser Shot = Data;
		Element            = Shot.Element;
		CollisionOffsetZ   = Shot.CollisionOffset;
		EffectScale        = Shot.EffectScale;
	}

	/// <summary>
	/// 他オブジェクトのコリジョンに入った時の処理.
	/// </summary>
	override public void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit)
	{
		// Only the assigned enemy triggers the hit; other enemies are passed through.
		base.TriggerEnter(enemy, isCleanHit);

		if (IsNowFrameHitTarget(enemy.MyInstanceID))
		{
			return;
		}
		
		// ターゲットとは破壊しないようにチェック.
		if ((TargetEnemy != null)&&(enemy.gameObject == TargetEnemy.gameObject))
		{
			HitCommon();

			CreateDamageElementHitBlastEffectOnHitPosition(GunData.Shot.DamageResistanceKind, 
			                                               GunData.Shot.Element,
			                                               GunData.Shot.HitDamageEffectType,
			                                               enemy.EnemyUnitData.ResistanceValues,
			                                               enemy.MyTransform.position, enemy.CollisionPosition, enemy.SphereRadius, false);
		}
	}

	override public void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{
		base.TriggerEnter(barrier, isCleanHit);

		if (IsNowFrameHitTarget(barrier.MyInstanceID))
		{
			return;
		}

		// ターゲットとは破壊しないようにチェック.
		if (TargetBarrierObject != null && barrier == TargetBarrierObject)
		{
			// The blast effect is added only for invincible barriers; other barriers get just the
			// explosion from HitCommon.
			HitCommon();

			// 非破壊タイプだったら、ヒットエフェクトは消さずに新規追加したエフェクトと同時に再生を行う.
			if (barrier.IsInvincible)
			{
				CreateDamageElementHitBlastEffectOnHitPosition(GunData.Shot.DamageResistanceKind, 
				                                               GunData.Shot.Element,
				                                               GunData.Shot.HitDamageEffectType,
				                                               null, // 吸収情報不要
				                                               barrier.LastPosition, barrier.CollisionPosition, barrier.Radius, barrier.IsInvincible);
			}
		}
	}

	override public void TriggerEnter(DREnemyShotBase enemyShot, bool isCleanHit)
	{
		base.TriggerEnter(enemyShot, isCleanHit);

		if (IsNowFrameHitTarget(enemyShot.MyInstanceID))
		{
			return;
		}
		
		// ターゲットとは破壊しないようにチェック.並びに特殊弾限定.
		if (enemyShot is DREnemySpecialShot && (TargetSpecialShot != null)&&(enemyShot.gameObject == TargetSpecialShot.gameObject))
		{
			// Only a special shot that is this laser's own target counts.
			HitCommon();

			CreateDamageElementHitBlastEffectOnHitPosition(GunData.Shot.DamageResistanceKind, 
			                                               GunData.Shot.Element,
			                                               GunData.Shot.HitDamageEffectType,
			                                               enemyShot.UseGunData.Shot.ResistanceValues,
			                                               enemyShot.MyTransform.position + enemyShot.CollisionOffset,
			                                               enemyShot.MyTransform.localPosition + enemyShot.CollisionOffset,
			                                               enemyShot.ShotRadius, false);
		}
	}

	/// <summary>
	/// ブリンクはターゲットにヒットしても消えないが、ターゲットへのヒットが終わってダメージ行程のみになるようにする.
	/// また、レーザーに該当する元オブジェクトを破壊して、以後、コリジョン行程は行われないようにする.
	/// </summary>
	protected void HitCommon()
	{
		// Collision goes off first so no later trigger repeats the hit. Without a lock target the
		// method stops here and the object is not destroyed.
		IsCollision = false;

		if (LockLaserTarget == null)
		{
			return;
		}

		// エフェクト.
		DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetLockLaserShotEffect(DRData.EShotLockLaserEffect.Explosion);
		effect.Setup(DRTime.Group.PlayerShot, DRBattleUtility.Inst.RefShotHitParentTrans, _myTransform.position, _myTransform.rotation);
		effect.EffectColor = DRUtility.AttributeToColor(Element);
		effect.Play();

		SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Normal", effect.Effect, 0.0f);

		// レーザーターゲットへ起爆命令を送る.
		LockLaserTarget.Detonate(this);

		ShakeCamera();

		// 自分を破壊.
		Destroy(gameObject, 0.25f);
	}

	/// <summary>
	/// 　回転初速の取得.
	/// </summary>
	private float CalcRotationSpeed()
	{
		// Base 700 plus the random 0 to 199, so between 700 and 899 degrees per second.
		return RandomRotationSpeed + RotationSpeed;
	}

	/// <summary>
	/// ターゲットに接したかどうか.
	/// </summary>
	private bool IsAbleTakeDamage()
	{
		// Measures distance to the target transform alone, without EffectPosition, against a
		// 0.5-unit radius.
		return (_targetTransform.position - transform.position).magnitude <= 0.5f;
	}
}
