/*
 * Drives a player shot that flies straight until it touches an enemy, an enemy special shot or a
 * barrier, then after a short wait becomes a damage area that hurts what it overlaps for a set
 * time before fading and destroying itself. Update moves the shot and advances a chain of phase
 * timers. The trigger callbacks record the first contact through StruckEnemy and BulletHit. The
 * Enter callbacks deal damage only once Explode has set IsExplode, while the Stay callbacks deal
 * damage only for multi-hit shots, spaced per target by IsHitTiming. Multi-hit shots also drain
 * DelayHitInfoList a few entries per frame, under a static budget shared by all instances and
 * cleared in LateUpdate.
 */
using System.Collections.Generic;

using UnityEngine;

using DRData;

/// <summary>
/// プレイヤー用範囲ダメージショット
/// </summary>
/// <remarks>
/// コリジョン判定について
/// 　発射後、着弾するまでは弾そのものがコリジョン要素となる
/// 　着弾すると爆発し、爆発時にダメージ判定が発生し最大値のコリジョンとなる
/// </remarks>
public class DRPlayerDamageAreaShot : DRPlayerShotBase
{

   /// <summary>
   /// Queued hit on an enemy waiting for DelayHit: keeps the target plus the clean-hit and
   /// damage-amplify flags as they were when queued, while the skill damage rate is read again when
   /// the entry is processed.
   /// </summary>
   private class DRDelayHitInfo
    {
        public DREnemyCtrlBase Enemy = null;
        public bool IsCleanHit = false;
        public bool IsDamageAmplifyEnable = false;
        public DRDelayHitInfo(DREnemyCtrlBase enemy, bool isCleanHit, bool isDamageAmplifyEnable)
        {
            this.Enemy = enemy;
            this.IsCleanHit = isCleanHit;
            IsDamageAmplifyEnable = isDamageAmplifyEnable;
        }
    }

    /// <summary>
    /// Cast from GunData.Shot in Start and read by nearly every method afterwards, so the gun's
    /// shot data has to be of this type.
    /// </summary>
    protected DRDataShotDamageArea ShotDamageAreaData;
    /// <summary>
    /// Pooled effects for flight, impact, looping area and removal; the flight and loop effects are
    /// despawned in OnDestroy, while the impact and removal effects are parented outside the shot.
    /// </summary>
    private DRRecycleEffect _bulletEffect = null;
    private DRRecycleEffect _beginEffect = null;
    private DRRecycleEffect _loopEffect = null;
    private DRRecycleEffect _endEffect = null;
    /// <summary>
    /// Set once by BulletHit on first contact; it stops the flight movement and starts
    /// DamageAreaWaitTimer.
    /// </summary>
    private bool IsBulletHit = false;
    /// <summary>
    /// Set when DamageAreaHoldTimer reaches EffectiveTimeDamageArea; from then on the area is
    /// switched off and DamageAreaDeleteTimer runs.
    /// </summary>
    private bool IsEndDamageArea = false;
    /// <summary>
    /// Phase timers in PlayerShot time-group seconds: the wait before exploding (0.2 s), the time
    /// spent exploding, and the delay before removal (0.25 s).
    /// </summary>
    private float DamageAreaWaitTimer = 0f;
    private float DamageAreaHoldTimer = 0f;
    private float DamageAreaDeleteTimer = 0f;
    /// <summary>
    /// True only for multi-hit shots; makes Update call DelayHit each frame.
    /// </summary>
    private bool IsDelayCreate = false;
    private System.Collections.Generic.List<DRDelayHitInfo> DelayHitInfoList = new System.Collections.Generic.List<DRDelayHitInfo>();
    /// <summary>
    /// True while the damage area is live; the Enter callbacks deal damage only while it is set.
    /// </summary>
    private bool IsExplode = false;
    /// <summary>
    /// Local position from before the latest movement step, passed to SetHitPosition along with the
    /// target's previous and current positions.
    /// </summary>
    private Vector3 LastPosition = Vector3.zero;
    /// <summary>
    /// Handle of the looping area sound started in Explode; -1 until then. It is stopped both when
    /// removal begins and in OnDestroy.
    /// </summary>
    private int SEID = -1;
    //SEの停止タイミング

    public static int InstantKillDamage { get; set; }

    /// <summary>生成エフェクト数</summary>
    private static int DelayCreateEffectNum = 0;

    #region 基本処理
    /// <summary>
    /// Start
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // Every later line reads this, so a shot of another data type cannot be driven by this
        // class.
        ShotDamageAreaData = GunData.Shot as DRDataShotDamageArea;

        // The flight effect is parented to the shot so it follows its movement, and is tinted by
        // element and sized from EffectScale.
        this._bulletEffect = CreateBulletEffect();
        this._bulletEffect.MyTransform.parent = this._myTransform;
        this._bulletEffect.TimeGroup = DRTime.Group.PlayerShot;
        this._bulletEffect.EffectColor = DRUtility.AttributeToColor(ShotDamageAreaData.Element);
        this._bulletEffect.SetParticleStartSize(ShotDamageAreaData.EffectScale);
        this._bulletEffect.Play(false);

        // Rotate is relative, so GunData.Angle is applied as a Y rotation on top of the spawn
        // rotation; Update then moves along the resulting forward direction.
        this._myTransform.Rotate(new Vector3(this._myTransform.localRotation.x, this.GunData.Angle, this._myTransform.localRotation.z));

        // During flight the shot itself collides using CollisionRadius; Explode later switches the
        // radius to CollisionSizeDamageArea.
        IsCollision = true;
        ShotRadius = ShotDamageAreaData.CollisionRadius;
        CollisionOffset = new Vector3(0.0f, 0.0f, ShotDamageAreaData.CollisionOffset);

        // Multi-hit shots get a fresh queue and turn on per-frame DelayHit processing in Update.
        if (ShotDamageAreaData.IsMultihit)
        {
            DelayHitInfoList = new List<DRDelayHitInfo>(8);
            IsDelayCreate = true;
            this.SetupMultiHit();
        }

        // Seeds LastPosition so that a hit on the very first frame still has a previous position
        // to use.
        LastPosition = this._myTransform.localPosition;
    }

    /// <summary>
    /// OnDestory
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Returns the loop and flight effects to the pool with their color cleared, and nulls the
        // fields so nothing touches them after despawn.
        if (_loopEffect != null)
        {
            _loopEffect.EffectColor = DRConstant.NothingColor;
            _loopEffect.Despawn();
            _loopEffect = null;
        }


        if (_bulletEffect != null)
        {
            _bulletEffect.EffectColor = DRConstant.NothingColor;
            _bulletEffect.Despawn();
            _bulletEffect = null;
        }

        // Stops the looping area sound; SEID is still -1 here if the shot never exploded.
        SysSound sound = SysGame.Sound;
        sound.Stop(this.SEID, SysSound.FadeTimeType.Short);
    }

    /// <summary>
    /// Update
    /// </summary>
    protected override void Update()
    {
        base.Update();
        // DelayHit does nothing when another area shot has already used the shared static budget
        // this frame.
        if (this.IsDelayCreate)
        {
            this.DelayHit(false);
        }

        // Every phase uses the PlayerShot time group, so slowing that group slows the flight and
        // all timers alike.
        float shotDeltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];
        //爆発待ち・爆発
        if (IsBulletHit == false)
        {
            // Saved before moving, so LastPosition always holds where the shot was one step
            // earlier.
            this.LastPosition = this._myTransform.localPosition;
            // Straight flight: with a Speed of 30 and a 1/60 s step, the shot advances 0.5 units
            // along forward.
            this._myTransform.localPosition += _myTransform.forward * ShotDamageAreaData.Speed * shotDeltaTime;
        }
        else
        {
            // After impact the shot stays in place and counts up toward the 0.2 s wait.
            this.DamageAreaWaitTimer += shotDeltaTime;
        }

        //爆発してから0.2秒後にダメージ判定開始
        if (this.DamageAreaWaitTimer > 0.2f)
        {
            // Explode guards itself, so calling it every frame builds the area only once; the hold
            // timer runs only while the area is active. At a steady 1/60 s step, the wait passes
            // 0.2 about 12 to 13 frames after impact.
            if (IsEndDamageArea == false)
            {
                this.Explode();
                this.DamageAreaHoldTimer += shotDeltaTime;
            }
            else
            {
                // First frame after the hold ends: the area is switched off, so the Enter
                // callbacks stop dealing damage and collision stops.
                if (IsExplode == true)
                {
                    IsExplode = false;
                    IsCollision = false;
                }
            }
        }

        //持続時間がタイムアップしたら減衰開始
        if (this.DamageAreaHoldTimer >= ShotDamageAreaData.EffectiveTimeDamageArea)
        {
            // The hold timer starts at 0, so an EffectiveTimeDamageArea of 0 or less makes this
            // true on the first Update, before any impact, and the shot is removed about 0.25 s
            // later. With 1.0 s and 1/60 s steps, the area stays active for about 60 frames.
            IsEndDamageArea = true;
        }


        if (IsEndDamageArea == true)
        {
            // Removal delay: just over 0.25 s after the hold ends (about 16 frames at 1/60 s), the
            // end effect is spawned and the object is destroyed.
            this.DamageAreaDeleteTimer += shotDeltaTime;
            if (DamageAreaDeleteTimer > 0.25f)
            {
                // The null check keeps the end-effect spawn and the sound stop to a single time.
                if (_endEffect == null)
                {
                    _endEffect = CreateEndEffect();
                    _endEffect.TimeGroup = DRTime.Group.PlayerShot;
                    _endEffect.EffectColor = DRUtility.AttributeToColor(ShotDamageAreaData.Element);
                    // Parented to the shared shot-effect transform rather than the shot, so
                    // destroying this object does not take the end effect with it.
                    _endEffect.MyTransform.parent = DRBattleUtility.Inst.RefShotEffectTrans;
                    _endEffect.Play(false);
                    SysSound sound = SysGame.Sound;
                    sound.Stop(this.SEID, SysSound.FadeTimeType.Short);
                }

                Object.Destroy(this.gameObject);
            }
        }
    }

    /// <summary>
    /// LateUpdate
    /// </summary>
    private void LateUpdate()
    {
        // DelayCreateEffectNum is static and shared by every area shot. Clearing it in LateUpdate,
        // after all Update calls, gives each frame a fresh budget in which only the first shot to
        // process delayed hits gets to run.
        DelayCreateEffectNum = 0;
    }
    #endregion

    #region 当たり判定処理
    /// <summary>
    /// 敵ボディ当たり判定-Enter
    /// </summary>
    public override void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit)
    {
        base.TriggerEnter(enemy, isCleanHit);

        // Skips a target that IsNowFrameHitTarget reports for this frame.
        if(IsNowFrameHitTarget(enemy.MyInstanceID))
        {
            return;
        }

        // First contact during flight: records the hit point from both objects' previous and
        // current positions and starts the impact sequence. No damage is dealt here, because
        // IsExplode is still false.
        if( IsBulletHit == false)
        {
            SetHitPosition(LastPosition,enemy.SphereRadius , enemy.LastPosition , enemy.CollisionPosition);
            this.StruckEnemy();
        }

        if (IsExplode == true)
        {
            // Multi-hit shots respect MultihitInterval per target through IsHitTiming; single-hit
            // areas damage a target once on each Enter.
            if(ShotDamageAreaData.IsMultihit && !this.IsHitTiming(enemy.MyInstanceID, this.ShotDamageAreaData.MultihitInterval))
            {
                return;
            }
            this.DamageEnemy(enemy, isCleanHit);
        }
    }

    /// <summary>
    /// 敵ボディ当たり判定-Stay
    /// </summary>
    public override void TriggerStay(DREnemyCtrlBase enemy, bool isCleanHit)
    {
        base.TriggerStay(enemy, isCleanHit);
        if (IsNowFrameHitTarget(enemy.MyInstanceID) == true)
        {
            return;
        }
        //多段ヒットでない時はダメージ与えない
        if (ShotDamageAreaData.IsMultihit == false)
        {
            // A single-hit area therefore damages only through TriggerEnter; staying in contact
            // adds nothing.
            return;
        }

        //多段ヒットチェック
        if (this.IsHitTiming(enemy.MyInstanceID, this.ShotDamageAreaData.MultihitInterval) == false)
        {
            return;
        }

        //ダメージを与える
        this.DamageEnemy(enemy, isCleanHit);
    }

    /// <summary>
    /// 敵特殊弾に当たった場合の判定-Enter
    /// </summary>
    public override void TriggerEnter(DREnemyShotBase enemyShot, bool isCleanHit)
    {
        base.TriggerEnter(enemyShot, isCleanHit);
        if (IsNowFrameHitTarget(enemyShot.MyInstanceID) == true)
        {
            return;
        }

        // Only DREnemySpecialShot instances are handled; any other enemy shot is ignored,
        // including for the impact.
        DREnemySpecialShot enemySpecialShot = enemyShot as DREnemySpecialShot;
        if (enemySpecialShot == null)
        {
            return;
        }

        if (IsBulletHit == false)
        {
            SetHitPosition(this.LastPosition, enemyShot.ShotRadius , enemySpecialShot.LastPosition , enemySpecialShot.MyTransform.localPosition);
            this.StruckEnemy();
        }

        if (IsExplode == true)
        {
            if (this.ShotDamageAreaData.IsMultihit && !this.IsHitTiming(enemyShot.MyInstanceID, this.ShotDamageAreaData.MultihitInterval))
            {
                return;
            }

            // Damage is computed inline. Critical is never applied, and the skill rate is 1 for a
            // normal shot and the controller's received SkillDamageIncrease otherwise.
            int damage = 0;
            float baseDamage = this.ShotDamageAreaData.Damage;
            bool enabledBreakableShotDamageRatio = this.ShotDamageAreaData.IsEnabledBreakableShotDamageRatio;
            float shotDamageRatio = this.ShotDamageAreaData.BreakableShotDamageRatio;
            int minimumDamage = this.ShotDamageAreaData.MinimumDamage;
            DRData.EElement shotElement = this.ShotDamageAreaData.Element;
            int elementType = this.ShotDamageAreaData.DamageResistanceKind;
            bool isCritical = false;
            float skillDamageRate = IsNormalShot ? 1f : this.Ctrl.ReceivedSkillEffect.SkillDamageIncrease;
            bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, enemySpecialShot);
            bool isMinimumDamage = false;

            // The ref outputs receive the final damage and the minimum-damage flag that TakeDamage
            // takes next.
            DRDamageUtility.PlayerShotDamageEnemySpecialShot(ref damage, ref isMinimumDamage,
                baseDamage,
                shotDamageRatio, shotElement, elementType,
                isCritical,
                this.Ctrl, enemySpecialShot,
                minimumDamage,
                skillDamageRate, isCleanHit,
                isDamageAmplifyEnable,
                0f);

            // The element matchup against the special shot goes to TakeDamage, and the blast
            // effect is placed at the special shot's position plus its collision offset.
            DRConstant.AttributeRelativeMeritsType relativeMeritsType = DRUtility.AttributeCheck(ShotDamageAreaData.Element, enemySpecialShot.Element);
            enemySpecialShot.TakeDamage(this, damage, isMinimumDamage, relativeMeritsType, isCleanHit, isDamageAmplifyEnable, enabledBreakableShotDamageRatio);
            this.CreateDamageElementHitBlastEffectOnHitPosition(ShotDamageAreaData.DamageResistanceKind, ShotDamageAreaData.Element, ShotDamageAreaData.HitDamageEffectType, enemySpecialShot.UseGunData.Shot.ResistanceValues, enemySpecialShot.MyTransform.position + enemySpecialShot.CollisionOffset, enemySpecialShot.MyTransform.localPosition + enemySpecialShot.CollisionOffset, enemySpecialShot.ShotRadius);
        }
    }

    /// <summary>
    /// 敵特殊弾に当たった場合の判定-Stay
    /// </summary>
    public override void TriggerStay(DREnemyShotBase enemyShot, bool isCleanHit)
    {
        base.TriggerStay(enemyShot, isCleanHit);

        if (IsNowFrameHitTarget(enemyShot.MyInstanceID) == true)
        {
            return;
        }

        //多段ヒットでない時はダメージ与えない
        if (ShotDamageAreaData.IsMultihit == false)
        {
            return;
        }

        DREnemySpecialShot enemySpecialShot = enemyShot as DREnemySpecialShot;
        if (enemySpecialShot == null)
        {
            return;
        }

        //多段ヒットチェック
        if (this.IsHitTiming(enemyShot.MyInstanceID, this.ShotDamageAreaData.MultihitInterval) == false)
        {
            return;
        }

        // Same calculation as the Enter overload, applied for each Stay contact that passes the
        // interval check.
        int damage = 0;
        float baseDamage = this.ShotDamageAreaData.Damage;
        bool enabledBreakableShotDamageRatio = this.ShotDamageAreaData.IsEnabledBreakableShotDamageRatio;
        float shotDamageRatio = this.ShotDamageAreaData.BreakableShotDamageRatio;
        int minimumDamage = this.ShotDamageAreaData.MinimumDamage;
        DRData.EElement shotElement = this.ShotDamageAreaData.Element;
        int elementType = this.ShotDamageAreaData.DamageResistanceKind;
        bool isCritical = false;
        float skillDamageRate = IsNormalShot ? 1f : this.Ctrl.ReceivedSkillEffect.SkillDamageIncrease;
        bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, enemySpecialShot);
        bool isMinimumDamage = false;

        DRDamageUtility.PlayerShotDamageEnemySpecialShot(ref damage, ref isMinimumDamage,
            baseDamage,
            shotDamageRatio, shotElement, elementType,
            isCritical,
            this.Ctrl, enemySpecialShot,
            minimumDamage,
            skillDamageRate, isCleanHit,
            isDamageAmplifyEnable,
            0f);

        DRConstant.AttributeRelativeMeritsType relativeMeritsType = DRUtility.AttributeCheck(ShotDamageAreaData.Element, enemySpecialShot.Element);
        enemySpecialShot.TakeDamage(this, damage, isMinimumDamage, relativeMeritsType, isCleanHit, isDamageAmplifyEnable, enabledBreakableShotDamageRatio);
        this.CreateDamageElementHitBlastEffectOnHitPosition(ShotDamageAreaData.DamageResistanceKind, ShotDamageAreaData.Element, ShotDamageAreaData.HitDamageEffectType, enemySpecialShot.UseGunData.Shot.ResistanceValues, enemySpecialShot.MyTransform.position + enemySpecialShot.CollisionOffset, enemySpecialShot.MyTransform.localPosition + enemySpecialShot.CollisionOffset, enemySpecialShot.ShotRadius);
    }

    /// <summary>
    /// 敵バリアに当たった場合の判定-Enter　低層バリア
    /// </summary>
    public override void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
    {
        base.TriggerEnter(barrier, isCleanHit);

        if(IsNowFrameHitTarget(barrier.MyInstanceID) == true)
        {
            return;
        }

        // Barriers supply their Radius where enemies supply SphereRadius when the impact point is
        // located.
        if (IsBulletHit == false)
        {
            SetHitPosition(LastPosition, barrier.Radius, barrier.LastPosition , barrier.CollisionPosition);
            this.StruckEnemy();
        }

        //爆発状態ならダメージを与える
        if (IsExplode == true)
        {
            if (this.ShotDamageAreaData.IsMultihit && !this.IsHitTiming(barrier.MyInstanceID, this.ShotDamageAreaData.MultihitInterval))
            {
                return;
            }
            this.DamageEnemyBarrier(barrier, isCleanHit);
        }
    }

    /// <summary>
    /// 敵バリアに当たった場合の判定-Stay　低層バリア
    /// </summary>
    public override void TriggerStay(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
    {
        base.TriggerStay(barrier, isCleanHit);
        if (IsNowFrameHitTarget(barrier.MyInstanceID) == true)
        {
            return;
        }
        //多段ヒットでない時はダメージ与えない
        if (ShotDamageAreaData.IsMultihit == false)
        {
            return;
        }

        //多段ヒットチェック
        if (this.IsHitTiming(barrier.MyInstanceID, this.ShotDamageAreaData.MultihitInterval) == false)
        {
            return;
        }

        //ダメージを与える
        this.DamageEnemyBarrier(barrier, isCleanHit);
    }
    #endregion

    #region 処理

    /// <summary>
    /// Common entry for every first contact; it only forwards to BulletHit.
    /// </summary>
    private void StruckEnemy()
    {
        this.BulletHit();
    }

    private void BulletHit()
    {
        // Set first, so later triggers in the same frame skip the impact branch.
        IsBulletHit = true;

        //弾の当たったエフェクト削除
        if (this._bulletEffect != null)
        {
            this._bulletEffect.EffectColor = DRConstant.NothingColor;
            this._bulletEffect.Despawn();
            this._bulletEffect = null;
        }

        //当たった時の初期動き
        if (this._beginEffect == null)
        {
            // Collision is turned off for the 0.2 s wait, so nothing registers against the shot
            // until Explode enables the area radius.
            this.IsCollision = false;
            this._beginEffect = CreateForetasteEffect();
            // Parented to the shared effect transform and placed at the impact point, so it does
            // not move or vanish with the shot object.
            this._beginEffect.MyTransform.parent = DRBattleUtility.Inst.RefShotEffectTrans;
            this._beginEffect.MyTransform.position = this._myTransform.position;
            this._beginEffect.TimeGroup = DRTime.Group.PlayerShot;
            this._beginEffect.EffectColor = DRUtility.AttributeToColor(ShotDamageAreaData.Element);
            this._beginEffect.Play(false);
            //SE
            SysGame.Sound.PlaySE("SE_Btl_Shot_Exp", this.gameObject, 0f);
        }

        //カメラシェイク
        ShakeCamera();
    }

    private void DamageEnemy(DREnemyCtrlBase enemy, bool isCleanHit)
    {
        // The element matchup drives the enemy's reaction; PlayerShotDamage computes the damage
        // itself with critical off.
        DRConstant.AttributeRelativeMeritsType result = DRUtility.AttributeCheck(this.ShotDamageAreaData.Element, enemy.Element);
        float skillDamageRate = IsNormalShot ? 1f : this.Ctrl.ReceivedSkillEffect.SkillDamageIncrease;
        bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, enemy);

        int damage = 0;
        bool isMinimumDamage = false;
        DRDamageUtility.PlayerShotDamage(ref damage, ref isMinimumDamage,
            this.ShotDamageAreaData.Damage, this.ShotDamageAreaData.Element, this.ShotDamageAreaData.DamageResistanceKind, false,
            this.Ctrl, enemy, this.ShotDamageAreaData.MinimumDamage, skillDamageRate,
            isCleanHit, isDamageAmplifyEnable,0f);

        // The death animation is chosen from the enemy's unit size.
        enemy.TakeDamage(this, damage, isMinimumDamage, 0.1f, result, isCleanHit, isDamageAmplifyEnable,
            GetDeathAnimation(enemy.EnemyUnitData.Size),
            isSpecialAction: true);

        //速度減衰判定（通常ショットのみ）
        if (IsNormalShot == true)
        {
            // The deceleration skill timer applies only to normal shots, not to skill shots.
            enemy.DecelerationSkillTimer(Ctrl);
        }

        //ダメージ判定後の処理
        CreateShieldResistEffect(ShotDamageAreaData.Element, enemy);
        // DamageHit runs after TakeDamage, so the IsDying flag it reads reflects the enemy's state
        // after this hit.
        DamageHit(enemy);
    }

    /// <summary>
    /// ダメージを与えた時の演出
    /// </summary>
    /// <remarks>入ってくる前にダメージ前の状態かどうかチェックすること</remarks>
    private void DamageHit(DREnemyCtrlBase enemyCtrl)
    {
        //ヒットエフェクト再生
        if (enemyCtrl.IsDying == true)
        {
            // A dying target gets the default hit text instead of the elemental blast.
            CreateDefaultHitTextEffect(enemyCtrl, enemyCtrl.MyTransform.position);

        }
        else
        {
            CreateDamageElementHitBlastEffectOnHitPosition(ShotDamageAreaData.DamageResistanceKind, ShotDamageAreaData.Element, ShotDamageAreaData.HitDamageEffectType, enemyCtrl.EnemyUnitData.ResistanceValues, enemyCtrl.MyTransform.position, enemyCtrl.CollisionPosition, enemyCtrl.SphereRadius);
        }
    }

    /// <summary>
    /// 敵バリアにダメージを与える
    /// </summary>
    private void DamageEnemyBarrier(DREnemyBarrierManager.BarrierObject barrier, bool isCleanhit)
    {
        //ダメージ計算
        float skillDamageRate = IsNormalShot ? 1f : this.Ctrl.ReceivedSkillEffect.SkillDamageIncrease;
        // Unlike enemy damage, barrier damage is returned directly, scaled by BarrierDamageRatio,
        // with no element matchup.
        bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, barrier);
        int damage = DRDamageUtility.PlayerShotDamageEnemyBarrier(this.ShotDamageAreaData.Damage, this.ShotDamageAreaData.BarrierDamageRatio,
            false,
            this.Ctrl, this.ShotDamageAreaData.MinimumDamage, barrier, skillDamageRate, isCleanhit,
            isDamageAmplifyEnable,0f);

        //ダメージを与える
        barrier.TakeDamage(this,ShotDamageAreaData, damage, isCleanhit, isDamageAmplifyEnable);

        //ダメージ判定後の処理
        this.DamageHitBarrier(barrier);
    }

    /// <summary>
    /// ダメージを敵バリアに与えた時の演出
    /// </summary>
    /// <remarks>入ってくる前にダメージ前の状態かどうかチェックすること</remarks>
    private void DamageHitBarrier(DREnemyBarrierManager.BarrierObject barrier)
    {
        //ヒットエフェクト再生
        this.CreateDamageElementHitBlastEffectOnHitPosition(ShotDamageAreaData.DamageResistanceKind, ShotDamageAreaData.Element, ShotDamageAreaData.HitDamageEffectType, null, barrier.LastPosition, barrier.CollisionPosition, barrier.Radius, barrier.IsInvincible);
    }

    private void Explode()
    {
        // Update calls this on every frame of the hold, so the guard makes the setup happen only
        // once.
        if (IsExplode == true)
        {
            return;
        }

        IsExplode = true;

        // Collision is re-enabled with the damage-area radius and the same CollisionOffset used in
        // flight.
        IsCollision = true;
        ShotRadius = this.ShotDamageAreaData.CollisionSizeDamageArea;
        CollisionOffset = new Vector3(0.0f, 0.0f, ShotDamageAreaData.CollisionOffset);
        Transform parent = DRBattleUtility.Inst.RefShotParentTrans;
        //エフェクト再生
        this._loopEffect = CreateLoopEffect(parent);
        // The loop effect is created at the shot parent's pose, then reparented under the hit
        // parent and moved to the shot's current position.
        this._loopEffect.MyTransform.parent = DRBattleUtility.Inst.RefShotHitParentTrans;
        this._loopEffect.MyTransform.position = this._myTransform.position;
        this._loopEffect.TimeGroup = DRTime.Group.PlayerShot;
        this._loopEffect.EffectColor = DRUtility.AttributeToColor(ShotDamageAreaData.Element);
        // Played once; the SEID captured next is the handle that removal and OnDestroy stop.
        this._loopEffect.Play(false);
        //SE
        this.SEID = SysGame.Sound.PlaySE("SE_Btl_Shot_NinjaBomb_LP", this.gameObject, 0f);
    }


    #endregion

    #region エフェクト生成
    /// <summary>
    /// 弾として動いているエフェクト生成
    /// </summary>
    private DRRecycleEffect CreateBulletEffect()
    {
        DRRecycleEffect effect = null;

        // Taken from the recycle pool by the data's EffectShot key and posed on the shot; the
        // caller sets parent, color and time group.
        effect = DRObjectRecycleManager.Inst.GetDamageAreaBulletEffect(ShotDamageAreaData.EffectShot);
        effect.MyTransform.position = _myTransform.position;
        effect.MyTransform.rotation = _myTransform.rotation;

        return effect;
    }

    /// <summary>
    /// ループするエフェクト生成
    /// </summary>
    private DRRecycleEffect CreateLoopEffect(Transform shotParentTransform)
    {
        DRRecycleEffect effect = null;

        // Takes its pose from the passed transform; Explode then overrides the position.
        effect = DRObjectRecycleManager.Inst.GetDamageAreaHitEffect(ShotDamageAreaData.EffectShot);
        effect.MyTransform.position = shotParentTransform.position;
        effect.MyTransform.rotation = shotParentTransform.rotation;

        return effect;
    }

    /// <summary>
    /// 当たった時の初期エフェクト生成
    /// </summary>
    private DRRecycleEffect CreateForetasteEffect()
    {
        DRRecycleEffect effect = null;

        effect = DRObjectRecycleManager.Inst.GetDamageAreaForetasteEffect(ShotDamageAreaData.EffectShot);
        effect.MyTransform.position = _myTransform.position;
        effect.MyTransform.rotation = _myTransform.rotation;

        return effect;
    }

    /// <summary>
    /// 消滅時のエフェクト生成
    /// </summary>
    private DRRecycleEffect CreateEndEffect()
    {
        DRRecycleEffect effect = null;

        // Unlike the other creators, this one sets its own parent, to the shared shot-effect
        // transform.
        effect = DRObjectRecycleManager.Inst.GetDamageAreaDestroyEffect(ShotDamageAreaData.EffectShot);

        effect.MyTransform.parent = DRBattleUtility.Inst.RefShotEffectTrans;
        effect.MyTransform.position = _myTransform.position;
        effect.MyTransform.rotation = _myTransform.rotation;

        return effect;
    }
    #endregion

    #region 遅延ヒット処理
    /// <summary>
    /// 遅延ヒット処理
    /// </summary>
    private void DelayHit(bool isAll)
    {
        //リストが空なら終了
        if (DelayHitInfoList.Count == 0)
        {
            return;
        }

        // Shared static budget: once any area shot has processed a delayed hit this frame, the
        // others wait until LateUpdate resets the counter.
        if (DelayCreateEffectNum >= 1)
        {
            return;
        }

        int actionParFrame = DRDataManager.Instance.ParameterManager.BattleParameters.PlayerShotHitActionPerFrame;

        //全て処理するフラグが立っていたらリストの中身の数だけ処理を回す
        //そうでない時は設定されている処理数まで回す
        int executeNum = 0;
        if (isAll)
        {
            executeNum = DelayHitInfoList.Count;
        }
        else
        {
            // executeNum is the smaller of Count and the cap. For example, 5 queued hits with a
            // cap of 2 give 2, then 2, then 1 on the frames this shot gets the budget. A cap of 0
            // or less processes nothing.
            executeNum = DelayHitInfoList.Count >= actionParFrame ? actionParFrame : DelayHitInfoList.Count;
        }

        //エフェクト生成処理
        while (executeNum > 0)
        {
            // Always takes the front entry, so hits are applied in queue order.
            DRDelayHitInfo hitInfo = DelayHitInfoList[0];
            DRConstant.AttributeRelativeMeritsType result = DRUtility.AttributeCheck(this.ShotDamageAreaData.Element, hitInfo.Enemy.Element);
            // The skill rate is read now, while the clean-hit and amplify flags come from when the
            // entry was queued.
            float skillDamageRate = IsNormalShot ? 1f : this.Ctrl.ReceivedSkillEffect.SkillDamageIncrease;
            int damage = 0;
            bool isMinimumDamage = false;

            //ダメージ計算
            DRDamageUtility.PlayerShotDamage(ref damage, ref isMinimumDamage,
                this.ShotDamageAreaData.Damage, this.ShotDamageAreaData.Element, this.ShotDamageAreaData.DamageResistanceKind, false,
                this.Ctrl, hitInfo.Enemy, this.ShotDamageAreaData.MinimumDamage, skillDamageRate,
                hitInfo.IsCleanHit, hitInfo.IsDamageAmplifyEnable,0f);

            //ダメージを与える
            hitInfo.Enemy.TakeDamage(this, damage, isMinimumDamage,0.1f, result, hitInfo.IsCleanHit, hitInfo.IsDamageAmplifyEnable,
                GetDeathAnimation(hitInfo.Enemy.EnemyUnitData.Size),
                isSpecialAction: true);

            //速度減衰判定（通常ショットのみ）
            if (IsNormalShot == true)
            {
                hitInfo.Enemy.DecelerationSkillTimer(Ctrl);
            }

            //リスト参照解放
            hitInfo = null;
            // RemoveAt(0) shifts the remaining entries forward, so the next pass again reads index
            // 0.
            DelayHitInfoList.RemoveAt(0);

            executeNum -= 1;

            // Counts toward the static budget, which blocks every other area shot's DelayHit until
            // LateUpdate.
            DelayCreateEffectNum += 1;

            //リストがなくなったら終了
            if (DelayHitInfoList.Count <= 0)
            {
                break;
            }
        }
    }
    #endregion

}
