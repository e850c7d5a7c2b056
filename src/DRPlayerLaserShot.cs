/*
 * Implements a player laser that stays attached to its shooter, damages enemies, enemy special
 * shots and enemy barriers while they overlap it, and removes itself when its duration runs out or
 * its owner stops attacking. Start reads the laser data, sets up collision and spawns the beam
 * effect. Enemy trigger callbacks do not deal damage directly. They queue a DRDelayHitInfo, and
 * Update drains that queue up to a per-frame cap before it repositions the laser and advances the
 * lifetime timer. Special shots and barriers take damage at once inside their callbacks.
 * Single-hit lasers skip every Stay callback and, on Enter, ignore targets already in the hit
 * list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DRData;

public class DRPlayerLaserShot : DRPlayerShotBase
{
	private DRDataShotLaser ShotLaserData;
	/// <summary>
	/// Copied from the laser data in Start. It must be set before CreateLaserEffect runs there,
	/// because that method picks the beam effect from this flag.
	/// </summary>
	private bool IsOnlyOneFrameForHitCheck = false;
	/// <summary>
	/// First-in, first-out queue of enemy contacts waiting for damage. The enemy trigger callbacks
	/// append to it and DelayHit removes entries from the front.
	/// </summary>
	private List<DRDelayHitInfo> DelayHitInfoList = new List<DRDelayHitInfo>(16);
	/// <summary>
	/// Target numbers used as a toggle by both Hit overloads. A number found here is removed and
	/// its effect is skipped; a number not found gets an effect and is added. So repeated hits on
	/// one target create an effect every other time.
	/// </summary>
	private List<int> EffectCreatedEnemyList = new List<int>(16);
	/// <summary>
	/// Seconds accumulated from the PlayerShot time group's delta and compared with
	/// ShotLaserData.Duration to end the laser.
	/// </summary>
	private float HitCollisionDestroyTimer = 0.0f;

	/// <summary>
	/// Preview effect handed in through SettingLaserForetasteEffect. It is despawned when the owner
	/// can no longer shoot, when the laser loses its parent, or together with the shot effect.
	/// </summary>
	private DRRecycleEffect LaserForetasteEffectObj;

	private DRRecycleEffect _shotEffect = null;
	private DRRecycleEffect _endEffect = null;

	private DRPlayerManager _playerManager = null;

	/// <summary>
	/// Snapshot of one enemy contact taken at trigger time. DelayHit applies the clean-hit and
	/// amplification flags as they were when the laser touched the enemy, even if it processes the
	/// entry frames later.
	/// </summary>
	class DRDelayHitInfo
	{
		public DRDelayHitInfo(DREnemyCtrlBase enemy, bool isCleanHit, bool isDamageAmplifyEnable)
		{
			Enemy = enemy;
			IsCleanHit = isCleanHit;
			IsDamageAmplifyEnable = isDamageAmplifyEnable;
		}

		public DREnemyCtrlBase Enemy;
		public bool IsCleanHit;
		public bool IsDamageAmplifyEnable;
	}

	public static int InstantKillDamage
	{
		get;
		set;
	}

	public override void Init(DRCharacterCtrlBase ctrl, DRDataGun gunData)
	{
		base.Init(ctrl, gunData);
	}

	protected override void Start()
	{
		base.Start();

		// Every later step reads the laser parameters through this cast of the gun's shot data.
		ShotLaserData = GunData.Shot as DRDataShotLaser;
		_playerManager = DRPlayerManager.Inst;

		// 角度をセットする.
		_myTransform.Rotate(new Vector3(_myTransform.localRotation.x, GunData.Angle, _myTransform.localRotation.z));

		// 当たり判定を設定.
		ShotRadius = ShotLaserData.CollisionRadius;
		CollisionOffset = new Vector3(0f, 0f, ShotLaserData.CollisionOffset);

		IsCollision = true;

		// マルチヒット設定.
		SetupMultiHit();

		// This must come before the effect is created below, since CreateLaserEffect chooses
		// between the one-shot and the looping beam from it.
		IsOnlyOneFrameForHitCheck = ShotLaserData.IsSingleHitLaser;

		// エフェクト生成.
		if (DRBattleUtility.IsShotViewerMode || _playerManager.ActivePlayerCtrl != null)
		{
			// Shot viewer mode may have no active player, so the Knight class is passed; otherwise
			// the class of the active player is passed.
			if (DRBattleUtility.IsShotViewerMode)
			{
				_shotEffect = CreateLaserEffect(DRData.EClass.Knight);
			}
			else
			{
				_shotEffect = CreateLaserEffect(_playerManager.ActivePlayerCtrl.UnitData.Class);
			}
		}

		// Without an effect the laser still collides and updates; only the visual setup below is
		// skipped.
		if (_shotEffect == null)
		{
			return;
		}
		_shotEffect.Setup(DRTime.Group.PlayerShot, _myTransform, _myTransform.position, _myTransform.rotation);
		_shotEffect.TimeGroup = DRTime.Group.PlayerShot;
		_shotEffect.EffectColor = DRUtility.AttributeToColor(ShotLaserData.Element);
		_shotEffect.SetParticleStartSize(ShotLaserData.EffectScale);

		_shotEffect.Play();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		DestroyShotEffect();

		if (_endEffect != null)
		{
			// Each pooled effect gets NothingColor before it goes back through Despawn, the same
			// order DestroyShotEffect uses.
			_endEffect.EffectColor = DRConstant.NothingColor;
			_endEffect.Despawn();
			_endEffect = null;
		}
	}

	/// <summary>
	/// Each frame: apply queued enemy damage up to the per-frame cap, drop the foretaste effect if
	/// the owner cannot shoot, follow the parent or destroy the laser when the parent is gone, then
	/// advance the lifetime timer.
	/// </summary>
	protected override void Update()
	{
		base.Update();

		// 遅延ヒットを行う.
		DelayHit(false);

		// Frame time of the PlayerShot group, used by whichever lifetime timer runs at the end of
		// Update.
		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];

		// 発射元キャラクターのスキル使用可否監視.
		if (Ctrl != null && Ctrl.GetCanUseShot() == false)
		{
			// スキル使用禁止状態になっているので他エフェクトを破棄.
			if (LaserForetasteEffectObj != null)
			{
				LaserForetasteEffectObj.Despawn();
				LaserForetasteEffectObj = null;
			}
		}

		// オプションフォレスタリンク.
		if (OptionObject != null)
		{
			// Laser fired from an option. When the option object is gone, the laser flushes every
			// queued hit with DelayHit(true) so no contact is dropped, then destroys itself and
			// returns before the timers.
			var option = OptionObject.OptionObj;
			if (option == null)
			{
				// 親を失ったので消滅する.
				IsCollision = false;

				if (LaserForetasteEffectObj != null)
				{
					LaserForetasteEffectObj.Despawn();
					LaserForetasteEffectObj = null;
				}

				DelayHit(true);

				Destroy(gameObject);
				return;
			}

			// Only the X coordinate follows the option; Y and Z keep the laser's own values.
			_myTransform.localPosition = new Vector3(OptionObject.OptionObj.transform.localPosition.x, 
			                                         _myTransform.localPosition.y, _myTransform.localPosition.z);
		}
		else
		{
			// プレイヤーフォレスタリンク.現在のスキルコマンドのチェック.
			bool isOnAction = true;
			// With no controller the laser counts as still attacking. With a controller, it stays
			// only while the current command is a DRPlayerActivePhaseAttackCmd.
			if (Ctrl != null)
			{
				var cmd = Ctrl.NowCmd as DRPlayerActivePhaseAttackCmd;
				isOnAction = (cmd != null);
			}

			if (isOnAction == false)
			{
				// 親を失ったので消滅する.
				IsCollision = false;

				if (LaserForetasteEffectObj != null)
				{
					LaserForetasteEffectObj.Despawn();
					LaserForetasteEffectObj = null;
				}

				DelayHit(true);

				// There is no return here, so the lifetime timer below still runs this frame;
				// Unity carries out Destroy at the end of the frame.
				Destroy(gameObject);
			}
			else
			{
				// さまざま要因でぶれるので常に親キャラの座標から計算する.
				_myTransform.localPosition = DRBattleUtility.Inst.CalcCharacterShootPosition(Ctrl, GunData);
			}
		}

		// Single-hit lasers use the beam timer, which neither spawns an end effect nor despawns
		// the shot effect.
		if (IsOnlyOneFrameForHitCheck)
		{
			UpdateDestroyTimerForBeam(deltaTime);
		}
		else
		{
			UpdateDestroyTimer(deltaTime);
		}
	}

	/// <summary>
	/// Ends the laser once the elapsed time reaches the duration or the active player is no longer
	/// this laser's controller. For example, with a 1.5 s duration and 0.02 s frames, collision
	/// turns off around the 75th call. Float rounding can shift that by one. The branch keeps
	/// running on later frames, where the effect calls do nothing, and the object is destroyed here
	/// only if no end effect exists.
	/// </summary>
	private void UpdateDestroyTimer(float deltaTime)
	{
		// 持続時間経過で破棄する場合の処理.
		HitCollisionDestroyTimer += deltaTime;

		float duration = ShotLaserData.Duration;
		if (HitCollisionDestroyTimer >= duration || DRPlayerManager.Inst.ActivePlayerCtrl != Ctrl)
		{
			// 破棄対象にして処理を進める.
			IsCollision = false;

			DestroyShotEffect();

			if (IsOnlyOneFrameForHitCheck == false)
			{
				CreateEndEffect();
			}

			if (_endEffect == null)
			{
				// 親オブジェクトの削除予約.
				Destroy(gameObject);
			}
		}
	}

	/// <summary>
	/// Beam counterpart of UpdateDestroyTimer. It also tolerates a missing DRPlayerManager
	/// instance, turns collision off at expiry, and destroys the object only when Start created no
	/// shot effect.
	/// </summary>
	private void UpdateDestroyTimerForBeam(float deltaTime)
	{
		// 持続時間経過で破棄する場合の処理.
		HitCollisionDestroyTimer += deltaTime;

		float duration = ShotLaserData.Duration;
		if (HitCollisionDestroyTimer >= duration || (DRPlayerManager.Inst != null && DRPlayerManager.Inst.ActivePlayerCtrl != Ctrl))
		{
			// 破棄対象にして処理を進める.
			IsCollision = false;

			if (_shotEffect == null)
			{
				Destroy(gameObject);
			}
		}
	}

	/// <summary>
	/// Despawns the beam effect, with its color reset first, and the foretaste effect. Each field
	/// is cleared afterwards, so repeated calls do nothing.
	/// </summary>
	private void DestroyShotEffect()
	{
		if (_shotEffect != null)
		{
			_shotEffect.EffectColor = DRConstant.NothingColor;
			_shotEffect.Despawn();
			_shotEffect = null;
		}

		if (LaserForetasteEffectObj != null)
		{
			LaserForetasteEffectObj.Despawn();
			LaserForetasteEffectObj = null;
		}
	}

	/// <summary>
	/// Creates the end effect at most once. It goes under the controller's transform when there is
	/// a controller, otherwise under the shared shot effect transform, at the laser's current
	/// position and rotation. Knight is the class fallback.
	/// </summary>
	private void CreateEndEffect()
	{
		if (_endEffect != null)
		{
			return;
		}

		var parent = DRBattleUtility.Inst.RefShotEffectTrans;
		if (Ctrl != null)
		{
			parent = Ctrl.MyTransform;
		}

		// エフェクト生成.
		_endEffect = CreateLaserEndEffect(Ctrl != null ? Ctrl.UnitData.Class : DRData.EClass.Knight);
		_endEffect.Setup(DRTime.Group.PlayerShot, parent, _myTransform.position, _myTransform.rotation);
		_endEffect.EffectColor = DRUtility.AttributeToColor(ShotLaserData.Element);

		_endEffect.Play();
	}

	/// <summary>
	/// Enemy entry. After the base call it skips targets already handled this frame, already-hit
	/// targets for single-hit lasers, and targets for which IsHitTiming reports that
	/// HitListResetInterval has not passed. Remaining targets are only queued; DelayHit deals the
	/// damage.
	/// </summary>
	override public void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit)
	{
		base.TriggerEnter(enemy, isCleanHit);

		// ヒットリストに追加されるのでこのフラグをセットする.
		if (IsNowFrameHitTarget(enemy.MyInstanceID))
		{
			return;
		}

		// ビーム系小技対策.既にヒット済みならなにもしない.
		if (IsOnlyOneFrameForHitCheck && IsInHitList(enemy.MyInstanceID))
		{
			return;
		}

		// 前回ヒット時間からヒット間隔が超えたかどうか.
		if (IsHitTiming(enemy.MyInstanceID, ShotLaserData.HitListResetInterval) == false)
		{
			return;
		}

		// 敵へダメージ.
		DamageEnemy(enemy, isCleanHit);
	}

	/// <summary>
	/// Stay adds gates that Enter lacks: no damage while collision is off, none ever for single-hit
	/// lasers, and none while the player manager pauses active time.
	/// </summary>
	override public void TriggerStay(DREnemyCtrlBase enemy, bool isCleanHit)
	{
		base.TriggerStay(enemy, isCleanHit);

		// ヒットリストに追加されるのでこのフラグをセットする.
		if (IsNowFrameHitTarget(enemy.MyInstanceID))
		{
			return;
		}

		// このショットの発射直後のコリジョンは無視する.
		if (IsCollision == false)
		{
			return;
		}

		// ビーム系小技はStayしないのでダメージ処理しない.
		if (IsOnlyOneFrameForHitCheck)
		{
			return;
		}

		// ポーズ中は敵にダメージを与えない.
		if (_playerManager.PauseActiveTime)
		{
			return;
		}

		// 前回ヒット時間からヒット間隔が超えたかどうか.
		if (IsHitTiming(enemy.MyInstanceID, ShotLaserData.HitListResetInterval) == false)
		{
			return;
		}

		// 敵へダメージ.
		DamageEnemy(enemy, isCleanHit);
	}

	/// <summary>
	/// Enemy special shots take damage immediately rather than through the queue. Other enemy shots
	/// are ignored.
	/// </summary>
	override public void TriggerEnter(DREnemyShotBase enemyShot, bool isCleanHit)
	{
		base.TriggerEnter(enemyShot, isCleanHit);

		// ヒットリストに追加されるのでこのフラグをセットする.
		if (IsNowFrameHitTarget(enemyShot.MyInstanceID))
		{
			return;
		}

		// 特殊弾でないなら対象にしない.
		var special = enemyShot as DREnemySpecialShot;
		if (special == null)
		{
			return;
		}

		// ビーム系小技対策.既にヒット済みならなにもしない.
		if (IsOnlyOneFrameForHitCheck && IsInHitList(enemyShot.MyInstanceID))
		{
			return;
		}

		// 前回ヒット時間からヒット間隔が超えたかどうか.
		if (IsHitTiming(enemyShot.MyInstanceID, ShotLaserData.HitListResetInterval) == false)
		{
			return;
		}

		// 必要なショットのデータを事前に抜き出しておく.
		float damage = ShotLaserData.Damage;
		bool isBreakRatio = ShotLaserData.IsEnabledBreakableShotDamageRatio;
		float breakRatio = ShotLaserData.BreakableShotDamageRatio;
		int minDamage = ShotLaserData.MinimumDamage;
		DRData.EElement shotElement = ShotLaserData.Element;
		int shotResistanceKind = ShotLaserData.DamageResistanceKind;
		bool isDefenseIgnoring = ShotLaserData.IsDefenseIgnoring;
		// Normal shots use a rate of 1.0; other shots scale by the controller's received skill
		// damage increase.
		float increaseRate = (IsNormalShot == false) ? Ctrl.ReceivedSkillEffect.SkillDamageIncrease : 1.0f;
		bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, special);

		// ダメージ計算.
		int realDamage = 0;
		bool isMinimumDamage = false;

		// The damage and the minimum-damage flag come back through the two ref arguments.
		DRDamageUtility.PlayerShotDamageEnemySpecialShot(ref realDamage, ref isMinimumDamage,	damage, breakRatio, shotElement,
		                                                 shotResistanceKind, isDefenseIgnoring, Ctrl, special, minDamage, increaseRate,
		                                                 isCleanHit, isDamageAmplifyEnable, 0);

		// Element affinity of this laser against the special shot, passed on to TakeDamage.
		DRConstant.AttributeRelativeMeritsType relative = DRUtility.AttributeCheck(ShotLaserData.Element, special.Element);
		special.TakeDamage(this, realDamage, isMinimumDamage, relative, isCleanHit, isDamageAmplifyEnable, isBreakRatio);

		// ヒット時返しエフェクトの生成.
		CreateDamageElementHitBlastEffectOnHitPosition(ShotLaserData.DamageResistanceKind, ShotLaserData.Element,
		                                               ShotLaserData.HitDamageEffectType,
		                                               special.UseGunData.Shot.ResistanceValues,
		                                               special.MyTransform.position + special.CollisionOffset,
		                                               special.MyTransform.localPosition + special.CollisionOffset,
		                                               special.ShotRadius, false);
	}

	/// <summary>
	/// Same damage path as the Enter overload, behind the Stay gates for collision, single-hit
	/// lasers and pause.
	/// </summary>
	override public void TriggerStay(DREnemyShotBase enemyShot, bool isCleanHit)
	{
		base.TriggerStay(enemyShot, isCleanHit);

		// ヒットリストに追加されるのでこのフラグをセットする.
		if (IsNowFrameHitTarget(enemyShot.MyInstanceID))
		{
			return;
		}

		// このショットの発射直後のコリジョンは無視する.
		if (IsCollision == false)
		{
			return;
		}

		// ビーム系小技はStayしないのでダメージ処理しない.
		if (IsOnlyOneFrameForHitCheck)
		{
			return;
		}

		// ポーズ中は敵にダメージを与えない.
		if (_playerManager.PauseActiveTime)
		{
			return;
		}

		// 特殊弾でないなら対象にしない.
		var special = enemyShot as DREnemySpecialShot;
		if (special == null)
		{
			return;
		}

		// 前回ヒット時間からヒット間隔が超えたかどうか.
		if (IsHitTiming(enemyShot.MyInstanceID, ShotLaserData.HitListResetInterval) == false)
		{
			return;
		}

		// 必要なショットのデータを事前に抜き出しておく.
		float damage = ShotLaserData.Damage;
		bool isBreakRatio = ShotLaserData.IsEnabledBreakableShotDamageRatio;
		float breakRatio = ShotLaserData.BreakableShotDamageRatio;
		int minDamage = ShotLaserData.MinimumDamage;
		DRData.EElement shotElement = ShotLaserData.Element;
		int shotResistanceKind = ShotLaserData.DamageResistanceKind;
		bool isDefenseIgnoring = ShotLaserData.IsDefenseIgnoring;
		float increaseRate = (IsNormalShot == false) ? Ctrl.ReceivedSkillEffect.SkillDamageIncrease : 1.0f;
		bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, special);

		// ダメージ計算.
		int realDamage = 0;
		bool isMinimumDamage = false;

		DRDamageUtility.PlayerShotDamageEnemySpecialShot(ref realDamage, ref isMinimumDamage,	damage, breakRatio, shotElement,
		                                                 shotResistanceKind, isDefenseIgnoring, Ctrl, special, minDamage, increaseRate,
		                                                 isCleanHit, isDamageAmplifyEnable, 0);

		DRConstant.AttributeRelativeMeritsType relative = DRUtility.AttributeCheck(ShotLaserData.Element, special.Element);
		special.TakeDamage(this, realDamage, isMinimumDamage, relative, isCleanHit, isDamageAmplifyEnable, isBreakRatio);

		// ヒット時返しエフェクトの生成.
		CreateDamageElementHitBlastEffectOnHitPosition(ShotLaserData.DamageResistanceKind, ShotLaserData.Element,
		                                               ShotLaserData.HitDamageEffectType,
		                                               special.UseGunData.Shot.ResistanceValues,
		                                               special.MyTransform.position + special.CollisionOffset,
		                                               special.MyTransform.localPosition + special.CollisionOffset,
		                                               special.ShotRadius, false);
	}

	/// <summary>
	/// Barriers are damaged immediately through DamageEnemyBarrier, not queued.
	/// </summary>
	override public void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{
		base.TriggerEnter(barrier, isCleanHit);

		// ヒットリストに追加されるのでこのフラグをセットする.
		if (IsNowFrameHitTarget(barrier.MyInstanceID))
		{
			return;
		}

		// ビーム系小技対策.既にヒット済みならなにもしない.
		if (IsOnlyOneFrameForHitCheck && IsInHitList(barrier.MyInstanceID))
		{
			return;
		}

		// 前回ヒット時間からヒット間隔が超えたかどうか.
		if (IsHitTiming(barrier.MyInstanceID, ShotLaserData.HitListResetInterval) == false)
		{
			return;
		}

		// 敵へダメージ.
		DamageEnemyBarrier(barrier, isCleanHit);
	}

	/// <summary>
	/// Applies the same Stay gates as the enemy overload before damaging the barrier.
	/// </summary>
	override public void TriggerStay(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{
		base.TriggerEnter(barrier, isCleanHit);

		// ヒットリストに追加されるのでこのフラグをセットする.
		if (IsNowFrameHitTarget(barrier.MyInstanceID))
		{
			return;
		}

		// このショットの発射直後のコリジョンは無視する.
		if (IsCollision == false)
		{
			return;
		}

		// ビーム系小技はStayしないのでダメージ処理しない.
		if (IsOnlyOneFrameForHitCheck)
		{
			return;
		}

		// ポーズ中は敵にダメージを与えない.
		if (_playerManager.PauseActiveTime)
		{
			return;
		}

		// 前回ヒット時間からヒット間隔が超えたかどうか.
		if (IsHitTiming(barrier.MyInstanceID, ShotLaserData.HitListResetInterval) == false)
		{
			return;
		}

		// 敵へダメージ.
		DamageEnemyBarrier(barrier, isCleanHit);
	}

	/// <summary>
	/// The laser despawns the effect handed in here itself, in Update, DestroyShotEffect or when
	/// losing its parent.
	/// </summary>
	public void SettingLaserForetasteEffect(DRRecycleEffect foretasteEffect)
	{
		LaserForetasteEffectObj = foretasteEffect;
	}

	/// <summary>
	/// Deals no damage itself. It records the contact and the amplification flag for DelayHit to
	/// apply later.
	/// </summary>
	private void DamageEnemy(DREnemyCtrlBase enemy, bool isCleanHit)
	{
		bool amp = DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, enemy);
		DelayHitInfoList.Add(new DRDelayHitInfo(enemy, isCleanHit, amp));
	}

	/// <summary>
	/// Plays the hit sound on every call and shows the default hit text only when the enemy is
	/// dying. The shield and blast effects follow the EffectCreatedEnemyList toggle.
	/// </summary>
	private void Hit(DREnemyCtrlBase enemyCtrl, GameObject hitTargetObject)
	{
		// 倒される場合はダメージ表示を行う.
		if (enemyCtrl.IsDying)
		{
			CreateDefaultHitTextEffect(enemyCtrl, hitTargetObject.transform.position);
		}

		// ヒットサウンドは常に再生する.
		SysGame.Sound.PlaySE("SE_Btl_Skill_Atk_Hit_Laser", hitTargetObject, 0.0f);

		// ヒットエフェクトは１フレームにつき敵数分生成する必要がないので、分ける.
		// ヒット済みならエフェクトは生成しない.
		for (int i = 0; i < EffectCreatedEnemyList.Count; ++i)
		{
			if (EffectCreatedEnemyList[i] == enemyCtrl.MyNumber)
			{
				EffectCreatedEnemyList.Remove(enemyCtrl.MyNumber);
				return;
			}
		}

		// ディフェンダーシールドヒットエフェクトの生成.
		CreateShieldResistEffect(ShotLaserData.Element, enemyCtrl);

		// ヒットエフェクト生成.
		CreateDamageElementHitBlastEffectOnHitPosition(ShotLaserData.DamageResistanceKind, ShotLaserData.Element, ShotLaserData.HitDamageEffectType,
		                                               enemyCtrl.EnemyUnitData.ResistanceValues,
		                                               enemyCtrl.MyTransform.position, enemyCtrl.CollisionPosition, enemyCtrl.SphereRadius, false);

		EffectCreatedEnemyList.Add(enemyCtrl.MyNumber);
	}

	/// <summary>
	/// Computes and applies barrier damage in one step using BarrierDamageRatio, then runs the
	/// effect toggle through Hit.
	/// </summary>
	private void DamageEnemyBarrier(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{
		// 攻撃を行ったキャラクターのスキル増加率.通常弾のみスキル増加率は適用無し.
		float increaseRate = (IsNormalShot == false) ? Ctrl.ReceivedSkillEffect.SkillDamageIncrease : 1.0f;
		bool amp = DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, barrier);

		// ダメージ計算.
		int hitDamage = DRDamageUtility.PlayerShotDamageEnemyBarrier(ShotLaserData.Damage, ShotLaserData.BarrierDamageRatio,
		                                                             ShotLaserData.IsDefenseIgnoring, Ctrl, ShotLaserData.MinimumDamage,
		                                                             barrier, increaseRate, isCleanHit, amp);

		// ダメージをロック.
		barrier.TakeDamage(this, ShotLaserData, hitDamage, isCleanHit, amp);

		Hit(barrier);
	}

	/// <summary>
	/// Barrier counterpart of the enemy Hit, without sound or text. The blast uses the barrier's
	/// last position and radius and no resistance values.
	/// </summary>
	private void Hit(DREnemyBarrierManager.BarrierObject barrier)
	{
		// ヒットエフェクトは１フレームにつき敵数分生成する必要がないので、分ける.
		// ヒット済みならエフェクトは生成しない.
		for (int i = 0; i < EffectCreatedEnemyList.Count; ++i)
		{
			if (EffectCreatedEnemyList[i] == barrier.MyNumber)
			{
				EffectCreatedEnemyList.Remove(barrier.MyNumber);
				return;
			}
		}

		// ヒットエフェクト生成.
		CreateDamageElementHitBlastEffectOnHitPosition(ShotLaserData.DamageResistanceKind, ShotLaserData.Element,
		                                               ShotLaserData.HitDamageEffectType,
		                                               null, // 吸収情報不要
		                                               barrier.LastPosition, barrier.CollisionPosition, barrier.Radius, barrier.IsInvincible);

		EffectCreatedEnemyList.Add(barrier.MyNumber);
	}

	/// <summary>
	/// Applies queued enemy damage from the front of the list. With isAll false, at most
	/// PlayerShotHitActionPerFrame entries are processed: with 5 queued and a cap of 2, two are
	/// applied now and three wait for later frames. isAll true drains the whole list, as done just
	/// before the laser destroys itself.
	/// </summary>
	private void DelayHit(bool isAll)
	{
		if (DelayHitInfoList.Count == 0)
		{
			return;
		}

		// 1フレームにつき最大ヒット回数以上は処理しない.ヒット回数は外部情報としておき負荷の軽重はユーザーに委ねる.
		int hitCount = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.PlayerShotHitActionPerFrame;
		int existEnemyCount = isAll ? DelayHitInfoList.Count : (DelayHitInfoList.Count >= hitCount) ? hitCount : DelayHitInfoList.Count;
		while (existEnemyCount > 0)
		{
			DRDelayHitInfo hitInfo = DelayHitInfoList[0];
			// Element affinity of the laser against this enemy, passed to TakeDamage.
			DRConstant.AttributeRelativeMeritsType attributeRelative = DRUtility.AttributeCheck(ShotLaserData.Element, hitInfo.Enemy.Element);

			// スキル増加率.
			float increaseRate = (IsNormalShot == false) ? Ctrl.ReceivedSkillEffect.SkillDamageIncrease : 1.0f;

			// ダメージ計算.
			int realDamage = 0;
			bool isMinimumDamage = false;

			DRDamageUtility.PlayerShotDamage(ref realDamage, ref isMinimumDamage, ShotLaserData.Damage,
			                                 ShotLaserData.Element, ShotLaserData.DamageResistanceKind, ShotLaserData.IsDefenseIgnoring,
			                                 Ctrl, hitInfo.Enemy, ShotLaserData.MinimumDamage, increaseRate, hitInfo.IsCleanHit, hitInfo.IsDamageAmplifyEnable);

			hitInfo.Enemy.TakeDamage(this, realDamage, isMinimumDamage, 0.1f, attributeRelative, hitInfo.IsCleanHit, hitInfo.IsDamageAmplifyEnable,
			                         DRPlayerShotBase.GetDeathAnimation(hitInfo.Enemy.EnemyUnitData.Size), true);

			// Only normal shots call DecelerationSkillTimer on the hit enemy.
			if (IsNormalShot)
			{
				hitInfo.Enemy.DecelerationSkillTimer(Ctrl);
			}

			Hit(hitInfo.Enemy, hitInfo.Enemy.gameObject);

			hitInfo = null;

			// Removing index 0 keeps first-in, first-out order. The loop also stops as soon as the
			// queue is empty.
			DelayHitInfoList.RemoveAt(0);
			--existEnemyCount;

			if (DelayHitInfoList.Count <= 0)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Returns a pooled effect: the demon laser effect for single-hit lasers, otherwise the looping
	/// laser effect.
	/// </summary>
	protected DRRecycleEffect CreateLaserEffect(DRData.EClass unitClass)
	{
		DRRecycleEffect effect = null;

		// 発射即命中タイプのレーザーは破壊不可エフェクトのほうが見栄えがいいのでこちらを採用する.
		if (IsOnlyOneFrameForHitCheck)
		{
			effect = DRObjectRecycleManager.Inst.GetDemonLaserShotEffect(DRData.EDeamonShotLaserEffect.Common);
		}
		else
		{
			effect = DRObjectRecycleManager.Inst.GetELaserShotEffect(DRObjectRecycleManager.LaserEffectIndex.Loop);
		}

		return effect;
	}

	/// <summary>
	/// Pooled end-of-laser effect from the recycle manager, used by CreateEndEffect.
	/// </summary>
	protected DRRecycleEffect CreateLaserEndEffect(DRData.EClass unitClass)
	{
		return DRObjectRecycleManager.Inst.GetELaserShotEffect(DRObjectRecycleManager.LaserEffectIndex.End);
	}
}
