/*
 * Moves a player homing laser shot toward the nearest enemy, enemy special shot or enemy barrier,
 * and applies damage when it hits one. Start resolves the shot's data class, builds its trailing
 * effect, picks a lock target and records that target's position. Update then re-checks the lock,
 * turns the shot toward the target, advances it with growing acceleration and stops it on the
 * target point. The TargetEnemy, TargetSpecialShot, TargetBarrier and TargetTransform fields are
 * shared state: TargetCollisionPosition only uses the one whose transform matches TargetTransform,
 * and falls back to a fixed point ahead when none does. The TriggerEnter overloads compute damage,
 * switch off collision and updating, and destroy the object half a second later.
 */
using UnityEngine;
using System;

/// <summary>
/// プレイヤーが発射する追尾型ビーム.
/// </summary>
public class DRPlayerHomingLaserShot : DRPlayerShotBase
{
	/// <summary>
	/// 旋回速度の最大.
	/// </summary>
	private const float RotationSpeedMax = 1800f;

	/// <summary>
	/// 加速度の増加量.
	/// </summary>
	private const float AccelerationSpeed = 5f;

	/// <summary>
	/// Aim point used when nothing is locked. Its z of 18 is also where an unlocked shot destroys
	/// itself in Update.
	/// </summary>
	private static readonly Vector3 NoLockTargetPosition = new Vector3(0.0f, 0.0f, 18.0f);
	/// <summary>
	/// 現在のターゲットの敵を参照.
	/// </summary>
	private DREnemyCtrlBase TargetEnemy;

	/// <summary>
	/// 現在のターゲットの特殊敵弾を参照
	/// </summary>
	private DREnemySpecialShot TargetSpecialShot;

	/// <summary>
	/// 現在のターゲットの防壁を参照
	/// </summary>
	private DREnemyBarrierManager.BarrierObject TargetBarrier;

	/// <summary>
	/// 現在のターゲットの Transform を参照.
	/// </summary>
	private Transform TargetTransform;

	/// <summary>
	/// 演出のパーティクル.
	/// </summary>
	private DRRecycleEffect _effectShot;

	/// <summary>
	/// 移動速度.
	/// </summary>
	private float MovementSpeed;

	/// <summary>
	/// ランダムな旋回速度の加算値.
	/// </summary>
	private float RandomRotationSpeed;

	/// <summary>
	/// 旋回速度.
	/// </summary>
	private float RotationSpeed = 100f;

	/// <summary>
	/// 対象への命中位置補正.
	/// </summary>
	private Vector3 ImpactOffset = Vector3.zero;

	/// <summary>
	/// 加速度.
	/// </summary>
	private float AccelSpeed = 1f;

	/// <summary>
	/// 対象の直前の座標.
	/// 対象がNullもしくは、破棄されている場合、
	/// 対象の直前の座標へ飛んでいく.
	/// </summary>
	private Vector3 PrevTargetLocalPosition;

	/// <summary>
	/// 敵がいない時などの画面フィールドをまっすぐ飛ぶとき.
	/// </summary>
	private bool _isFieldShotHomingLaser;

	/// <summary>
	/// 追尾型共通パラメータ.
	/// </summary>
	public DRData.DRDataShotHomingLaser HomingData { get; set; }

	/// <summary>
	/// 命中時に弾を反らす追尾型共通パラメータ
	/// </summary>
	public DRData.DRDataShotReflectionHomingLaser ReflectionHomingData { get; set; }

	/// <summary>
	/// 真空管ショットの曲がり方向.
	/// </summary>
	public DRShotCtrl.LaserDirection ShotDirection { get; set; }

	/// <summary>
	/// 敵がいない時などの画面フィールドをまっすぐ飛ぶとき.
	/// </summary>
	public bool IsFieldShotHomingLaser
	{
		get { return _isFieldShotHomingLaser; }
		set { _isFieldShotHomingLaser = value; }
	}

	/// <summary>
	/// 旋回への影響倍率.
	/// </summary>
	private float HomingCoefficient;

	/// <summary>
	/// 現在のターゲットの命中位置.
	/// </summary>
	private Vector3 TargetCollisionPosition
	{
		// Checks the barrier, then the special shot, then the enemy, and takes the first whose
		// transform equals TargetTransform, so stale references to the other kinds are ignored.
		// ImpactOffset shifts the point sideways on x. Example: an enemy collision point of
		// (2,0,10) with an offset of (0.3,0,0) gives (2.3,0,10).
		get {
			Vector3 position = Vector3.zero;

			if((TargetBarrier != null) && (TargetBarrier.TargetObject != null) && (TargetTransform == TargetBarrier.TargetObject.transform)) {
				position = TargetBarrier.CollisionPosition + ImpactOffset;
			}
			else if((TargetSpecialShot != null) && (TargetTransform == TargetSpecialShot.transform)) {
				// Special shots use their local position plus their own collision offset rather
				// than a CollisionPosition member.
				position = TargetSpecialShot.MyTransform.localPosition + TargetSpecialShot.CollisionOffset + ImpactOffset;
			}
			else if((TargetEnemy != null) && (TargetTransform == TargetEnemy.transform)) {
				position = TargetEnemy.CollisionPosition + ImpactOffset;
			}
			else {
				// No offset is added here, so every unlocked shot aims at exactly (0,0,18).
				position = NoLockTargetPosition;
			}

			return position;
		}
	}

	protected override void OnDestroy()
	{
		// Clears the effect colour and despawns the effect, then nulls the reference so a second
		// call does nothing.
		if(_effectShot != null) {
			_effectShot.EffectColor = DRConstant.NothingColor;
			_effectShot.Despawn();
			_effectShot = null;
		}
	}

	protected override void Start()
	{
		// base.Start runs first. SetShotType must come before SetHomingCoefficient and
		// CreateBulletEffect, because both read HomingData or ReflectionHomingData.
		base.Start();
		
		// 各自機狙い型の データクラスを参照を取得
		SetShotType();
		
		// 旋回速度への影響倍率を取得
		SetHomingCoefficient();
		
		// Cached before CreateBulletEffect and SetTargetTransform, because both use _myTransform.
		_myTransform = transform;

		// 移動速度の初期化
		MovementSpeed = this.GunData.Shot.Speed;

		// エフェクトのインスタンス生成
		CreateBulletEffect();

		// ショットのターゲットのtransformを設定
		Transform currentTransform = null;
		// In shot viewer mode the nearest-target search starts from a dummy object. Otherwise it
		// starts from the player controller's transform.
		if(DRBattleUtility.IsShotViewerMode) {
			currentTransform = DRBattleUtility.Inst.DummyObj.transform;
		}
		else {
			if(this.Ctrl != null) {// デバッグ時　かつ プレイヤーがいない時は何もしない
				currentTransform = this.Ctrl.MyTransform;
			}
		}

		// Locks the nearest valid target and sets ImpactOffset. TargetCollisionPosition depends on
		// the fields set here, so this must run before the field-shot facing below.
		SetTargetTransform(currentTransform);

		// フィールドをまっすぐ飛ぶ場合の処理
		if(this.IsFieldShotHomingLaser) {
			// The direction is flattened to the XZ plane so the shot only yaws. With no lock, the
			// shot faces (0,0,18).
			Vector3 forward = this.TargetCollisionPosition - this._myTransform.localPosition;
			forward.y = 0f;
			forward.Normalize();

			this._myTransform.forward = forward;// ターゲット位置の正前を向かせる

			// GunData.Angle is added as a yaw in degrees about world up, after the shot has been
			// pointed at the target.
			this._myTransform.Rotate(Vector3.up, this.GunData.Angle); // 射出角度を加える
		}

		// 旋回速度の加算値をランダムで決定
		this.RandomRotationSpeed = UnityEngine.Random.Range(0, 200);
		
		// 他のコリジョンと当たり判定有無を設定
		this.IsCollision = true;

		// ショットのコリジョン情報を設定.
		this.ShotRadius = this.GunData.Shot.CollisionRadius;
		// The collision centre is offset along local z by the data's collision offset.
		this.CollisionOffset = new Vector3(0f, 0f, GunData.Shot.CollisionOffset);

		// Seeds PrevTargetLocalPosition so the first Update already has a last known target point.
		UpdatePrevTargetLocalPosition();
	}
	
	/// <summary>
	/// 毎フレームの更新処理.
	/// </summary>
	protected override void Update()
	{
		// Order matters here. Re-targeting comes before steering, steering comes before moving,
		// and the target point is recorded only after moving.
		base.Update();
		
		// 前フレームの更新時間を取得
		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];

		UpdateHomingTargetTransform();

		// 弾の方向の計算等を行う
		if(this.TargetEnemy != null && this.TargetEnemy.InstanceData.Hp > 0) {
			CalclateDirection();
		}
		else if(this.TargetSpecialShot != null && !this.TargetSpecialShot.IsDying && this.TargetSpecialShot.IsCollision) {
			CalclateDirection();
		}
		else if(this.TargetBarrier != null && this.TargetBarrier.IsActive) {
			CalclateDirection();
		}
		else if(this.PrevTargetLocalPosition.z > this.MyTransform.localPosition.z) {
			// With no live target, the shot still steers toward the last recorded point, but only
			// while that point lies ahead of it on z. Once the shot has passed that z, it flies
			// straight.
			CalclateDirection();
		}

		// AccelSpeed starts at 1 and grows by 5 per second of PlayerShot time. After one second,
		// each step is therefore about six times the base speed.
		Vector3 addPosition = _myTransform.forward * MovementSpeed * deltaTime * AccelSpeed;
		
		// 指定位置まで近づいたら移動をやめる
		float addDistance = CalcDistanceNotSqrt(addPosition + _myTransform.localPosition, _myTransform.localPosition);
		// Both distances are squared, so the comparison still holds. Example: a step of length 0.5
		// (squared 0.25) against a target 0.4 away (squared 0.16) fails the test, so the shot is
		// placed on the target point instead of overshooting.
		float reachDistance = CalcDistanceNotSqrt(this.TargetCollisionPosition, _myTransform.localPosition);
		
		if(addDistance < reachDistance)
		{
			// 座標 + (方向 * 移動速度 * 移動速度係数)
			_myTransform.localPosition += addPosition;
		}
		else
		{
			_myTransform.localPosition = TargetCollisionPosition;
		}

		// 加速処理
		AccelSpeed += AccelerationSpeed * deltaTime;
		
		// Records the target point after moving, so CalclateDirection can use it if
		// TargetTransform is lost.
		this.UpdatePrevTargetLocalPosition();
		
		// 敵がいない時など自機狙いをしない時.
		if(this.TargetTransform == null) {
			// Unlocked shots remove themselves once they reach z 18. Collision and updating are
			// switched off first.
			if(NoLockTargetPosition.z <= this.MyTransform.localPosition.z) {
				this.IsCollision = false;
				this.enabled = false;
				Destroy(this.gameObject);
			}
		}
	}

	/// <summary>
	/// 平方根を計算しない距離
	/// </summary>
	/// <param name="target"></param>
	/// <param name="now"></param>
	/// <returns></returns>
	private float CalcDistanceNotSqrt(Vector3 target, Vector3 now)
	{
		// Returns the squared distance, so (3,4,0) against the origin gives 25, not 5. Only
		// compare it with other values from this method.
		float xRange =  target.x - now.x;
		float yRange =  target.y - now.y;
		float zRange =  target.z - now.z;

		return (xRange * xRange) + (yRange * yRange) + (zRange * zRange);
	}
		
	/// <summary>
	/// ロックオンマーカー表示フラグを取得する
	/// </summary>
	/// <returns></returns>
	public bool IsTargetCircleVisible()
	{
		// 弾のデータクラスが無い時
		if(this.HomingData == null) {
			// Reflection homing shots never set HomingData, so they always return false here.
			return false;
		}
		
		return (HomingData.TargetCircleVisibleType == DRData.EShotTargetCircleVisible.Visible);
	}
	
	public override void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit)
	{
		// The base handling runs first. After that, a second hit on the same instance within one
		// frame is ignored.
		base.TriggerEnter(enemy, isCleanHit);
		
		// すでに同フレームで敵（顔）に当たっているなら何もせずに抜ける
		if(IsNowFrameHitTarget(enemy.MyInstanceID)) {
			return;
		}
		
		// 各データクラスからダメージ防御耐性番号属性命中エフェクトを取得
		int damageResistanceKind = 0;
		// These defaults are used when the shot type is neither homing kind.
		DRData.EElement element = DRData.EElement.None;
		DRData.EDamageElementType damageElementType = DRData.EDamageElementType.Blow;

		if(this.GunData.Shot.Type == DRData.EShotType.HomingLaser) {
			damageResistanceKind = this.HomingData.DamageResistanceKind;
			element = this.HomingData.Element;
			damageElementType = this.HomingData.HitDamageEffectType;
		}
		else if(this.GunData.Shot.Type == DRData.EShotType.ReflectionHomingLaser) {
			damageResistanceKind = this.ReflectionHomingData.DamageResistanceKind;
			element = this.ReflectionHomingData.Element;
			damageElementType = this.ReflectionHomingData.HitDamageEffectType;
		}
		
		// The hit effect is placed using the enemy's position, collision point and radius, and it
		// takes the enemy's resistance values. The same object then anchors the hit sound.
		GameObject hitEffect = this.CreateDamageElementHitBlastEffectOnHitPosition(damageResistanceKind,
																			 		element,
																				 	damageElementType,
																				 	enemy.EnemyUnitData.ResistanceValues,
																				 	enemy.MyTransform.position,
																				 	enemy.CollisionPosition,
																				 	enemy.SphereRadius);
		PlayShotHitSE(enemy, hitEffect);

		// Damage is computed with isCleanHit false, regardless of the argument passed to this
		// method.
		this.TakeDamageEnemy(enemy, false);
		
		// ショットのPhysics.SphereCastAllによる追尾禁止
		this.IsCollision = false;

		// 他のコリジョンと接触したら処理を止めて削除
		this.enabled = false;
		// Collision and Update are switched off at once. The object itself is destroyed 0.5
		// seconds later.
		Destroy(this.gameObject, 0.5f);
	}
	
	/// <summary>
	/// ショットの攻撃力をエネミーのHPに代入
	/// </summary>
	private void TakeDamageEnemy(DREnemyCtrlBase enemy, bool isCleanHit)
	{
		// 現在の武器データクラスから攻撃力等を参照
		float damageCoefficient = this.GunData.Shot.Type == DRData.EShotType.HomingLaser ? 
									this.GunData.Shot.Damage : 
									this.ReflectionHomingData.ReflectionCoefficient;
		
		// The relation between the shot element and the enemy element is passed on to
		// enemy.TakeDamage.
		DRConstant.AttributeRelativeMeritsType relativeMeritsType = DRUtility.AttributeCheck(this.GunData.Shot.Element, enemy.Element);

		// Plain homing lasers add no fixed reflection term. Reflection homing lasers use
		// ReflectionFixed, and their coefficient above comes from ReflectionCoefficient instead of
		// Shot.Damage.
		float reflectionFixCoefficient = this.GunData.Shot.Type == DRData.EShotType.HomingLaser ? 
									0f : 
									this.ReflectionHomingData.ReflectionFixed;

		// Normal shots use a multiplier of 1. Skill shots take SkillDamageIncrease from the
		// controller's received skill effect.
		float skillDamagePerCent = this.IsNormalShot == true ?
									1f :
									this.Ctrl.ReceivedSkillEffect.SkillDamageIncrease;

		// ダメージアンプ発動するかどうか代入
		bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, enemy);
		
		// 単体ダメージ計算
		int resultDamage = 0;
		bool isMinimumDamage = false;
		// Fills resultDamage and isMinimumDamage through its ref parameters.
		DRDamageUtility.PlayerShotDamage(ref resultDamage,
										   ref isMinimumDamage,
										   damageCoefficient,
										   this.GunData.Shot.Element,
										   this.GunData.Shot.DamageResistanceKind,
										   false,
								           this.Ctrl,
								           enemy,
								           this.GunData.Shot.MinimumDamage,
								           skillDamagePerCent,
								           isCleanHit,
								           isDamageAmplifyEnable,
								           reflectionFixCoefficient);
		// ダメージを入力
		enemy.TakeDamage(this,
						resultDamage,
						isMinimumDamage,
						0.1f, 
						relativeMeritsType, 
						isCleanHit, 
						isDamageAmplifyEnable,
						DRPlayerShotBase.GetDeathAnimation(enemy.EnemyUnitData.Size) );

		// Only normal shots call DecelerationSkillTimer on the enemy.
		if(this.IsNormalShot) {
			enemy.DecelerationSkillTimer(this.Ctrl);
		}
	}
	
	public override void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{
		base.TriggerEnter(barrier, isCleanHit);

		// すでに同フレームで敵（顔）に当たっているなら何もせずに抜ける
		if(this.IsNowFrameHitTarget(barrier.MyInstanceID)) {
			return;
		}

		// 各データクラスからダメージ防御耐性番号属性命中エフェクトを取得
		int damageResistanceKind = 0;
		DRData.EElement element = DRData.EElement.None;
		DRData.EDamageElementType damageElementType = DRData.EDamageElementType.Blow;

		if(this.GunData.Shot.Type == DRData.EShotType.HomingLaser) {
			damageResistanceKind = this.HomingData.DamageResistanceKind;
			element = this.HomingData.Element;
			damageElementType = this.HomingData.HitDamageEffectType;
		}
		else if(this.GunData.Shot.Type == DRData.EShotType.ReflectionHomingLaser) {
			damageResistanceKind = this.ReflectionHomingData.DamageResistanceKind;
			element = this.ReflectionHomingData.Element;
			damageElementType = this.ReflectionHomingData.HitDamageEffectType;
		}
		
		// Barriers pass null resistance values and also pass IsInvincible to the hit effect. No
		// hit sound is played for barriers.
		this.CreateDamageElementHitBlastEffectOnHitPosition(damageResistanceKind,
																			 element,
																			 damageElementType,
																			 null,
																			 barrier.LastPosition,
																			 barrier.CollisionPosition,
																			 barrier.Radius,
																			 barrier.IsInvincible);
		// ダメージとエフェクト
		this.TakeDamageBarrier(barrier, false);
		
		// ショットのPhysics.SphereCastAllによる追尾禁止
		this.IsCollision = false;
		
		// 他のコリジョンと接触したら処理を止めて削除
		this.enabled = false;
		Destroy(this.gameObject, 0.5f);
	}
	
	/// <summary>
	/// ショットの攻撃力を防壁のHPへ代入
	/// </summary>
	private void TakeDamageBarrier(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{
		// 現在の武器データクラスから攻撃力等を参照
		float damageCoefficient = this.GunData.Shot.Type == DRData.EShotType.HomingLaser ? 
									this.GunData.Shot.Damage : 
									this.ReflectionHomingData.ReflectionCoefficient;

		// Barrier damage is also scaled by a barrier ratio, taken from the same data class that
		// supplies the coefficient.
		float barrierDamageRatio = this.GunData.Shot.Type == DRData.EShotType.HomingLaser ?
									this.GunData.Shot.BarrierDamageRatio :
									this.ReflectionHomingData.BarrierDamageRatio;
		
		float reflectionFixCoefficient = this.GunData.Shot.Type == DRData.EShotType.HomingLaser ? 
									0f : 
									this.ReflectionHomingData.ReflectionFixed;
		
		float skillDamagePerCent = this.IsNormalShot == true ?
									1f :
									this.Ctrl.ReceivedSkillEffect.SkillDamageIncrease;
		// The amplify check is made against the barrier rather than an enemy.
		bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, barrier);
		
		// 防壁は全て同じ耐性
		int resultDamage = DRDamageUtility.PlayerShotDamageEnemyBarrier(damageCoefficient,
																 		barrierDamageRatio,
																 		false,
															   	 		this.Ctrl,
																   	 	this.GunData.Shot.MinimumDamage,
																   	 	barrier,
															   	 		skillDamagePerCent,
																   	 	isCleanHit,
																     	isDamageAmplifyEnable,
																    	reflectionFixCoefficient);

		// ダメージを入力
		barrier.TakeDamage(this, this.GunData.Shot, resultDamage, isCleanHit, isDamageAmplifyEnable, false);
	}

	
	public override void TriggerEnter(DREnemyShotBase enemyShot, bool isCleanHit)
	{
		base.TriggerEnter(enemyShot, isCleanHit);

		// すでに同フレームで敵（顔）に当たっているなら何もせずに抜ける
		if(this.IsNowFrameHitTarget(enemyShot.MyInstanceID)) {
			return;
		}
		
		// Only special shots can be damaged. For any other enemy shot this method returns early,
		// and the laser stays enabled and keeps flying.
		DREnemySpecialShot SPShot = enemyShot as DREnemySpecialShot;
		if(SPShot == null) {
			return;
		}
		
		DRData.EElement shotElement = DRData.EElement.None;
		// The element reported to the special shot comes from the type-specific data, while
		// TakeDamageShot uses GunData.Shot.Element.
		if(this.GunData.Shot.Type == DRData.EShotType.HomingLaser) {
			shotElement = this.HomingData.Element;
		}
		else if(this.GunData.Shot.Type == DRData.EShotType.ReflectionHomingLaser) {
			shotElement = this.ReflectionHomingData.Element;
		}

		// プレイヤーショット命中を弾へ通知
		SPShot.HitPlayerShot(shotElement, false);
		
		// ダメージ計算と、ダメージ入力
		this.TakeDamageShot(SPShot, false);
		
		// ショットのPhysics.SphereCastAllによる追尾禁止
		this.IsCollision = false;
		
		// 他のコリジョンと接触したら処理を止めて削除
		this.enabled = false;
		Destroy(this.gameObject, 0.5f);
	}
	
	/// <summary>
	/// ショットの攻撃力を弾のHPへ代入
	/// </summary>
	private void TakeDamageShot(DREnemySpecialShot SPShot, bool isCleanHit)
	{
		// 現在の武器データクラスから攻撃力等を参照
		float damageCoefficient = this.GunData.Shot.Type == DRData.EShotType.HomingLaser ? 
									this.GunData.Shot.Damage : 
									this.ReflectionHomingData.ReflectionCoefficient;
		
		float reflectionFixCoefficient = this.GunData.Shot.Type == DRData.EShotType.HomingLaser ? 
									0f : 
									this.ReflectionHomingData.ReflectionFixed;

		// 壊しにくさダメージ割合の計算用に変数にコピー
		bool isEnableBreakability = this.GunData.Shot.IsEnabledBreakableShotDamageRatio;
		// The breakability flag is forwarded to SPShot.TakeDamage, and the ratio is forwarded to
		// the damage calculation.
		float breakableDamageRatio = this.GunData.Shot.BreakableShotDamageRatio;
		DRData.EElement shotElement = this.GunData.Shot.Element;
		int damageResistanceKind = this.GunData.Shot.DamageResistanceKind;
		// Always false here, so this shot never ignores defense.
		bool isDefenseIgnoring = false;
		
		float skillDamagePerCent = this.IsNormalShot == true ?
									1f :
									this.Ctrl.ReceivedSkillEffect.SkillDamageIncrease;
		bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, SPShot);
		
		// 単体ダメージ計算
		int resultDamage = 0;
		bool isMinimumDamage = false;
		// Fills resultDamage and isMinimumDamage through its ref parameters, like the enemy
		// calculation.
		DRDamageUtility.PlayerShotDamageEnemySpecialShot(ref resultDamage,
										   				   ref isMinimumDamage,
										   				   damageCoefficient,
										   				   breakableDamageRatio,
										   				   shotElement,
										   				   damageResistanceKind,
										   				   isDefenseIgnoring,
												           this.Ctrl,
												           SPShot,
												           this.GunData.Shot.MinimumDamage,
												           skillDamagePerCent,
												           isCleanHit,
												           isDamageAmplifyEnable,
												           reflectionFixCoefficient);

		//属性相性判定
		DRConstant.AttributeRelativeMeritsType relativeMeritsType = DRUtility.AttributeCheck(this.GunData.Shot.Element, SPShot.Element);
		
		SPShot.TakeDamage(this,
						  resultDamage,
						  isMinimumDamage,
						  relativeMeritsType,
				          isCleanHit,
				          isDamageAmplifyEnable,
				          isEnableBreakability);
	}

	/// <summary>
	/// 回転速度を算出する
	/// </summary>
	private float CalcRotationSpeed()
	{
		// RotationSpeedMax caps only RotationSpeed, so this sum can reach 1800 plus up to 199.
		return this.RandomRotationSpeed + this.RotationSpeed;
	}
	
	/// <summary>
	/// ロックオン対象の前フレームの座標の代入
	/// </summary>
	private void UpdatePrevTargetLocalPosition()
	{
		// Called at the end of Start and after each move in Update, so the value always matches
		// the lock state of that frame.
		PrevTargetLocalPosition = this.TargetCollisionPosition;
	}
	
	/// <summary>
	/// 命中音の再生
	/// </summary>
	/// <param name="enemyCtrl"></param>
	/// <param name="hitEffect"></param>
	private void PlayShotHitSE(DREnemyCtrlBase enemyCtrl, GameObject hitEffect = null)
	{
		if(enemyCtrl == null) {
			return;
		}
		// 防御力ダウンの場合の命中音
		if(enemyCtrl.IsValidDamageDown) {
			// An enemy with damage down plays only the damage-down sound and returns before the
			// element check.
			SysGame.Sound.PlaySE(HIT_SOUND_DAMAGE_DOWN, hitEffect, 0f);
			return;
		}

		// 属性相性判定
		DRConstant.AttributeRelativeMeritsType relativeMeritsType = DRUtility.AttributeCheck(this.GunData.Shot.Element, enemyCtrl.Element);
		
		if(relativeMeritsType == DRConstant.AttributeRelativeMeritsType.Disadvantage
		&& DRPlayerManager.Inst.HasLeaderSkillIgnoreDamageDisadvantage == false) {// 不利属性耐性スキル持ちでなければ
			// The resist sound is suppressed when the leader skill that ignores disadvantage is
			// present.
			SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Resist", hitEffect, 0f);// 不利属性命中音
		}
		else if(relativeMeritsType == DRConstant.AttributeRelativeMeritsType.Advantage) {
			SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Critical", hitEffect, 0f);// 有利属性命中音
		}

		SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Normal", hitEffect, 0f);
	}

	/// <summary>
	/// 毎フレームの移動方向の計算.
	/// </summary>
	private void CalclateDirection()
	{
		// Falls back to the last recorded point when TargetTransform is null.
		Vector3 TargetPosition = this.PrevTargetLocalPosition;
		if(this.TargetTransform != null) {
			TargetPosition = this.TargetCollisionPosition;
		}
		
		// 自身のTransformが破棄済みの場合などは何もしない。
		if(this._myTransform == null) {
			return;
		}
		
		this.UpdateRotation(TargetPosition);
	}
	
	
	/// <summary>
	/// 毎フレーム回転処理.
	/// </summary>
	private void UpdateRotation(Vector3 TargetPosition)
	{
		// 前フレームの更新時間を取得
		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];		
		
		// 弾からターゲットまでの方向ベクトル
		Vector3 forward = TargetPosition - _myTransform.localPosition;
		// Both vectors are flattened so the turn is purely about world up.
		forward.y = 0f;
		forward.Normalize();
		
		// 弾丸の前方を計算
		Vector3 transformForward = _myTransform.forward;
		transformForward.y = 0f;
		transformForward.Normalize();
		
		// 現在の自機の向きベクトルから目標方向ベクトルとの変移角を求める
		float angle = DRUtility.ClockwiseAngleBetweenVectors(transformForward, forward, Vector3.up);		
		// 左回りか右回りかのフラグを立てる
		float direction = (angle <= 180.0f ? 1.0f : -1.0f);		
		// 最適な角度（ターゲットと発射角で見た際の最短角度）を算出
		float perfectAngle = Vector3.Angle(transformForward, forward);
		// 旋回速度に影響倍率を掛ける
		this.RotationSpeed *= this.HomingCoefficient;
		// 旋回速度が1800以上になったら、1800度で制限
		if(RotationSpeed > RotationSpeedMax) {
			// RotationSpeed is multiplied by HomingCoefficient on every call, so the effect
			// compounds. With 1.1 it goes 100, 110, 121 and so on until the 1800 cap; with a
			// coefficient below 1 it shrinks toward 0.
			this.RotationSpeed = RotationSpeedMax;
		}
		// 回転速度がターゲット角度より大きくなったら反対側に行かないよう次の回転まで止める
		if(this.CalcRotationSpeed() * deltaTime > perfectAngle) {
			// When this frame's turn would exceed the remaining angle, the shot turns by exactly
			// that angle onto the target heading. Example: 250 degrees per second at 0.016 seconds
			// is 4 degrees, so a 3-degree gap is closed in one step. Vector3.Angle is unsigned, so
			// direction supplies the side.
			this._myTransform.localRotation *= Quaternion.AngleAxis(perfectAngle * direction, Vector3.up);
		}
		else {
			// フィールドを直進する時以外は曲がり方向に従う
			if(!IsFieldShotHomingLaser) {
				// Locked shots ignore the computed side and curve the way ShotDirection says: Left
				// is negative and anything else is positive. Field shots keep the side that points
				// toward the target.
				if(this.ShotDirection == DRShotCtrl.LaserDirection.Left) {
					direction = -1.0f;
				}
				else {
					direction = 1.0f;
				}
			}
			// Multiplying localRotation applies the yaw relative to the shot's current
			// orientation.
			this._myTransform.localRotation *= Quaternion.AngleAxis(direction * this.CalcRotationSpeed() * deltaTime, Vector3.up); 
		}
	}
	
	/// <summary>
	/// ロックオン対象の設定.
	/// </summary>
	private void SetTargetTransform(Transform myTransform)
	{
		// 最も近い対象を取得 :: TargetのTransformになる
		TargetEnemy = DRBattleUtility.Inst.NowNearestEnemy(myTransform);
		TargetSpecialShot = DRBattleUtility.Inst.NowNearestEnemySpecialShot(myTransform);
		TargetBarrier = DREnemyBarrierManager.Inst.NowNearestBarrier(myTransform);

		Vector3 myPosition = myTransform.localPosition;
		// Missing candidates get float.MaxValue so they never win. Distances are squared and
		// measured to each candidate's local position.
		float[] distances = new float[] {
			(TargetEnemy != null) ? Vector3.SqrMagnitude(TargetEnemy.MyTransform.localPosition - myPosition) : float.MaxValue,
			(TargetSpecialShot != null) ? Vector3.SqrMagnitude(TargetSpecialShot.MyTransform.localPosition - myPosition) : float.MaxValue,
			(TargetBarrier != null) ? Vector3.SqrMagnitude(TargetBarrier.LocalPosition - myPosition) : float.MaxValue,
		};

		int nearestType = 0;
		float nearestDistance = float.MaxValue;
		// Strict less-than means ties go to the lower index: enemy first, then special shot, then
		// barrier. Example: enemy 25, special shot absent and barrier 9 picks index 2. With no
		// candidate at all, index 0 stays and hasTarget ends false because TargetEnemy is null.
		for(int i = 0; i < distances.Length; i++) {
			if(distances[i] < nearestDistance) {
				nearestType = i;
				nearestDistance = distances[i];
			}
		}

		bool hasTarget = false;
		// Only the nearest candidate is checked for validity. If it is dead, dying or inactive,
		// hasTarget stays false and no other kind is tried.
		switch(nearestType) {
		case 0:
			if(TargetEnemy != null && TargetEnemy.InstanceData.Hp > 0) {
				hasTarget = true;
			}
			break;

		case 1:
			if(TargetSpecialShot != null && TargetSpecialShot.IsDying == false && TargetSpecialShot.IsCollision == true) {
				hasTarget = true;
			}
			break;

		case 2:
			if(TargetBarrier != null && TargetBarrier.IsActive) {
				hasTarget = true;
			}
			break;

		default:
			break;
		}

		// On success, the other two references are cleared, so TargetCollisionPosition and Update
		// see only the locked one. On failure, TargetTransform keeps its previous value.
		if(hasTarget) {// 一つでも見つかれば
			float radius = 0f;
			switch(nearestType) {
			case 0:
				TargetTransform = TargetEnemy.MyTransform;
				TargetSpecialShot = null;
				TargetBarrier = null;
				radius = TargetEnemy.SphereRadius;
				break;

			case 1:
				TargetTransform = TargetSpecialShot.MyTransform;
				TargetEnemy = null;
				TargetBarrier = null;
				radius = TargetSpecialShot.ShotRadius;
				break;

			case 2:
				TargetTransform = TargetBarrier.TargetObject.transform;
				TargetEnemy = null;
				TargetSpecialShot = null;
				radius = TargetBarrier.Radius;
				break;

			default:
				break;
			}

			// This is the float overload, so the hit point moves sideways anywhere within plus or
			// minus the target radius. A radius of 0 gives no offset.
			float randomOffset = UnityEngine.Random.Range(-radius, radius);
			ImpactOffset = new Vector3(randomOffset, 0f, 0f);
		}

		// The Rotate call uses a Y angle of 0 for field shots and 180 for all other shots.
		if(this.IsFieldShotHomingLaser) {
			this._myTransform.Rotate(new Vector3(_myTransform.localRotation.x, 0.0f, _myTransform.localRotation.z));
		}
		else {
			this._myTransform.Rotate(new Vector3(_myTransform.localRotation.x, 180.0f, _myTransform.localRotation.z));
		}

		// ロックオンマーカー表示フラグが立っていたらロックオンマーカー表示
		if(this.IsTargetCircleVisible() && this.TargetEnemy != null) {
			// Only enemy locks register this shot for the lock-on marker, and only when the homing
			// data enables the marker.
			this.TargetEnemy.AddPlayerShot(this);
		} 
	}
	
	/// <summary>
	/// ロックオン対象を更新.
	/// </summary>
	private void UpdateHomingTargetTransform()
	{
		// 目標がいる間は何もしない
		if(this.TargetEnemy != null && this.TargetEnemy.InstanceData.Hp > 0) {
			// These checks mirror the ones in SetTargetTransform and Update, so a lock is kept
			// exactly as long as it passes them. Once all three fail, the shot switches to field
			// mode and re-targets from its own position on every frame until something valid is
			// found.
			return;
		}
		if(this.TargetSpecialShot != null && this.TargetSpecialShot.IsDying == false && this.TargetSpecialShot.IsCollision == true) {
			return;
		}
		if(this.TargetBarrier != null && this.TargetBarrier.IsActive) {
			return;
		}
		
		// ターゲットが無くなったら、フィールドを直進する
		IsFieldShotHomingLaser = true;

		// ターゲット再設定
		SetTargetTransform(_myTransform);
	}

	/// <summary>
	/// 使用するデータの型の設定.
	/// </summary>
	private void SetShotType()
	{
		// Any other shot type leaves both data properties null.
		switch(GunData.Shot.Type) {
		case DRData.EShotType.HomingLaser:
			HomingData = GunData.Shot as DRData.DRDataShotHomingLaser;
			break;

		case DRData.EShotType.ReflectionHomingLaser:
			ReflectionHomingData = GunData.Shot as DRData.DRDataShotReflectionHomingLaser;
			break;
		}
	}

	/// <summary>
	/// 旋回速度への影響倍率を取得する.
	/// </summary>
	private void SetHomingCoefficient()
	{
		// Reads from the data property set by SetShotType, so SetShotType must run first.
		switch(GunData.Shot.Type) {
		case DRData.EShotType.HomingLaser:
			this.HomingCoefficient = HomingData.HomingCoefficient;
			break;
			
		case DRData.EShotType.ReflectionHomingLaser:
			this.HomingCoefficient = ReflectionHomingData.HomingCoefficient;
			break;
		}
	}
	
	/// <summary>
	/// 各属性と移動系統別のパーティクルをプール呼び出して生成
	/// </summary>
	private void CreateBulletEffect()
	{
		// The effect follows _myTransform, so _myTransform must be set before this is called.
		_effectShot = DRObjectRecycleManager.Inst.GetHomingLaserShotEffect(DRData.EShotHomingLaserEffect.LockShot);
		_effectShot.Setup(DRTime.Group.PlayerShot, _myTransform, _myTransform.position, _myTransform.rotation);

		// 各属性データクラスからエフェクト再生
		switch(GunData.Shot.Type) {
		case DRData.EShotType.HomingLaser://属性別
			// エフェクト出力とサイズ設定
			_effectShot.EffectColor = DRUtility.AttributeToColor(HomingData.Element);
			_effectShot.SetParticleStartSize(HomingData.EffectScale);
			break;

		case DRData.EShotType.ReflectionHomingLaser://属性別
			// エフェクト出力とサイズ設定
			_effectShot.EffectColor = DRUtility.AttributeToColor(ReflectionHomingData.Element);
			_effectShot.SetParticleStartSize(ReflectionHomingData.EffectScale);
			break;
		}
		
		_effectShot.Play(false);
	}
}
