/*
 * Applies a slash's damage to one struck target over several ticks, after the slash itself has
 * moved on or been destroyed. DRPlayerContinuouslySlashShot adds this component to the target's
 * game object and at once calls the Initialize overload for that target kind. Initialize records
 * the target, copies the slash's owner and shot data, and spawns a hit effect. Each Update counts
 * down an interval timer, and when it runs out TakeDamage sends the hit to the damage routine for
 * the recorded target kind, which then plays hit effects, sound and camera shake. The component
 * removes itself once the hit count is reached or the target is gone, and releases its effect in
 * OnDestroy.
 */
using UnityEngine;

/// <summary>
/// プレイヤーのショットダメージ
/// </summary>
public class DRPlayerContinuouslySlashDamageShot : DRPlayerShotBase
{
	/// <summary>
	/// Which of the three target fields an Initialize overload filled in. TakeDamage switches on
	/// it, while ChangeEffectScale, PlayHitEffect and IsDyingTarget test the fields for null
	/// instead.
	/// </summary>
	private enum Target : int
	{
		Enemy = 0,
		SpecialShot,
		Barrier,
	}

	public DRData.DRDataShotContinuouslySlash ShotData { get; set; }
	/// <summary>
	/// Hit limit, copied from ShotData.MultihitCount in SettingShotData. The -1 default is replaced
	/// before the first Update, because Initialize runs right after AddComponent and Unity calls
	/// Update on a later frame.
	/// </summary>
	private int TakeDamageMax = -1;

	private Target _targetType;
	private DREnemyCtrlBase _enemyTarget;
	private DREnemySpecialShot _specialShotTarget;
	private DREnemyBarrierManager.BarrierObject _barrierTarget;
	private bool _isCleanHit;

	/// <summary>
	/// Seconds left until the next damage tick. It starts at 0, so the first Update deals damage at
	/// once and then reloads the timer from MultihitInterval.
	/// </summary>
	private float _multistageIntervalTimer;		//マルチヒット見えん事対策

	private DRPlayerContinuouslySlashShot _slashShot;

	/// <summary>
	/// Ticks dealt so far. TakeDamage raises it for every target kind, and Update compares it with
	/// TakeDamageMax.
	/// </summary>
	private int TakeDamageCount;
	
	private DRRecycleEffect _shotEffect;				// 斬撃エフェクト

	//------------------------------------------------------------------
	// function
	//------------------------------------------------------------------
	/// <summary>
	/// 更新前初期化
	/// </summary>
	protected override void Start()
	{
		base.Start();

		if (this.gameObject == null)
		{
			return;
		}
	}

	/// <summary>
	/// 行動更新
	/// </summary>
	protected override void Update()
	{
		base.Update();

		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];

		// Example: with MultihitCount 3 and MultihitInterval 0.2, ticks land on the first Update,
		// about 0.2 s later and about 0.4 s later. After the third tick the count reaches 3 and
		// the component is removed. The player-shot group delta is used, so ticks follow that
		// group's time scale.
		_multistageIntervalTimer -= deltaTime;
		if (_multistageIntervalTimer <= 0f)
		{
			TakeDamage();
			ResetMultihitInterval();
		}

		// Destroy(this) removes only this component and leaves the target's game object alive. A
		// target that IsDyingTarget reports as gone also ends the damage, even if hits remain.
		if (TakeDamageCount >= TakeDamageMax || IsDyingTarget())
		{
			// 斬撃のダメージはこれで終了
			Destroy(this);
		}
	}


	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Resets the element colour set in CreateSlashEffect before Despawn, and clears the field
		// so the effect is released only once.
		if (_shotEffect != null)
		{
			_shotEffect.EffectColor = DRConstant.NothingColor;
			_shotEffect.Despawn();
			_shotEffect = null;
		}
	}
	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(DRPlayerContinuouslySlashShot slashShot, DREnemyCtrlBase enemyCtrl, bool isCleanHit)
	{
		// Every overload follows the same order: owner and shot flags from the slash, then target
		// kind and target, then SettingShotData before ResetTransform and CreateSlashEffect. The
		// effect lookup and its colour read ShotData, and the effect setup needs _myTransform.
		this.Ctrl = slashShot.Ctrl;
		_slashShot = slashShot;
		_targetType = Target.Enemy;
		_enemyTarget = enemyCtrl;
		_isCleanHit = isCleanHit;
		this.IsNormalShot = slashShot.IsNormalShot;

		SettingShotData();
		ResetTransform();

		// The effect position comes from the enemy's position, collision centre and sphere radius,
		// together with the slash's local position and collision offset.
		Vector3 effectPosition = this.CalculateDamageElementHitEffectPosition(_enemyTarget.MyTransform.position, _enemyTarget.CollisionPosition, _enemyTarget.SphereRadius, _slashShot.MyTransform.localPosition, _slashShot.CollisionOffset);
		CreateSlashEffect(effectPosition);
	}

	public void Initialize(DRPlayerContinuouslySlashShot slashShot, DREnemySpecialShot specialShot, bool isCleanHit)
	{
		this.Ctrl = slashShot.Ctrl;
		_slashShot = slashShot;
		_targetType = Target.SpecialShot;
		_specialShotTarget = specialShot;
		_isCleanHit = isCleanHit;
		this.IsNormalShot = slashShot.IsNormalShot;

		SettingShotData();
		ResetTransform();

		// For a special shot, both its world and local positions are shifted by its
		// CollisionOffset, and ShotRadius gives the radius.
		Vector3 effectPosition = this.CalculateDamageElementHitEffectPosition(_specialShotTarget.MyTransform.position + _specialShotTarget.CollisionOffset, _specialShotTarget.MyTransform.localPosition + _specialShotTarget.CollisionOffset, _specialShotTarget.ShotRadius, _slashShot.MyTransform.localPosition, _slashShot.CollisionOffset);
		CreateSlashEffect(effectPosition);
	}

	public void Initialize(DRPlayerContinuouslySlashShot slashShot, DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{
		this.Ctrl = slashShot.Ctrl;
		_slashShot = slashShot;
		_targetType = Target.Barrier;
		_barrierTarget = barrier;
		_isCleanHit = isCleanHit;
		this.IsNormalShot = slashShot.IsNormalShot;

		SettingShotData();
		ResetTransform();

		// A barrier supplies its last recorded position, its collision position and its radius.
		Vector3 effectPosition = this.CalculateDamageElementHitEffectPosition(_barrierTarget.LastPosition, _barrierTarget.CollisionPosition, _barrierTarget.Radius, _slashShot.MyTransform.localPosition, _slashShot.CollisionOffset);
		CreateSlashEffect(effectPosition);
	}

	public void TakeDamage()
	{
		switch (_targetType)
		{
			case Target.Enemy:
				CalcDamageEnemy();
				break;
			case Target.SpecialShot:
				CalcDamageSpecialShot();
				break;
			case Target.Barrier:
				CalcDamageBarrier();
				break;
		}

		TakeDamageCount++;
	}

	//------------------------------------------------------------------
	// private method
	//------------------------------------------------------------------
	/// <summary>
	/// 斬撃エフェクト生成
	/// </summary>
	private void CreateSlashEffect(Vector3 effectPosition)
	{
		// Guards against creating a second effect for this component, and against a missing
		// transform, which Setup and ChangeEffectScale both use.
		if (_shotEffect != null)
		{
			return;
		}

		if (_myTransform == null)
		{
			return;
		}

		// The effect asset and colour come from the shot data's Effect and Element, so
		// SettingShotData must have run first.
		_shotEffect = DRObjectRecycleManager.Inst.GetContinuouslySlashHitEffect(this.ShotData.Effect);
		_shotEffect.EffectColor = DRUtility.AttributeToColor(this.ShotData.Element);
		_shotEffect.Setup(DRTime.Group.PlayerShot, _myTransform, effectPosition, _myTransform.rotation);
		this.ChangeEffectScale(_shotEffect);
		_shotEffect.Play(false);
	}

	/// <summary>
	/// スライドエフェクトのスケール変更
	/// </summary>
	/// <param name="effect"></param>
	private void ChangeEffectScale(DRRecycleEffect effect)
	{
		// Size defaults to S. The first non-null target field decides it, checked in the order
		// enemy, special shot, barrier.
		DRData.EUnitSize targetSize = DRData.EUnitSize.S;
		if (_enemyTarget != null && _enemyTarget.EnemyUnitData != null)
		{
			targetSize = _enemyTarget.EnemyUnitData.Size;
		}
		else if (_specialShotTarget != null)
		{
			targetSize = _specialShotTarget.ShotSize;
		}
		else if (_barrierTarget != null)
		{
			// Barrier effect size is bucketed: 0.5 or less gives S, up to 1.0 gives M, and
			// anything above gives L. For example, 0.8 gives M and a start size of 1.5. LL can
			// only come from enemy or special-shot sizes.
			if (_barrierTarget.EffectSize <= 0.5f)
			{
				targetSize = DRData.EUnitSize.S;
			}
			else if (_barrierTarget.EffectSize <= 1.0f)
			{
				targetSize = DRData.EUnitSize.M;
			}
			else
			{
				targetSize = DRData.EUnitSize.L;
			}
		}

		// Maps size to particle start size: S is 1, M is 1.5, L is 2, LL is 2.5, and any other
		// value is 1.
		switch (targetSize)
		{
			case DRData.EUnitSize.S:
				effect.SetParticleStartSize(1f);
				break;
			case DRData.EUnitSize.M:
				effect.SetParticleStartSize(1.5f);
				break;
			case DRData.EUnitSize.L:
				effect.SetParticleStartSize(2f);
				break;
			case DRData.EUnitSize.LL:
				effect.SetParticleStartSize(2.5f);
				break;
			default:
				effect.SetParticleStartSize(1f);
				break;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void ResetTransform()
	{
		_myTransform = this.transform;
	}

	/// <summary>
	/// ショットデータの設定
	/// </summary>
	private void SettingShotData()
	{
		// Precondition: the slash's gun data must hold a DRDataShotContinuouslySlash. Otherwise
		// the as-cast gives null and MultihitCount cannot be read.
		this.ShotData = this._slashShot.UseGunData.Shot as DRData.DRDataShotContinuouslySlash;
		this.TakeDamageMax = this.ShotData.MultihitCount;
	}

	/// <summary>
	/// 通常エネミーへのダメージ計算
	/// </summary>
	private void CalcDamageEnemy()
	{
		// The attribute comparison only feeds the enemy's TakeDamage. The damage value itself
		// comes back from PlayerShotDamage through the two ref parameters.
		DRConstant.AttributeRelativeMeritsType meritsAttribute = DRUtility.AttributeCheck(this.ShotData.Element, _enemyTarget.Element);
		// Skill shots scale by the owner's received skill damage increase and normal shots use 1.
		// Only normal shots shorten the enemy's skill timer below.
		float skillDamageIncreaseRatio = this.IsNormalShot ? 1f : this.Ctrl.ReceivedSkillEffect.SkillDamageIncrease;
		bool isApplyLeaderSkill = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, _enemyTarget);

		int damage = 0;
		bool isMinimumDamage = false;
		DRDamageUtility.PlayerShotDamage(ref damage, ref isMinimumDamage, this.ShotData.Damage, this.ShotData.Element, this.ShotData.DamageResistanceKind, this.ShotData.IsDefenseIgnoring, this.Ctrl, _enemyTarget, this.ShotData.MinimumDamage, skillDamageIncreaseRatio, _isCleanHit, isApplyLeaderSkill);

		// ダメージを与える
		_enemyTarget.TakeDamage(this, damage, isMinimumDamage, 0.1f, meritsAttribute, _isCleanHit, isApplyLeaderSkill, GetDeathAnimation(_enemyTarget.EnemyUnitData.Size));

		// スキルのタイマーを減らす
		if (this.IsNormalShot)
		{
			_enemyTarget.DecelerationSkillTimer(this.Ctrl);
		}

		PlayHitEffect();
	}

	/// <summary>
	/// 弾ダメージ計算
	/// </summary>
	private void CalcDamageSpecialShot()
	{
		// 引数用に一度変数へ格納
		float damage = this.ShotData.Damage;
		// The breakable-shot flag is not passed to the damage calculation, which takes only the
		// ratio. The flag goes to the special shot's TakeDamage instead.
		bool isEnabledBreakableShotDamageRatio = this.ShotData.IsEnabledBreakableShotDamageRatio;
		float breakableShotDamageRatio = this.ShotData.BreakableShotDamageRatio;
		int minimumDamage = this.ShotData.MinimumDamage;
		DRData.EElement element = this.ShotData.Element;
		int damageResistanceKind = this.ShotData.DamageResistanceKind;
		bool isDefenseIgnoring = this.ShotData.IsDefenseIgnoring;
		float skillDamageIncreaseRatio = this.IsNormalShot ? 1f : this.Ctrl.ReceivedSkillEffect.SkillDamageIncrease;
		bool isApplyLeaderSkill = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, _specialShotTarget);

		int side_damage = 0;
		bool side_isMinimumDamage = false;
		DRDamageUtility.PlayerShotDamageEnemySpecialShot(ref side_damage, ref side_isMinimumDamage, damage, breakableShotDamageRatio, element, damageResistanceKind, isDefenseIgnoring, this.Ctrl, _specialShotTarget, minimumDamage, skillDamageIncreaseRatio, _isCleanHit, isApplyLeaderSkill);

		// ダメージを与える
		DRConstant.AttributeRelativeMeritsType meritsAttribute = DRUtility.AttributeCheck(this.ShotData.Element, _specialShotTarget.Element);
		_specialShotTarget.TakeDamage(this, side_damage, side_isMinimumDamage, meritsAttribute, _isCleanHit, isApplyLeaderSkill, isEnabledBreakableShotDamageRatio);

		PlayHitEffect();
	}

	/// <summary>
	/// 敵の盾にダメージ計算
	/// </summary>
	private void CalcDamageBarrier()
	{
		float skillDamageIncreaseRatio = this.IsNormalShot ? 1f : this.Ctrl.ReceivedSkillEffect.SkillDamageIncrease;
		bool isApplyLeaderSkill = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, _barrierTarget);

		// Barrier damage is returned directly and uses BarrierDamageRatio, with no element or
		// resistance kind.
		int damage = DRDamageUtility.PlayerShotDamageEnemyBarrier(this.ShotData.Damage, this.ShotData.BarrierDamageRatio, this.ShotData.IsDefenseIgnoring, this.Ctrl, this.ShotData.MinimumDamage, _barrierTarget, skillDamageIncreaseRatio, _isCleanHit, isApplyLeaderSkill);

		// ダメージを与える
		_barrierTarget.TakeDamage(this, this.ShotData, damage, _isCleanHit, isApplyLeaderSkill);

		PlayHitEffect();
	}

	/// <summary>
	/// ヒットエフェクトの生成
	/// </summary>
	private void PlayHitEffect()
	{
		// The branch order matches the one target field that Initialize set. Each branch builds an
		// element hit blast, and only enemies also get the dying text, hit sound and shield resist
		// effect.
		GameObject hitBlastEffect = null;
		if (_enemyTarget != null)
		{
			if (_enemyTarget.IsDying)
			{
				CreateDefaultHitTextEffect(_enemyTarget, _enemyTarget.MyTransform.position);
			}
			PlayShotHitSE(_enemyTarget, _enemyTarget.RefModelObject);

			CreateShieldResistEffect(this.ShotData.Element, _enemyTarget);
			hitBlastEffect = CreateDamageElementHitBlastEffectOnHitPosition(this.ShotData.DamageResistanceKind, this.ShotData.Element, this.ShotData.HitDamageEffectType, _enemyTarget.EnemyUnitData.ResistanceValues, _enemyTarget.MyTransform.position, _enemyTarget.CollisionPosition, _enemyTarget.SphereRadius);
		}
		else if (_barrierTarget != null)
		{
			// Barriers pass no resistance values and add their invincible flag.
			hitBlastEffect = CreateDamageElementHitBlastEffectOnHitPosition(this.ShotData.DamageResistanceKind, this.ShotData.Element, this.ShotData.HitDamageEffectType, null, _barrierTarget.LastPosition, _barrierTarget.CollisionPosition, _barrierTarget.Radius, _barrierTarget.IsInvincible);
		}
		else if (_specialShotTarget != null)
		{
			// 当たった時に、消えるタイプの敵弾か
			_specialShotTarget.HitPlayerShot(this.ShotData.Element, false);

			hitBlastEffect = CreateDamageElementHitBlastEffectOnHitPosition(this.ShotData.DamageResistanceKind, this.ShotData.Element, this.ShotData.HitDamageEffectType, _specialShotTarget.UseGunData.Shot.ResistanceValues, _specialShotTarget.MyTransform.position + _specialShotTarget.CollisionOffset, _specialShotTarget.MyTransform.localPosition + _specialShotTarget.CollisionOffset, _specialShotTarget.ShotRadius);
		}
		// Moves the blast onto the slash effect so both play at the same spot. Without a slash
		// effect, the blast stays where it was created.
		if (hitBlastEffect != null && _shotEffect != null)
		{
			hitBlastEffect.transform.position = _shotEffect.MyTransform.position;
		}

		ShakeCamera();
	}

	/// <summary>
	/// 吹っ飛んだりして消えてしまったか等の判定
	/// </summary>
	/// <returns></returns>
	private bool IsDyingTarget()
	{
		// Only the first non-null target is checked. Enemies end when dying, barriers when
		// inactive, and special shots when dying or no longer colliding. With no target set, the
		// damage ends at once.
		if (_enemyTarget != null)
		{
			if (_enemyTarget.IsDying)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		if (_barrierTarget != null)
		{
			if (!_barrierTarget.IsActive)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		if (_specialShotTarget != null)
		{
			if (_specialShotTarget.IsDying || !_specialShotTarget.IsCollision)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// マルチヒットインターバルのリセット
	/// </summary>
	private void ResetMultihitInterval()
	{
		// Called after every tick, so ticks come MultihitInterval apart. An interval of 0 or less
		// makes every Update a tick.
		_multistageIntervalTimer = this.ShotData.MultihitInterval;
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
			// A defense-down enemy gets only the damage-down sound, and the attribute checks are
			// skipped.
			SysGame.Sound.PlaySE(HIT_SOUND_DAMAGE_DOWN, hitEffect);
			return;
		}

		DRConstant.AttributeRelativeMeritsType meritsAttribute = DRUtility.AttributeCheck(this.ShotData.Element, enemyCtrl.Element);
		// The resist sound is skipped when the player manager reports the leader skill that
		// ignores disadvantage.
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
	protected override void ShakeCamera()
	{
		// No new shake starts while an All3D camera animation is already playing, so rapid ticks
		// do not restart it.
		if (DRUtility.IsPlayCameraAnimation(DRUtility.SetAnimCameraType.All3D))
		{
			return;
		}

		DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D, DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.SS));
	}
}
