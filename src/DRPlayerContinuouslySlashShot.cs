/*
 * Moves a player slash forward each frame and, when it touches an enemy, an enemy special shot or
 * a barrier, hands the damage to a DRPlayerContinuouslySlashDamageShot added to that target. Start
 * reads the shot data, spawns and colours the slash effect, turns the transform by the gun angle
 * and enables collision. Update advances the slash. Once a positive range is exceeded, it stops
 * collision and the particles, then destroys the object. After a hit, the slash is destroyed
 * unless the shot data marks it as penetrating.
 */
using UnityEngine;

/// <summary>
/// プレイヤーの斬撃クラス
/// </summary>
public class DRPlayerContinuouslySlashShot : DRPlayerShotBase
{
	public static int InstantKillDamage { get; set; }					// 即死用のダメージ

	protected DRData.DRDataShotContinuouslySlash ShotData;			// ショットデータ
	private DRRecycleEffect _shotEffect;								// 斬撃エフェクト

	private Vector3 StartShotPos = Vector3.zero;		// ショットの開始位置

	//------------------------------------------------------------------
	// function
	//------------------------------------------------------------------

	/// <summary>
	/// 更新前初期化
	/// </summary>
	protected override void Start()
	{
		base.Start();

		// The gun's shot must be a DRDataShotContinuouslySlash. Otherwise the as-cast gives null
		// and the lines that follow cannot read it.
		this.ShotData = this.GunData.Shot as DRData.DRDataShotContinuouslySlash;
		_shotEffect = DRObjectRecycleManager.Inst.GetContinuouslySlashBulletEffect(this.ShotData.Effect);
		_shotEffect.EffectColor = DRUtility.AttributeToColor(this.ShotData.Element);
		_shotEffect.Setup(DRTime.Group.PlayerShot, _myTransform, _myTransform.position, _myTransform.rotation);
		_shotEffect.SetParticleStartSize(this.ShotData.EffectScale);
		_shotEffect.Play(false);

		// Adds GunData.Angle as a turn about the Y axis, so the forward direction used in Update
		// follows the gun angle.
		_myTransform.Rotate(new Vector3(_myTransform.localRotation.x, this.GunData.Angle, _myTransform.localRotation.z));

		this.IsCollision = true;
		this.ShotRadius = this.ShotData.CollisionRadius;
		// The collision centre is pushed forward along local Z by the shot data's offset. Damage
		// components read it back when placing their effect.
		this.CollisionOffset = new Vector3(0f, 0f, this.ShotData.CollisionOffset);

		// Recorded after the rotation and before any movement, so range is measured from the
		// firing point.
		this.StartShotPos = _myTransform.localPosition;				// 射程を出すのに使う
	}

	/// <summary>
	/// 行動更新
	/// </summary>
	protected override void Update()
	{
		base.Update();

		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];

		// Example: Speed 10 and a 0.016 s delta move 0.16 units per frame. With Range 5, the check
		// below fires after about 32 frames.
		Vector3 distance = _myTransform.forward * this.ShotData.Speed * deltaTime;		// スピードを考慮した移動量
		_myTransform.localPosition += distance;

		// 射程判定
		float travelShotPotision = Vector3.Distance(this.StartShotPos, _myTransform.localPosition);
		travelShotPotision = (travelShotPotision < 0f ? -travelShotPotision : travelShotPotision);
		// A range of 0 or less turns the limit off. The overshooting step is undone, so the slash
		// stays at its last in-range spot while its particles finish.
		if (this.ShotData.Range > 0f && travelShotPotision > this.ShotData.Range)
		{
			_myTransform.localPosition -= distance;

			DestroyShotRangeOver();

			// エフェクトの発射が終わったらプレハブを削除する
			foreach (ParticleSystem particle in _shotEffect.ParticleSystems)
			{
				// The object is destroyed once a particle system reports it is no longer playing.
				// Until then, this branch runs again every frame.
				if (particle.isPlaying == false)
				{
					Destroy(this.gameObject);
				}
			}
		}
	}


	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Resets the element colour before Despawn and clears the field so the effect is released
		// once.
		if (_shotEffect != null)
		{
			_shotEffect.EffectColor = DRConstant.NothingColor;
			_shotEffect.Despawn();
			_shotEffect = null;
		}
	}
	/// <summary>
	/// 他の当たり判定と接触した判定(通常エネミー)
	/// </summary>
	/// <param name="enemy">当たった対象</param>
	/// <param name="isCleanHit">クリーンヒットか？</param>
	public override void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit)
	{
		base.TriggerEnter(enemy, isCleanHit);

		// A target already hit in this frame is skipped, so one touch adds only one damage
		// component.
		if (this.IsNowFrameHitTarget(enemy.MyInstanceID))
		{
			return;
		}

		// The component lives on the enemy's object, so its multi-hit damage keeps running after
		// this slash is destroyed.
		DRPlayerContinuouslySlashDamageShot damageShot = enemy.gameObject.AddComponent<DRPlayerContinuouslySlashDamageShot>();
		damageShot.Initialize(this, enemy, isCleanHit);
		Hit(enemy);
	}

	/// <summary>
	/// 他の当たり判定と接触した判定(エネミーオーナー弾)
	/// </summary>
	/// <param name="enemyShot">当たった対象</param>
	/// <param name="isCleanHit">クリーンヒットか？</param>
	public override void TriggerEnter(DREnemyShotBase enemyShot, bool isCleanHit)
	{
		base.TriggerEnter(enemyShot, isCleanHit);

		if (this.IsNowFrameHitTarget(enemyShot.MyInstanceID))
		{
			return;
		}

		// Enemy shots that are not special shots are ignored entirely: they get no damage
		// component and no Hit, and the slash carries on.
		DREnemySpecialShot specialShot = enemyShot as DREnemySpecialShot;
		if (specialShot == null)
		{
			return;
		}

		DRPlayerContinuouslySlashDamageShot damageShot = specialShot.gameObject.AddComponent<DRPlayerContinuouslySlashDamageShot>();
		damageShot.Initialize(this, specialShot, isCleanHit);
		Hit(enemyShot);
	}

	public override void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{
		base.TriggerEnter(barrier, isCleanHit);

		if (this.IsNowFrameHitTarget(barrier.MyInstanceID))
		{
			return;
		}

		DRPlayerContinuouslySlashDamageShot damageShot = barrier.TargetObject.AddComponent<DRPlayerContinuouslySlashDamageShot>();
		damageShot.Initialize(this, barrier, isCleanHit);
		Hit(barrier);
	}

	/// <summary>
	/// ショットのオブジェクトを消す際のフラグ調整
	/// </summary>
	private void DestroyShotObject()
	{
		// Penetrating slashes keep flying with collision on. Others switch collision off and are
		// destroyed.
		if (this.ShotData.IsPenetrating)
		{
		}
		else
		{
			IsCollision = false;
			Destroy(this.gameObject);
		}
	}

	//------------------------------------------------------------------
	// private method
	//------------------------------------------------------------------
	/// <summary>
	/// ヒットした際の処理
	/// </summary>
	private void Hit(DREnemyCtrlBase enemyCtrl)
	{
		//当たり判定させた後に行う処理
		PlayShotHitSE(enemyCtrl, enemyCtrl.RefModelObject);

		DestroyShotObject();
	}

	/// <summary>
	/// ヒットした際の処理
	/// </summary>
	private void Hit(DREnemyShotBase enemyShot)
	{
		// Special shots and barriers get no hit sound from the slash, only the destroy handling.
		DestroyShotObject();
	}

	/// <summary>
	/// ヒットした際の処理
	/// </summary>
	private void Hit(DREnemyBarrierManager.BarrierObject barrier)
	{
		DestroyShotObject();
	}

	/// <summary>
	/// シールドを撃破した際のヒットSE再生
	/// マルチロックとの差はダメージ判定をする敵がナビゲータに登録しているかどうか
	/// </summary>
	/// <param name="enemyCtrl"></param>
	private void PlayShotHitSE(DREnemyCtrlBase enemyCtrl, GameObject hitEffect = null)
	{
		// ディフェンスダウン対象エネミー
		if (enemyCtrl.IsValidDamageDown)
		{
			SysGame.Sound.PlaySE(HIT_SOUND_DAMAGE_DOWN, hitEffect);
			return;
		}

		DRConstant.AttributeRelativeMeritsType meritsAttribute = DRUtility.AttributeCheck(this.ShotData.Element, enemyCtrl.Element);
		if (meritsAttribute == DRConstant.AttributeRelativeMeritsType.Disadvantage && !DRPlayerManager.Inst.HasLeaderSkillIgnoreDamageDisadvantage)
		{
			SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Resist", hitEffect);
		}
		else if (meritsAttribute == DRConstant.AttributeRelativeMeritsType.Advantage)
		{
			SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Critical", hitEffect);
		}

		SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Normal", hitEffect);
	}

	/// <summary>
	/// ショットを消す場合に、射程距離を超えた場合の判定
	/// </summary>
	private void DestroyShotRangeOver()
	{
		// Switching collision off stops new hits while the particles wind down. Update then
		// destroys the object once a particle system stops.
		IsCollision = false;

		if (_shotEffect != null)
		{
			foreach (ParticleSystem particle in _shotEffect.ParticleSystems)
			{
				particle.Stop();
			}
		}
	}
}
