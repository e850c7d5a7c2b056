/*
 * Places a chain of explosions that steps forward from the firing point. The first shot moves
 * ExplosionStartRange ahead, shows a ready effect at once and spawns a child that sits
 * ExplosionRange further on. Each child waits ExplosionInterval seconds and then does the same, so
 * the chain grows until a shot's local z reaches 20. Every shot explodes 0.5 seconds after its
 * wait ends, switches its collider on at blast size and destroys itself one second later. Damage
 * reaches enemies, barriers and breakable special shots through the shared damage utilities.
 */
using System;
using UnityEngine;

public class DRPlayerContinuouslyExplosionShot : DRPlayerShotBase
{
	protected DRData.DRDataShotContinuityExplosive ShotExplosiveData;
	/// <summary>
	/// These are defaults only; Start overwrites both from the shot data.
	/// </summary>
	protected float FirstExplotionDistance = 2f;
	protected float NextExplotionDistance = 4f;

	private DRRecycleEffect _explosionEffect;

	private DRRecycleEffect _hitEffect;

	private bool IsCreatedExplosion;

	/// <summary>
	/// Counts up from the first Update. A child does nothing until this reaches ExplosionTimeMax,
	/// and every shot explodes once it passes ExplosionTimeMax + 0.5.
	/// </summary>
	private float ExplosionWaitTimer;

	private float ExplosionDeleteTimer;

	/// <summary>
	/// Stays 0 for the first shot, so that shot explodes after 0.5 seconds; a child gets its
	/// parent's NextExplotionTime.
	/// </summary>
	protected float ExplosionTimeMax;

	protected float NextExplotionTime;

	/// <summary>
	/// The parent sets this before the child's Start runs, which makes Start use the longer step
	/// distance and makes Update hold the child back.
	/// </summary>
	protected bool IsChildren;

	/// <summary>
	/// Guards the one-time ready effect and child spawn.
	/// </summary>
	private bool IsFinishedInit;

	/// <summary>
	/// Set by the first CollisionExecuted after the blast; the next timer check then turns
	/// collision off.
	/// </summary>
	private bool IsCollisionExecuted;

	public static int InstantKillDamage { get; set; }

	/// <summary>
	/// Handle of the ready sound, kept so Explode can fade it out; it is -1 until BulletHit plays
	/// the sound.
	/// </summary>
	private int SEID = -1;


	protected override void Start()
	{
		base.Start();

		ShotExplosiveData = (GunData.Shot as DRData.DRDataShotContinuityExplosive);
		// Applies the gun's angle as the Y rotation, so the forward steps below, and those of
		// every child, follow that heading.
		_myTransform.Rotate(new Vector3(_myTransform.localRotation.x, GunData.Angle, _myTransform.localRotation.z));
		IsCollision = false;

		FirstExplotionDistance = ShotExplosiveData.ExplosionStartRange;
		NextExplotionDistance = ShotExplosiveData.ExplosionRange;
		NextExplotionTime = ShotExplosiveData.ExplosionInterval;

		ShotRadius = ShotExplosiveData.CollisionRadius;
		CollisionOffset = new Vector3(0.0f, 0.0f, ShotExplosiveData.CollisionOffset);

		if (IsChildren) {
			MyTransform.localPosition += MyTransform.forward * NextExplotionDistance;
		} else {
			MyTransform.localPosition += MyTransform.forward * FirstExplotionDistance;
		}

		IsCreatedExplosion = false;
		IsCollisionExecuted = false;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	protected override void Update()
	{
		base.Update();

		// Any shot past local z 20 is removed at once, whether or not it has exploded.
		if (MyTransform.localPosition.z > 20f) {
			UnityEngine.Object.Destroy(gameObject);
			return;
		}

		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];
		ExplosionWaitTimer += deltaTime;
		
		// Example with ExplosionInterval 0.3: the first shot readies at once and explodes at 0.5
		// s. Its child readies 0.3 s after it was made and explodes at 0.8 s on its own timer, and
		// the next child repeats this.
		if (IsChildren && ExplosionWaitTimer < ExplosionTimeMax) {
			return;
		}

		// Runs once per shot when its wait ends: it shows the ready effect and spawns a child only
		// while the shot is still short of z 20.
		if (!IsFinishedInit) {
			BulletHit();

			if (MyTransform.localPosition.z < 20f) {
				CreateChildren();
			}

			IsFinishedInit = true;
		}

		UpdateExplosionWaitTimer(deltaTime);
		UpdateDeleteTimer(deltaTime);
	}

	public override void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit)
	{
		base.TriggerEnter(enemy, isCleanHit);
		if (this.IsNowFrameHitTarget(enemy.MyInstanceID)) {
			return;
		}
		this.DamageEnemy(enemy, isCleanHit);
	}

	public override void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{
		base.TriggerEnter(barrier, isCleanHit);
		if (this.IsNowFrameHitTarget(barrier.MyInstanceID)) {
			return;
		}
		this.DamageEnemyBarrier(barrier, isCleanHit);
	}
	/// <summary>
	/// 敵の弾が当たった時の処理
	/// </summary>
	/// <param name="enemyShot">Enemy shot.</param>
	public override void TriggerEnter(DREnemyShotBase enemyShot, bool isCleanHit)
	{
		base.TriggerEnter(enemyShot, isCleanHit);

		if (this.IsNowFrameHitTarget(enemyShot.MyInstanceID)) {
			return;
		}

		DREnemySpecialShot specialShot = enemyShot as DREnemySpecialShot;
		if (specialShot == null) {
			return;
		}

		float damage = this.ShotExplosiveData.Damage;
		bool ignoreRatio = this.ShotExplosiveData.IsEnabledBreakableShotDamageRatio;
		float ratio = this.ShotExplosiveData.BreakableShotDamageRatio;
		int minimumDamage = this.ShotExplosiveData.MinimumDamage;
		DRData.EElement shotElement = this.ShotExplosiveData.Element;
		int damageResistanceKind = this.ShotExplosiveData.DamageResistanceKind;
		bool isDefenceIgnore = this.ShotExplosiveData.IsDefenseIgnoring;
		DRConstant.AttributeRelativeMeritsType advantageState = DRUtility.AttributeCheck(this.ShotExplosiveData.Element, specialShot.Element);
		// Normal shots use a rate of 1; skill-fired shots use the owner's received skill damage
		// increase.
		float skillIncreaseRate = (!this.IsNormalShot) ? this.Ctrl.ReceivedSkillEffect.SkillDamageIncrease : 1f;
		bool isDamageAmplify = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, specialShot);
		int resultDamage = 0;
		bool isMinimumDamage = false;
		// The utility fills resultDamage and isMinimumDamage by reference; ignoreRatio is passed
		// to TakeDamage separately.
		DRDamageUtility.PlayerShotDamageEnemySpecialShot(ref resultDamage, ref isMinimumDamage, damage, ratio, shotElement, damageResistanceKind, isDefenceIgnore, this.Ctrl, specialShot, minimumDamage, skillIncreaseRate, isCleanHit, isDamageAmplify, 0f);
		specialShot.TakeDamage(this, resultDamage, new bool?(isMinimumDamage), advantageState, isCleanHit, isDamageAmplify, ignoreRatio, false, false, false);
		// The blast effect is placed at the special shot's position plus its collision offset.
		this.CreateDamageElementHitBlastEffectOnHitPosition(this.ShotExplosiveData.DamageResistanceKind, shotElement, this.ShotExplosiveData.HitDamageEffectType, specialShot.GetResistanceValues(), specialShot.MyTransform.position + specialShot.CollisionOffset, specialShot.MyTransform.localPosition + specialShot.CollisionOffset, specialShot.ShotRadius, false);
	}

	public override void CollisionExecuted()
	{
		base.CollisionExecuted();
		// Calls made before Explode leave the flag unset.
		if (this.IsCreatedExplosion && !this.IsCollisionExecuted) {
			this.IsCollisionExecuted = true;
		}
	}

	protected void CreateChildren()
	{
		GameObject shotObject = new GameObject("Shot");
		// The child is a new object under the shared shot parent, placed at this shot's local
		// position and lifted to the battle shot height; its own Start then pushes it forward.
		shotObject.transform.parent = DRBattleUtility.Inst.RefShotParentTrans;
		Vector3 localPosition = this.MyTransform.localPosition;
		localPosition.y = DRConstant.BattleShotHeight;
		shotObject.transform.localPosition = localPosition;
		DRPlayerContinuouslyExplosionShot childShot = shotObject.AddComponent<DRPlayerContinuouslyExplosionShot>();
		childShot.Init(this.Ctrl, this.GunData);
		childShot.IsNormalShot = this.IsNormalShot;
		childShot.IsChildren = true;
		// These fields are set after AddComponent but before Unity later calls the child's Start,
		// so Start sees IsChildren and resets IsCollision to false itself.
		childShot.IsCollision = false;
		childShot.ExplosionTimeMax = this.NextExplotionTime;
		DRCollisionManager.Inst.AddPlayerShot(childShot, this.GunData.Shot.Type);
	}

	private void BulletHit()
	{
		// Collision stays off through the ready phase; Explode switches it on.
		this.IsCollision = false;
		Transform shotHitParentTrans = DRBattleUtility.Inst.RefShotHitParentTrans;
		// CreateHitEffect places the effect at the parent's pose; the effect is then moved to this
		// shot's position and tinted with the element colour.
		this._hitEffect = this.CreateHitEffect(shotHitParentTrans);
		this._hitEffect.MyTransform.parent = DRBattleUtility.Inst.RefShotHitParentTrans;
		this._hitEffect.MyTransform.position = this._myTransform.position;
		this._hitEffect.TimeGroup = new DRTime.Group?(DRTime.Group.PlayerShot);
		this._hitEffect.EffectColor = DRUtility.AttributeToColor(this.ShotExplosiveData.Element);
		this._hitEffect.Play(false);
		this.SEID = SysGame.Sound.PlaySE("SE_Btl_Shot_Devil_ContinuouslyExp_Ready", this._hitEffect.Effect, 0f);
	}

	private void DamageEnemy(DREnemyCtrlBase enemy, bool isCleanHit)
	{
		DRConstant.AttributeRelativeMeritsType advantageState = DRUtility.AttributeCheck(this.ShotExplosiveData.Element, enemy.Element);
		float skillIncreaseRate = (!this.IsNormalShot) ? this.Ctrl.ReceivedSkillEffect.SkillDamageIncrease : 1f;
		bool isDamageAmplify = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, enemy);
		int resultDamage = 0;
		bool isMinimumDamage = false;
		DRDamageUtility.PlayerShotDamage(ref resultDamage, ref isMinimumDamage, this.ShotExplosiveData.Damage, this.ShotExplosiveData.Element, this.ShotExplosiveData.DamageResistanceKind, this.ShotExplosiveData.IsDefenseIgnoring, this.Ctrl, enemy, this.ShotExplosiveData.MinimumDamage, skillIncreaseRate, isCleanHit, isDamageAmplify, 0f);
		enemy.TakeDamage(this, resultDamage, new bool?(isMinimumDamage), 0.1f, advantageState, isCleanHit, isDamageAmplify, DRPlayerShotBase.GetDeathAnimation(enemy.EnemyUnitData.Size), true, false);
		// Only normal shots call the enemy's deceleration skill timer.
		if (this.IsNormalShot) {
			enemy.DecelerationSkillTimer(this.Ctrl);
		}
		this.DamageHit(enemy);
	}

	private void DamageHit(DREnemyCtrlBase enemyCtrl)
	{
		this.CreateShieldResistEffect(this.ShotExplosiveData.Element, enemyCtrl);
		// A dying enemy gets the default hit text instead of the element blast; the shield resist
		// effect runs first in both cases.
		if (enemyCtrl.IsDying) {
			CreateDefaultHitTextEffect(enemyCtrl, enemyCtrl.MyTransform.position);
		} else {
			this.CreateDamageElementHitBlastEffectOnHitPosition(this.ShotExplosiveData.DamageResistanceKind, this.ShotExplosiveData.Element, this.ShotExplosiveData.HitDamageEffectType, enemyCtrl.EnemyUnitData.ResistanceValues, enemyCtrl.MyTransform.position, enemyCtrl.CollisionPosition, enemyCtrl.SphereRadius, false);
		}
	}

	private void DamageEnemyBarrier(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{
		float skillIncreaseRate = (!this.IsNormalShot) ? this.Ctrl.ReceivedSkillEffect.SkillDamageIncrease : 1f;
		bool isDamageAmplify = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, barrier);
		int damage = DRDamageUtility.PlayerShotDamageEnemyBarrier(this.ShotExplosiveData.Damage, this.ShotExplosiveData.BarrierDamageRatio, this.ShotExplosiveData.IsDefenseIgnoring, this.Ctrl, this.ShotExplosiveData.MinimumDamage, barrier, skillIncreaseRate, isCleanHit, isDamageAmplify, 0f);
		barrier.TakeDamage(this, this.ShotExplosiveData, damage, isCleanHit, isDamageAmplify, false, false);
		this.DamageHitBarrier(barrier);
	}

	private void DamageHitBarrier(DREnemyBarrierManager.BarrierObject barrier)
	{
		// The blast uses the barrier's last position, no resistance values and the barrier's
		// invincibility flag.
		this.CreateDamageElementHitBlastEffectOnHitPosition(this.ShotExplosiveData.DamageResistanceKind, this.ShotExplosiveData.Element, this.ShotExplosiveData.HitDamageEffectType, null, barrier.LastPosition, barrier.CollisionPosition, barrier.Radius, barrier.IsInvincible);
	}

	private void Explode()
	{
		this._explosionEffect = this.CreateExplosionEffect();
		this._explosionEffect.MyTransform.parent = DRBattleUtility.Inst.RefShotEffectTrans;
		this._explosionEffect.TimeGroup = new DRTime.Group?(DRTime.Group.PlayerShot);
		this._explosionEffect.Play(false);
		this.IsCreatedExplosion = true;
		this.IsCollision = true;
		// The collider grows to the explosion size for the blast.
		this.ShotRadius = this.ShotExplosiveData.CollisionSizeExplosion;
		this.CollisionOffset = new Vector3(0f, 0f, this.ShotExplosiveData.CollisionOffset);
		// Fades out the ready sound from BulletHit before the blast sound plays.
		SysGame.Sound.Stop(this.SEID, SysSound.FadeTimeType.Short);
		SysGame.Sound.PlaySE("SE_Btl_Shot_Devil_ContinuouslyExp", base.gameObject, 0f);
		this.ShakeCamera();
	}
	
	private DRRecycleEffect CreateHitEffect(Transform shotParentTransform)
	{
		DRRecycleEffect result = null;
		result = DRObjectRecycleManager.Inst.GetExplosionHitEffect(this.ShotExplosiveData.EffectShot);
		result.MyTransform.position = shotParentTransform.position;
		result.MyTransform.rotation = shotParentTransform.rotation;
		return result;
	}

	private DRRecycleEffect CreateExplosionEffect()
	{
		DRRecycleEffect result = null;
		result = DRObjectRecycleManager.Inst.GetExplosionEffect(this.ShotExplosiveData.EffectShot);
		result.EffectColor = DRUtility.AttributeToColor(this.ShotExplosiveData.Element);
		result.MyTransform.position = this._myTransform.position;
		result.MyTransform.rotation = this._myTransform.rotation;
		return result;
	}

	private void UpdateExplosionWaitTimer(float deltaTime)
	{
		// Once the timer is past ExplosionTimeMax + 0.5, the first call explodes. Later calls turn
		// collision off after CollisionExecuted has run, so the blast collider stays on only until
		// that point.
		if (this.ExplosionWaitTimer > 0.5f + this.ExplosionTimeMax) {
			if (!this.IsCreatedExplosion) {
				this.Explode();
			} else if (this.IsCollisionExecuted) {
				this.IsCollision = false;
			}
		}
	}

	private void UpdateDeleteTimer(float deltaTime)
	{
		// The object is destroyed one second after the blast.
		if (this.IsCreatedExplosion) {
			this.ExplosionDeleteTimer += deltaTime;
			if (this.ExplosionDeleteTimer > 1f) {
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}

	protected override void ShakeCamera()
	{
		if (DRUtility.IsPlayCameraAnimation(DRUtility.SetAnimCameraType.All3D)) {
			return;
		}
		// Uses the SS shake clip, where the combo shot uses S.
		DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D, DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.SS));
	}
}
