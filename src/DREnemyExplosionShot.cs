/*
 * Drives an enemy explosive bullet through three stages: flight, a warning stage that begins once
 * it reaches local z of -6 or below, and a timed blast. Start picks the motion mode (ellipse,
 * homing or straight, with optional reflection), and Update advances the bullet until the warning
 * stage. Update then counts 0.5 seconds to Explode, which enlarges the collision radius, and 1.0
 * more second before the object is destroyed. The IsBulletHit, IsCreatedExplosion and
 * IsCollisionExecuted flags carry state between Update, the collision callbacks and the stage
 * methods, and each stage runs only once.
 */
using UnityEngine;
using DRData;

public class DREnemyExplosionShot : DREnemyShotBase
{
    private DRDataShotExplosive ShotExplosiveData;	//爆発弾データ
	private DRRecycleEffect _explosionBulletEffect;		//爆発弾_弾エフェクト
	private DRRecycleEffect _explosionForetasteEffect;	//爆発弾_予兆エフェクト
	private DRRecycleEffect _explosionEffect;		//爆発弾_爆発エフェクト
	private DRRecycleEffect _hitEffect;				//爆発弾ヒットエフェクト

	public bool IsCreatedExplosionForetaste { get; private set; }	//爆発予兆エフェクト生成
	/// <summary>
	/// Set once by CreateExplosionForetaste; it stops movement and starts ExplosionWaitTimer.
	/// </summary>
	private bool IsBulletHit;			//弾ヒットフラグ
	/// <summary>
	/// Accumulates only after the warning stage; Explode fires on the first frame it exceeds 0.5
	/// seconds.
	/// </summary>
	private float ExplosionWaitTimer;	//爆発待ちタイマー
	/// <summary>
	/// Counts from the explosion frame; the object is destroyed once it exceeds 1.0 second, so
	/// about 1.5 seconds after the warning.
	/// </summary>
	private float ExplosionDeleteTimer;	//爆発削除まちタイマー
	private bool IsCreatedExplosion;	//爆発フラグ
	/// <summary>
	/// Set by CollisionExecuted only after the explosion, so the enlarged blast collision stays on
	/// for at least one collision pass before Update turns it off.
	/// </summary>
	private bool IsCollisionExecuted;	//衝突判定を終えたかどうか

	/// <summary> 速度 </summary>
	private DRShotBase.Speed CurSpeed;
	/// <summary> 楕円形弾 </summary>
	private DRShotBase.EllipseShot Ellipse;
	/// <summary> 追跡弾 </summary>
	private EnemyHoming HomingShot;

	//プレイヤーから見たバーストした瞬間の弾の位置
	public Vector3	PlayerLocalPositionAtBurst;

	protected override void Start()
    {
		base.Start();

        ShotExplosiveData = GunData.Shot as DRDataShotExplosive;
		//弾生成
		if(Avatar == null)
		{	//単体爆発弾
			// Without an Avatar the shot draws its own bullet effect, parented to this transform
			// so it follows the movement.
			_explosionBulletEffect = DRObjectRecycleManager.Inst.GetEnemyExplosionBulletEffect(ShotExplosiveData.EffectShot);
			_explosionBulletEffect.Setup(DRTime.Group.EnemyShot, _myTransform, _myTransform.position, _myTransform.rotation);
			NGUITools.SetLayer(_explosionBulletEffect.Effect , DRConstant.BattleLayerShotEffectEnemy);
			_explosionBulletEffect.SetParticleStartSize(ShotExplosiveData.EffectScale);
			_explosionBulletEffect.Play();
		}

		//バーストの瞬間と同じ向きに補正
		_myTransform.rotation = FireAngle;
		
		IsCollision = true;
		ShotRadius = ShotExplosiveData.CollisionRadius;
		CollisionOffset = new Vector3(0, 0, ShotExplosiveData.CollisionOffset);

		IsCreatedExplosionForetaste = false;
		IsCreatedExplosion = false;
		IsCollisionExecuted = false;

		//速度系設定
		CurSpeed = new DRShotBase.Speed(ShotExplosiveData);

		//楕円弾
		if(ShotExplosiveData.IsEllipseShot)
		{
			// PlayerLocalPositionAtBurst is read here to build the ellipse path, so it has to be
			// assigned before this Start runs.
			Ellipse = new DRShotBase.EllipseShot(ShotExplosiveData.Ellipse, _myTransform, this.GunData, PlayerLocalPositionAtBurst, this.Ctrl.MyTransform);
			//初期位置と方向を設定
			_myTransform.localPosition = Ellipse.InitialPosition();
			if(Ellipse.DirectionOfBullet)	{ _myTransform.forward = Ellipse.Direction(); }	//開始時に弾頭の方向を向かせるかどうか
		}
		else if(ShotExplosiveData.IsHoming)
		{
			HomingShot = new EnemyHoming(this.GunData.Shot , this);
		}
		
		//generate Avatar...
		if(Avatar != null)
		{
			// The Avatar mirrors the shot's local position; Update repeats this on every flying
			// frame.
			Avatar.transform.localPosition = _myTransform.localPosition;
		}

    }

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if(_explosionBulletEffect != null)
		{
			_explosionBulletEffect.Despawn();
			_explosionBulletEffect = null;
		}

		if(_explosionForetasteEffect != null)
		{
			_explosionForetasteEffect.Despawn();
			_explosionForetasteEffect = null;
		}
	}

	protected override void Update()
    {
		base.Update();

		float deltatime = DRTime.deltaTime[(int)DRTime.Group.EnemyShot];

		// Speed is advanced every frame, even after the hit, though it is only applied while
		// flying.
		float speed = this.CurSpeed.CurSpeed(deltatime);
		//#################### 通常緩急付き弾 or 楕円形弾
		if(!this.IsBulletHit)
		{
			// For example, a speed of 10 and a 0.02 second frame give a 0.2 unit step.
			float moveDist = speed * deltatime;

			if(ShotExplosiveData.IsEllipseShot)
			{
				_myTransform.localPosition = Ellipse.Move(moveDist , deltatime);
				if(Ellipse.DirectionOfBullet)	{ _myTransform.forward = Ellipse.Direction(); }	//開始時に弾頭の方向を向かせるかどうか
			}
			else if(ShotExplosiveData.IsHoming)
			{
				HomingShot.Update(deltatime);
				_myTransform.localPosition += _myTransform.forward* moveDist;
			}
			else
			{
				_myTransform.localPosition += _myTransform.forward* moveDist;
			}

			//reflection shot...
			if(GunData.Shot.IsReflectionShot)
			{
				// Reflection runs after the chosen motion and overrides the position it produced.
				_myTransform.localPosition = GunData.Shot.Reflection.Move(_myTransform , moveDist );
			}

			//generate Avatar...
			if(Avatar != null)
			{
				Avatar.transform.localPosition = _myTransform.localPosition;
			}
		}
		else
		{
			ExplosionWaitTimer += deltatime;
		}

		// Reaching local z of -6 triggers the warning; the call repeats on every later frame but
		// returns early after the first.
		if(_myTransform.localPosition.z <= -6)
		{
			CreateExplosionForetaste();
		}

		// After the explosion, this branch waits for CollisionExecuted and then disables collision
		// on the next Update.
		if(ExplosionWaitTimer > (0.5f))
		{
			if(!IsCreatedExplosion)
			{
				Explode();
			}
			else if(IsCollisionExecuted)
			{
				IsCollision = false;
			}
		}

		if(IsCreatedExplosion)
		{
			ExplosionDeleteTimer += deltatime;
			if(ExplosionDeleteTimer > (1.0f))
			{
				Destroy(gameObject);
			}
		}

		DestroyOnDuration();
		DestroyOnDisappearPosition();
    }

	public override void TriggerEnter(DRPlayerCtrl player)
	{
		// Only the active player is affected, and only from the warning stage onward; contacts
		// during flight are ignored.
		if(player != DRPlayerManager.Inst.ActivePlayerCtrl)
		{
			return;
		}

		if(!IsCreatedExplosionForetaste)
		{
			return;
		}

		// Dragon-class units keep shooting when hit; all other classes have their shot stopped.
		if(player.UnitData.Class != EClass.Dragon)
		{
			StopPlayerShot(player);
		}
		Hit(player);
	}

	///<summary> 衝突判定を終えた </summary>
	public override void CollisionExecuted()
	{
		base.CollisionExecuted();

		if(IsCreatedExplosion && !IsCollisionExecuted)
		{
			IsCollisionExecuted = true;
		}
	}

	/// <summary> 爆発予兆 </summary>
	private void CreateExplosionForetaste()
	{
		if(IsBulletHit)	{ return; }

		IsBulletHit = true;

		//単体爆発弾弾エフェクト削除
		if(_explosionBulletEffect != null)
		{
			_explosionBulletEffect.Despawn();
			_explosionBulletEffect = null;
		}

		//マルチ爆発弾の場合すでに弾エフェクトがないのでスルー
		if(_explosionEffect == null)
		{ //弾エフェクト
			// The warning effect follows this transform and is despawned in OnDestroy.
			_explosionForetasteEffect = DRObjectRecycleManager.Inst.GetEnemyExplosionForetasteEffect(ShotExplosiveData.EffectShot);
			_explosionForetasteEffect.Setup(DRTime.Group.EnemyShot, _myTransform, _myTransform.position, _myTransform.rotation);
			NGUITools.SetLayer(_explosionForetasteEffect.Effect , DRConstant.BattleLayerShotEffectEnemy);
			_explosionForetasteEffect.Play();
		}

		//ヒットエフェクト
		Transform parent = DRBattleUtility.Inst.RefShotHitParentTrans;
		// Parented to the shared shot-hit transform rather than to this shot, placed where the
		// bullet stopped.
		_hitEffect = DRObjectRecycleManager.Inst.GetEnemyExplosionHitEffect(ShotExplosiveData.EffectShot);
		_hitEffect.Setup(DRTime.Group.EnemyShot, parent, _myTransform.position, _myTransform.rotation);
		_hitEffect.Play();
		
		// Collision stays off between the warning and the blast; Explode turns it back on.
		IsCollision = false;
		IsCreatedExplosionForetaste = true;
	}

	/// <summary> 爆発 </summary>
	private void Explode()
	{
		//空中の弾エフェクトは常に計算
		_explosionEffect = DRObjectRecycleManager.Inst.GetEnemyExplosionShotEffect(ShotExplosiveData.EffectShot);
		_explosionEffect.Setup(DRTime.Group.Other, DRBattleUtility.Inst.RefShotHitParentTrans, _myTransform.position, _myTransform.rotation);
		NGUITools.SetLayer(_explosionEffect.Effect , DRConstant.BattleLayerShotEffectEnemy);
		_explosionEffect.Play();


		IsCreatedExplosion = true;

		//衝突判定を再設定
		IsCollision = true;
		// The blast radius replaces the bullet radius, and the offset is reapplied unchanged.
		ShotRadius = ShotExplosiveData.CollisionSizeExplosion;
		CollisionOffset = new Vector3(0, 0, ShotExplosiveData.CollisionOffset);
		//se
		SysGame.Sound.PlaySE("SE_Btl_Shot_Exp" , gameObject,0);

		//generate Avatar...
		if(Avatar != null)
		{
			Destroy(Avatar);
		}

		//画面揺らす
		ShakeCamera();
	}

	/// <summary> ヒットエフェクト </summary>
	private void Hit(DRPlayerCtrl player)
	{
		//ヒットエフェクト
		GameObject hit = CreateDefaultHitBlastEffect(_myTransform.position, DRConstant.EnemyShotHitEffectColor);
		if(hit != null)
		{
			// The effect is created at the shot and then moved onto the player; a null return
			// skips the move.
			hit.transform.position = player.MyTransform.position;
		}
	}
}
