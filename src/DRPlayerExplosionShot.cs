/*
 * Drives an explosive player bullet through three phases: flight, a 0.5 second wait after impact,
 * and an explosion that deals area damage before the object is destroyed. Start reads the
 * explosive shot data and sets up movement: ellipse, homing, or straight along the gun angle.
 * Update then moves the bullet and advances the timers each frame, using the player-shot time
 * group. The collision system calls the TriggerEnter overloads; before impact they only stop the
 * bullet, and once Explode has run they apply damage. Start resets IsBulletHit, IsCreatedExplosion
 * and IsCollisionExecuted, and after that they only move from false to true, which makes the
 * phases run in a fixed order.
 */
using UnityEngine;

/// <summary>
/// ?????弾
/// </summary>
public class DRPlayerExplosionShot : DRPlayerShotBase
{
	// 弾弾のエフェクト属?
	#region Member
	private enum DragonEffect
	{
		Bullet,		// 弾
		Destroy,	// 破裂
		Hit,		// ヒット
		Foretaste,	// 予兆
	}
	/// <summary>
	/// Filled in Start by an as cast on the gun's shot data, so it is null for any other shot type;
	/// the methods below read it assuming Start has already run.
	/// </summary>
	protected DRData.DRDataShotExplosive	ShotExplosiveData;									// 爆?弾データ

	/// <summary>
	/// Flight effect parented to the bullet; it is made only when the data asks for a visible shot
	/// and no Avatar exists, and it is despawned by whichever of impact or OnDestroy comes first.
	/// </summary>
	protected DRRecycleEffect	_explosionBulletEffect		= null;								// 弾のエフェクト
	protected DRRecycleEffect	_explosionForetasteEffect	= null;								// ?兆のエフェクト
	protected DRRecycleEffect	_explosionEffect			= null;								// ??のエフェクト
	protected DRRecycleEffect	_hitEffect					= null;								// ヒットのエフェクト

	/// <summary>
	/// Set only in BulletHit; it stops movement and range expiry in Update and makes
	/// ExplosionWaitTimer start counting.
	/// </summary>
	protected bool				IsBulletHit					= false;							// 弾が?るフラグ
	/// <summary>
	/// Seconds since impact; Explode runs on the first frame this exceeds 0.5.
	/// </summary>
	protected float				ExplosionWaitTimer			= 0.0f;								// 起爆タイマー
	/// <summary>
	/// Seconds since Explode; the object is destroyed once this passes 1.0, so a bullet lives about
	/// 1.5 seconds after impact.
	/// </summary>
	protected float				ExplosionDeleteTimer		= 0.0f;								// 削除タイマー
	protected bool				IsCreatedExplosion			= false;							// 起爆フラグ
	/// <summary>
	/// Raised by CollisionExecuted once a collision pass has run after the explosion; Update then
	/// turns collision off, which closes the blast's damage window.
	/// </summary>
	protected bool				IsCollisionExecuted			= false;							// 起爆判定だしたフラグ
	/// <summary>
	/// Position before this frame's move; TriggerEnter passes it as the bullet's start point when
	/// it places the hit.
	/// </summary>
	protected Vector3			LastPosition				= Vector3.zero;						// 1フレーム戻った位?
	// 早さ
	private DRShotBase.Speed CurSpeed = null;	
	public static int InstantKillDamage {
		get;
		set;
	}
	
	// 楕円弾
	private DRShotBase.EllipseShot Ellipse = null;

	private Homing HomingShot;

	// 起爆までの起爆時間
	private float CurTimeForTimeBomb = 0.0f;
	/// <summary>
	/// Keeps a tap bomb's fuse from calling BulletHit more than once.
	/// </summary>
	private bool StartedTimeBombExplosion = false;

	#endregion

	#region Mono

	protected override void Start()
	{
		base.Start();

		ShotExplosiveData = GunData.Shot as DRData.DRDataShotExplosive;

		// 爆?弾専用
		if (ShotExplosiveData.IsVisibleEffectShot && Avatar == null) {
			_explosionBulletEffect = CreateBulletEffect();
			_explosionBulletEffect.MyTransform.parent = _myTransform;
			_explosionBulletEffect.TimeGroup = DRTime.Group.PlayerShot;
			_explosionBulletEffect.EffectColor = DRUtility.AttributeToColor(ShotExplosiveData.Element);
			_explosionBulletEffect.SetParticleStartSize(ShotExplosiveData.EffectScale);
			_explosionBulletEffect.Play();		
		}

		// 弾の角度
		if (ShotExplosiveData.IsHoming) {
			HomingShot = new Homing(GunData.Shot, this, Ctrl.MyTransform);
		}
		else {
		// Straight shots are turned by the gun angle once here; Update then moves them along
		// forward.
		_myTransform.Rotate(new Vector3(_myTransform.localRotation.x, GunData.Angle, _myTransform.localRotation.z));
		}

		// 楕円の場合
		if(ShotExplosiveData.IsEllipseShot) {
			this.Ellipse = new DRShotBase.EllipseShot(ShotExplosiveData.Ellipse, this._myTransform.forward, Ctrl.MyTransform);
			// For ellipse shots the ellipse sets both the start point and the heading, replacing
			// the rotation applied above.
			this._myTransform.localPosition = this.Ellipse.InitialPosition();
			this._myTransform.forward = this.Ellipse.Direction();
		}

		if (Avatar != null) {
			Avatar.transform.localPosition = _myTransform.localPosition;
		}

		// ボ?ムの?合はここでは判定なし.起爆時に判定あり.
		if (ShotExplosiveData.IsTapBomb == false) {
			// Tap bombs get no collision here, so contact cannot stop them; they go off only when
			// the fuse in Update runs out.
			IsCollision = true;
		}

		ShotRadius = ShotExplosiveData.CollisionRadius;
		CollisionOffset = new Vector3(0.0f, 0.0f, ShotExplosiveData.CollisionOffset);
		// Seeded so that a contact in the very first frame still has a start point.
		LastPosition = _myTransform.localPosition;
		IsCreatedExplosion = false;
		IsCollisionExecuted = false;


		// 速度
		this.CurSpeed = new DRShotBase.Speed(ShotExplosiveData);
	
		// 時?起爆
		this.CurTimeForTimeBomb = 0.0f;
		this.StartedTimeBombExplosion = false;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if(_explosionBulletEffect != null) {
			// エフェクトを元に?す.
			_explosionBulletEffect.EffectColor = DRConstant.NothingColor;
			_explosionBulletEffect.Despawn();
			_explosionBulletEffect = null;
		}
	}
	
	protected override void Update()
	{
		base.Update();
		
		// Player-shot group delta time, used for movement and for every timer below.
		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];
		
		// 攻撃が止ま?ことがあるのか?
		float speed = this.CurSpeed.CurSpeed(deltaTime);

		if(ShotExplosiveData.IsTapBomb) {
			if(this.StartedTimeBombExplosion == false) {
				// Fuse example: with ExplosionTime 2.0 and frames of about 0.0167 s, BulletHit
				// fires on roughly the 120th frame, and the usual 0.5 s wait follows.
				this.CurTimeForTimeBomb += deltaTime;

				if(ShotExplosiveData.ExplosionTime <= this.CurTimeForTimeBomb) {
					this.StartedTimeBombExplosion = true;

					// 着弾
					this.BulletHit();
				}
			}
		}

		// 着弾
		if (IsBulletHit == false) {
			// 1フレーム前の位置を保存
			LastPosition = _myTransform.localPosition;
			
			// 攻撃が止ま?ことがあるのか?.
			float lengthSec = speed * deltaTime;
			
			// 楕円か?
			if(ShotExplosiveData.IsEllipseShot) {
				// 楕円弾
				_myTransform.localPosition = Ellipse.Move(lengthSec, deltaTime);
				
				// 正面方向.
				if(Ellipse.DirectionOfBullet) {
					_myTransform.forward = Ellipse.Direction();
				}
			}
			else if (ShotExplosiveData.IsHoming)
			{
				HomingShot.UpdateLocation(deltaTime);
			}
			else {
				// 通?弾.自機を中心に前に飛び出される
				_myTransform.localPosition += (_myTransform.forward * lengthSec);
			}

			// Reflection runs after the chosen movement and replaces the position that movement
			// produced.
			if (GunData.Shot.IsReflectionShot) {
				_myTransform.localPosition = GunData.Shot.Reflection.Move(_myTransform, lengthSec);
			}

			if (Avatar != null) {
				Avatar.transform.localPosition = _myTransform.localPosition;
			}
		}
		else {
			// Once stopped, the bullet stays put and only the wait timer advances.
			ExplosionWaitTimer += deltaTime;
		}

		// 着弾して一定時間経過
		if (ExplosionWaitTimer > 0.5f) {
			// Explode runs a single time; on later frames collision is switched off as soon as a
			// collision pass has been recorded after the blast.
			if (IsCreatedExplosion == false) {
				// 爆弾
				Explode();
			}
			else {
				if (IsCollisionExecuted) {
					IsCollision = false;		// コリ?ョン消去
				}
			}
		}
		
		// ?破弾後
		if (IsCreatedExplosion) {
			//爆?エフェクトの終了を待って削除にする
			ExplosionDeleteTimer += deltaTime;
			// The delay gives the explosion effect time to play; OnDestroy then releases any
			// flight effect that is still held.
			if (ExplosionDeleteTimer > 1.0f) {
				Destroy(this.gameObject);			// ゲームオブ?ェ?トの這い的.
			}
		}

		// 着弾前は距離判定を行う
		if (IsBulletHit == false) {
			// Range or lifetime expiry applies only in flight, so a bullet that has stopped always
			// reaches its explosion.
			DestroyOnDuration();
		}
	}

	#endregion

	#region Function

	/// <summary>
	/// Homing shots never count as clean hits. The first contact stops the bullet at a computed hit
	/// position, and contacts after the explosion deal damage.
	/// </summary>
	public override void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit) {
		// ボ?ムは通?弾の如脱者ヒットはなし
		isCleanHit = ShotExplosiveData.IsHoming ? false : isCleanHit;

		// ここでゲームから把?する情到.
		base.TriggerEnter(enemy, isCleanHit);
		
		// Skips a target already handled this frame, so one contact is not processed twice.
		if (IsNowFrameHitTarget(enemy.MyInstanceID)) {
			// 現在のフ?ームでヒットしていたなら.
			return;
		}
		
		// Before impact, a contact only stops the bullet; BulletHit also turns collision off, so
		// further contacts come only after Explode turns it back on.
		if (IsBulletHit == false) {
			// 敵と弾の位置とRで当たり判定
			SetHitPosition(LastPosition, enemy.SphereRadius, 
			               enemy.LastPosition, enemy.CollisionPosition);
			
			// 着弾
			StruckEnemy();
		}
		
		// ?発後に食らった物
		if (IsCreatedExplosion == true) {
			// ?発時にダ?ージ算出
			DamageEnemy(enemy, isCleanHit);
		}
	}

	/// <summary>
	/// 衝突判定処理
	/// </summary>
	/// <param name="barrier">接?した気績の球</param>
	/// <param name="isCleanHit">????命中時のみTRUEになる.</param>
	public override void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit) {
		// Same flow as the enemy overload, but it uses the barrier's radius and positions and
		// applies barrier damage.
		isCleanHit = ShotExplosiveData.IsHoming ? false : isCleanHit;

		// ここでゲームから把?する情到.
		base.TriggerEnter(barrier, isCleanHit);
		
		if (IsNowFrameHitTarget(barrier.MyInstanceID)) {
			// 現在のフ?ームでヒットしていたなら.
			return;
		}
		
		if (IsBulletHit == false) {
			// 敵と弾の位置とRで当たり判定
			SetHitPosition(LastPosition, barrier.Radius, 
			               barrier.LastPosition, barrier.CollisionPosition);
			
			// 着弾
			StruckEnemy();
		}
		
		// ?発後に食らった物
		if (IsCreatedExplosion == true) {
			// ?発時にダ?ージ算出.
			DamageEnemyBarrier(barrier, isCleanHit);
		}
	}

	/// <summary>
	/// 衝突判定処理
	/// </summary>
	/// <param name="enemyShot"></param>
	/// <param name="isCleanHit"></param>
	public override void TriggerEnter(DREnemyShotBase enemyShot, bool isCleanHit) {
		// Only enemy special shots can stop this bullet or take damage from it; any other enemy
		// shot is ignored after the base call.
		isCleanHit = ShotExplosiveData.IsHoming ? false : isCleanHit;

		// ここでゲームから把?する情到.
		base.TriggerEnter(enemyShot, isCleanHit);
		
		if (IsNowFrameHitTarget(enemyShot.MyInstanceID)) {
			// 現在のフ?ームでヒットしていたなら.
			return;
		}

		// 敵の遠隔攻撃から食らわない.
		DREnemySpecialShot specialShot = enemyShot as DREnemySpecialShot;
		if (specialShot == null) {
			return;
		}

		if (IsBulletHit == false) {
			// 敵と弾の位置とRで当たり判定
			SetHitPosition(LastPosition, enemyShot.ShotRadius,
							specialShot.LastPosition, specialShot.MyTransform.localPosition);
			
			// 着弾
			StruckEnemy();
		}
		
		// ?発後に食らった物
		if (IsCreatedExplosion == true) {

			// These inputs come straight from the shot data; PlayerShotDamageEnemySpecialShot
			// writes the damage and the minimum-damage flag back through its ref parameters.
			float damage = ShotExplosiveData.Damage;
			bool isMaxBreak = ShotExplosiveData.IsEnabledBreakableShotDamageRatio;
			float breakDamageRatio = ShotExplosiveData.BreakableShotDamageRatio;
			int minimumDamage = ShotExplosiveData.MinimumDamage;
			DRData.EElement element = ShotExplosiveData.Element;
			int shotResistanceKind = ShotExplosiveData.DamageResistanceKind;
			bool isDefenseIgnoring = ShotExplosiveData.IsDefenseIgnoring;
			
			DRConstant.AttributeRelativeMeritsType attribute = DRUtility.AttributeCheck(
				ShotExplosiveData.Element, specialShot.Element);
			
			// Shots fired by a skill take the owner's skill damage multiplier, while normal shots
			// use 1.0.
			float skillDamageIncrease = IsNormalShot == false ? Ctrl.ReceivedSkillEffect.SkillDamageIncrease : 1.0f;
			bool plusShotDamageAmplify = DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, specialShot);
			int resultDamage = 0;
			bool isMinimumDamage = false;
			
			DRDamageUtility.PlayerShotDamageEnemySpecialShot(
				ref resultDamage,
				ref isMinimumDamage,
				damage,
				breakDamageRatio,
				element,
				shotResistanceKind,
				isDefenseIgnoring,
				Ctrl,
				specialShot,
				minimumDamage,
				skillDamageIncrease,
				isCleanHit,
				plusShotDamageAmplify);

			// isMaxBreak carries whether the breakable-shot damage ratio is enabled in the shot
			// data.
			specialShot.TakeDamage(this,resultDamage, isMinimumDamage, attribute, isCleanHit, plusShotDamageAmplify, isMaxBreak);
			
			CreateDamageElementHitBlastEffectOnHitPosition(
				ShotExplosiveData.DamageResistanceKind,
				ShotExplosiveData.Element,
				ShotExplosiveData.HitDamageEffectType,
				specialShot.UseGunData.Shot.ResistanceValues,
				specialShot.MyTransform.position + specialShot.CollisionOffset,
				specialShot.MyTransform.localPosition + specialShot.CollisionOffset,
				specialShot.ShotRadius);
		}
	}
	
	/// <summary>
	/// The flag is raised only once the explosion exists, so collision passes during flight or the
	/// wait leave it false.
	/// </summary>
	public override void CollisionExecuted() {
		base.CollisionExecuted();
		
		// 衝突判定処理を終了したフラグを立てる.
		if (IsCreatedExplosion && !IsCollisionExecuted) {
			IsCollisionExecuted = true;
		}
	}

	/// <summary>
	/// ?に?ヒット
	/// </summary>
	private void StruckEnemy() {
		// 着弾.
		BulletHit();
	}
	
	/// <summary>
	/// 着弾処理
	/// </summary>
	protected void BulletHit()
	{
		// Set first so that Update stops moving the bullet from this frame on.
		IsBulletHit = true;
		if(_explosionBulletEffect != null) {
			// エフェクトのクリアをしておく.(就これをお?低い.)
			_explosionBulletEffect.EffectColor = DRConstant.NothingColor;
			// エフェクトを元に?す.
			_explosionBulletEffect.Despawn();
			_explosionBulletEffect = null;
		}
		
		// Between impact and Explode, collision stays off and the foretaste effect shows where the
		// blast will be; Explode turns collision back on.
		if(_explosionEffect == null) {
			// クリアして、終已に判定の処理済みにする
			IsCollision = false;
			_explosionForetasteEffect = CreateForetasteEffect();
			_explosionForetasteEffect.MyTransform.parent = DRBattleUtility.Inst.RefShotEffectTrans;
			_explosionForetasteEffect.MyTransform.position = _myTransform.position;
			_explosionForetasteEffect.TimeGroup = DRTime.Group.PlayerShot;
			_explosionForetasteEffect.Play();
		}
		
		Transform shotParentTransform = DRBattleUtility.Inst.RefShotParentTrans;
		// The hit effect is taken with the shot parent's pose, then moved to the bullet and
		// colored by element.
		_hitEffect = CreateHitEffect(shotParentTransform);
		_hitEffect.MyTransform.parent = DRBattleUtility.Inst.RefShotHitParentTrans;
		_hitEffect.MyTransform.position = _myTransform.position;
		_hitEffect.TimeGroup = DRTime.Group.PlayerShot;
		_hitEffect.EffectColor = DRUtility.AttributeToColor(ShotExplosiveData.Element);
		_hitEffect.Play();
	}

	/// <summary>
	/// ?発
	/// </summary>
	protected void Explode()
	{
		// 爆?エフェクトのインスタンス
		_explosionEffect = CreateExplosionEffect();
		// Parented outside the bullet, so destroying the bullet object does not remove the effect
		// with it.
		_explosionEffect.MyTransform.parent = DRBattleUtility.Inst.RefShotEffectTrans;
		_explosionEffect.TimeGroup = DRTime.Group.PlayerShot;
		// ExplodeScale is optional; without it the effect keeps its own particle size.
		if (ShotExplosiveData.ExplodeScale.HasValue) {
			_explosionEffect.SetParticleStartSize(ShotExplosiveData.ExplodeScale.Value);
		}
		_explosionEffect.Play();

		// Marks the blast as live and turns collision back on; from now on TriggerEnter damages
		// every target it is given.
		IsCreatedExplosion = true;
		IsCollision = true;			// 爆?は当たり判定かり.

		// 爆?時の大?さ
		ShotRadius = ShotExplosiveData.CollisionSizeExplosion;
		// The radius grows to the explosion size, while the offset stays the same as in flight.
		CollisionOffset = new Vector3(0.0f, 0.0f, ShotExplosiveData.CollisionOffset);

		// 爆?SE
		SysGame.Sound.PlaySE("SE_Btl_Shot_Exp", this.gameObject);
		
		// カ??ラ振動
		ShakeCamera();
		
		if (Avatar != null) {
			// The avatar is removed once the blast exists.
			Destroy(Avatar);
		}
	}
	
	protected DRRecycleEffect CreateBulletEffect() {
		DRRecycleEffect recycleEffect = null;
		
		// Pooled flight effect chosen by EffectShot and placed at the bullet's pose; the caller
		// parents, colors and plays it.
		recycleEffect = DRObjectRecycleManager.Inst.GetExplosionBulletEffect(ShotExplosiveData.EffectShot);
		recycleEffect.MyTransform.position = _myTransform.position;
		recycleEffect.MyTransform.rotation = _myTransform.rotation;

		return recycleEffect;
	}
	
	private DRRecycleEffect CreateHitEffect(Transform shotParentTransform) {
		DRRecycleEffect recycleEffect = null;
		
		// Unlike the other helpers, this takes its pose from the given transform; BulletHit then
		// moves it onto the bullet.
		recycleEffect = DRObjectRecycleManager.Inst.GetExplosionHitEffect(ShotExplosiveData.EffectShot);
		recycleEffect.MyTransform.position = shotParentTransform.position;
		recycleEffect.MyTransform.rotation = shotParentTransform.rotation;
		
		return recycleEffect;
	}
	
	private DRRecycleEffect CreateForetasteEffect() {
		DRRecycleEffect recycleEffect = null;
		
		recycleEffect = DRObjectRecycleManager.Inst.GetExplosionForetasteEffect(ShotExplosiveData.EffectShot);
		recycleEffect.MyTransform.position = _myTransform.position;
		recycleEffect.MyTransform.rotation = _myTransform.rotation;
		
		return recycleEffect;
	}

	private DRRecycleEffect CreateExplosionEffect() {
		DRRecycleEffect recycleEffect = null;
		
		recycleEffect = DRObjectRecycleManager.Inst.GetExplosionEffect(ShotExplosiveData.EffectExplosion);
		// Colored here by element, so Explode does not set the color itself.
		recycleEffect.EffectColor = DRUtility.AttributeToColor(ShotExplosiveData.Element);
		recycleEffect.MyTransform.position = _myTransform.position;
		recycleEffect.MyTransform.rotation = _myTransform.rotation;
		
		return recycleEffect;
	}

	#region Damage

	// 敵に与ダ?ージ
	private void DamageEnemy(DREnemyCtrlBase enemy, bool isCleanHit)
	{
		// Element matchup between shot and enemy, passed on to TakeDamage.
		DRConstant.AttributeRelativeMeritsType attribute = DRUtility.AttributeCheck(
			ShotExplosiveData.Element, enemy.Element);

		float skillDamageIncrease = IsNormalShot == false ? Ctrl.ReceivedSkillEffect.SkillDamageIncrease : 1.0f;
		bool isDamageAmplify = DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, enemy);

		int damage = 0;
		bool isMinimumDamage = false;		

		DRDamageUtility.PlayerShotDamage(
			ref damage, 
			ref isMinimumDamage,
			ShotExplosiveData.Damage,
			ShotExplosiveData.Element,
			ShotExplosiveData.DamageResistanceKind,
			ShotExplosiveData.IsDefenseIgnoring,
			Ctrl,
			enemy,
			ShotExplosiveData.MinimumDamage,
			skillDamageIncrease,
			isCleanHit,
			isDamageAmplify);

		// 0.1f and the final true are passed through unchanged; the death animation is chosen from
		// the enemy's size.
		enemy.TakeDamage(this, damage, isMinimumDamage, 0.1f, attribute,
		                 isCleanHit, isDamageAmplify, 
		                 GetDeathAnimation(enemy.EnemyUnitData.Size), true);
		// Only normal shots call DecelerationSkillTimer on the enemy.
		if (IsNormalShot == true) {
			enemy.DecelerationSkillTimer(Ctrl);
		}

		DamageHit(enemy);
	}
	
	/// <summary>
	/// ダ?ージを受けた敵に対する行動
	/// 死?の演出
	/// </summary>
	/// <param name="enemyCtrl"></param>
	private void DamageHit(DREnemyCtrlBase enemyCtrl)
	{
		// 気績のシールド
		CreateShieldResistEffect(ShotExplosiveData.Element, enemyCtrl);
		
		// A dying enemy gets a plain hit-text effect instead of the element blast.
		if (enemyCtrl.IsDying) {
			CreateDefaultHitTextEffect(enemyCtrl, enemyCtrl.MyTransform.position);
		}
		else {
			// 敵のダ?ージエ????
			CreateDamageElementHitBlastEffectOnHitPosition(
				ShotExplosiveData.DamageResistanceKind,
				ShotExplosiveData.Element,
				ShotExplosiveData.HitDamageEffectType,
				enemyCtrl.EnemyUnitData.ResistanceValues,
				enemyCtrl.MyTransform.position,
				enemyCtrl.CollisionPosition,
				enemyCtrl.SphereRadius);
		}
	}
	
	// 敵の気績にプレ?ーダ?ージ与え
	private void DamageEnemyBarrier(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{	
		float skillDamageIncrease = IsNormalShot == false ? Ctrl.ReceivedSkillEffect.SkillDamageIncrease : 1.0f;
		
		// ダ?ージ補正が有効か否か
		bool isDamageAmplify = DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, barrier);
		
		// Barrier damage comes from a single call that also takes BarrierDamageRatio, and unlike
		// the enemy path it returns the value directly.
		int damage = DRDamageUtility.PlayerShotDamageEnemyBarrier(
			ShotExplosiveData.Damage,
			ShotExplosiveData.BarrierDamageRatio,
			ShotExplosiveData.IsDefenseIgnoring,
			Ctrl,
			ShotExplosiveData.MinimumDamage,
			barrier,
			skillDamageIncrease,
			isCleanHit,
			isDamageAmplify);
		
		barrier.TakeDamage(this, ShotExplosiveData, damage, isCleanHit, isDamageAmplify, false);

		DamageHitBarrier(barrier);
	}

	/// <summary>
	/// プレ?ーの攻撃と被ダ?ージ側判定
	/// 気績を食ら佑合の判定
	/// </summary>
	/// <param name="barrier"></param>
	private void DamageHitBarrier(DREnemyBarrierManager.BarrierObject barrier)
	{
		// No resistance table is passed for barriers, and the barrier's invincible flag is
		// forwarded to the effect call.
		CreateDamageElementHitBlastEffectOnHitPosition(
			ShotExplosiveData.DamageResistanceKind, 
			ShotExplosiveData.Element, 
			ShotExplosiveData.HitDamageEffectType, 
			null,
			barrier.LastPosition,
			barrier.CollisionPosition,
			barrier.Radius,
			barrier.IsInvincible);
	}
	#endregion

	#endregion		
}
