/*
 * Runs a short melee slash attached to the attacking player: Start fetches a pooled slash effect,
 * tints it by element and sizes the collision sphere, and Update then follows the player and steps
 * the hit window. The collision is armed once HitTime is reached and disarmed after a collision
 * pass reports through CollisionExecuted. The object is destroyed at DestroyTime or as soon as its
 * controller stops being the active player in an attack command. The TriggerEnter overloads damage
 * enemies, special enemy shots and barriers, or cancel ordinary enemy shots, then play hit
 * effects, sounds and camera shake.
 */
using System;
using UnityEngine;

public class DRPlayerSlashShot : DRPlayerShotBase
{
    /// <summary>
    /// Seconds after Start before the slash becomes collidable; it is compared against HitTimer,
    /// which accumulates the PlayerShot time group's delta.
    /// </summary>
    protected const float HitTime = 0.15f;
    /// <summary>
    /// Seconds after Start at which the slash destroys itself; the 0.1 s gap after HitTime is when
    /// a collision pass can be reported and the collider switched off.
    /// </summary>
    protected const float DestroyTime = 0.25f;

    /// <summary>撃破する事が出来る最大HP値.</summary>
    public static int InstantKillDamage { get; set; }

    protected DRData.DRDataShotSlash ShotData;
    protected DRRecycleEffect _shotEffect;
    /// <summary>
    /// Set on the first Update that reaches HitTime; it separates the frame that arms the collision
    /// from the later frames that disarm it and wait to be destroyed.
    /// </summary>
    protected bool IsEnd;
    /// <summary>
    /// Set by CollisionExecuted only after IsEnd, so a collision pass before the hit window does
    /// not count.
    /// </summary>
    protected bool IsCollisionExecuted;

    protected float HitTimer;

    protected override void Start()
    {
        base.Start();

        // The cast assumes the gun's shot data is slash data; ShotData is read without a null
        // check by every hit handler below.
        ShotData = GunData.Shot as DRData.DRDataShotSlash;

        // The effect comes from the recycle pool and must go back through Despawn in OnDestroy.
        _shotEffect = DRObjectRecycleManager.Inst.GetSlashShotBullet(ShotData.Effect);

        _shotEffect.EffectColor = DRUtility.AttributeToColor(ShotData.Element);
        _shotEffect.Setup(DRTime.Group.PlayerShot, _myTransform, _myTransform.position, _myTransform.rotation);
        _shotEffect.SetParticleStartSize(ShotData.EffectScale);
        _shotEffect.Play(false);

        _myTransform.Rotate(new Vector3(_myTransform.localRotation.x, GunData.Angle, _myTransform.localRotation.z));

        // Starts disarmed so nothing is hit during the first HitTime seconds.
        IsCollision = false;
        ShotRadius = ShotData.CollisionRadius;
        CollisionOffset = new Vector3(0f, 0f, ShotData.CollisionOffset);

        IsEnd = false;
        IsCollisionExecuted = false;

        // Only Start resets the timer, so each slash object gets exactly one hit window.
        ResetHitTimer();
    }

    protected override void Update()
    {
        base.Update();
        float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];

        //ヒットタイムのカウント
        HitTimer += deltaTime;

        //ヒットタイムの時間を超えたら
        if (HitTimer >= HitTime)
        {
            // At 60 fps HitTimer crosses 0.15 around the ninth frame; that frame only arms the
            // collision, so it stays on for at least one frame before any later frame can disarm
            // it.
            if (!IsEnd)
            {
                IsCollision = true;
                IsEnd = true;
            }
            else
            {
                // Stays armed until a collision pass has run after arming, then stays off until
                // DestroyTime (about the fifteenth frame at 60 fps).
                if (IsCollisionExecuted)
                {
                    IsCollision = false;
                }

                if (HitTimer >= DestroyTime)
                {
                    //消滅
                    Destroy(gameObject);
                }
            }
        }

        //見た目調整のゲーム以外で実行されないように
        if (DRBattleUtility.IsShotViewerMode)
        {
            // Shot viewer mode follows the dummy object instead of a player controller.
            _myTransform.localPosition = DRBattleUtility.Inst.DummyObj.transform.localPosition;
        }
        else
        {
            if (Ctrl != null)
            {
                // The slash copies the attacker's local position every frame, so it moves with the
                // player rather than travelling.
                _myTransform.localPosition = Ctrl.MyTransform.localPosition;
            }
        }

        // うまく破棄出来ない事があるので、プレイヤーの攻撃待機、攻撃中の状態以外はここで破棄する
        if (DRPlayerManager.Inst != null && Ctrl != null)
        {
            // プレイヤー攻撃フェーズ中でなければ、消滅させる
            if (DRPlayerManager.Inst.ActivePlayerCtrl != Ctrl
                || DRPlayerManager.Inst.ActivePlayerCtrl == null
                || Ctrl.NowCmd as DRPlayerActivePhaseAttackCmd == null)
            {
                // Destroyed when the controller is not the active player or its current command is
                // not DRPlayerActivePhaseAttackCmd, even if DestroyTime has not been reached.
                Destroy(gameObject);
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (_shotEffect != null)
        {
            // Clears the element tint before handing the effect back through Despawn, then drops
            // the reference so a second OnDestroy does nothing.
            _shotEffect.EffectColor = DRConstant.NothingColor;
            _shotEffect.Despawn();
            _shotEffect = null;
        }
    }

    public override void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit)
    {
        base.TriggerEnter(enemy, isCleanHit);

        // Returns without damage or effects when IsNowFrameHitTarget is true for this enemy's
        // instance ID.
        if (IsNowFrameHitTarget(enemy.MyInstanceID))
        {
            return;
        }

        DRConstant.AttributeRelativeMeritsType relativeMerits = DRUtility.AttributeCheck(ShotData.Element, enemy.Element);

        // A normal shot uses a rate of 1; a skill shot uses the controller's SkillDamageIncrease.
        float skillDamageRate = IsNormalShot ? 1f : Ctrl.ReceivedSkillEffect.SkillDamageIncrease;
        bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, enemy);

        int damage = 0;
        bool isMinimumDamage = false;

        // Damage and the minimum-damage flag come back through the ref parameters; the final 0f
        // argument is passed as a literal.
        DRDamageUtility.PlayerShotDamage(
            ref damage, ref  isMinimumDamage,
            ShotData.Damage, ShotData.Element, ShotData.DamageResistanceKind, ShotData.IsDefenseIgnoring,
            Ctrl, enemy, ShotData.MinimumDamage, skillDamageRate, isCleanHit, isDamageAmplifyEnable, 0f);

        enemy.TakeDamage(
                this,
                damage,
                isMinimumDamage,
                comboGauge: 0.1f,
                advantage: relativeMerits,
                isCleanHit: isCleanHit,
                isDamageAmplifyEnable,
                dieAnimType: GetDeathAnimation(enemy.EnemyUnitData.Size),
                isSpecialAction: true
            );

        // SKILL使用中は減速計算を無効にする
        if (IsNormalShot)
        {
            // Only normal shots call DecelerationSkillTimer on the enemy; skill slashes skip it.
            enemy.DecelerationSkillTimer(Ctrl);
        }

        Hit(enemy);
    }

    public override void TriggerEnter(DREnemyShotBase enemyShot, bool isCleanHit)
    {
        base.TriggerEnter(enemyShot, isCleanHit);

        if (IsNowFrameHitTarget(enemyShot.MyInstanceID))
        {
            return;
        }

        // Enemy shots split into two paths: DREnemySpecialShot takes damage, while any other shot
        // is cancelled outright unless one of the exclusions below returns first.
        DREnemySpecialShot hitTarget = enemyShot as DREnemySpecialShot;
        if (hitTarget == null)
        {
            DRConstant.Size effectScaleValue = DRConstant.Size.S;

            if (enemyShot.UseGunData.Shot.Type == DRData.EShotType.Explosive)
            {
                DREnemyExplosionShot hitExplosionTarget = enemyShot as DREnemyExplosionShot;
                if (hitExplosionTarget != null)
                {
                    // An explosive shot that has already created its explosion foretaste is left
                    // alone.
                    if (hitExplosionTarget.IsCreatedExplosionForetaste)
                    {
                        // 跳ね返りにより起爆予兆中の爆発がヒットしないようにIsCreatedExplosionForetasteで判断
                        return;
                    }
                }
            }

            if (enemyShot.UseGunData.Shot.Type == DRData.EShotType.LockLaser)
            {
                // A lock-laser shot that is a DREnemyLockLaserTargetShot is not cancelled.
                DREnemyLockLaserTargetShot hitLockLaserTarget = enemyShot as DREnemyLockLaserTargetShot;
                if (hitLockLaserTarget != null)
                {
                    // 敵弾がLockLaserの時、弾だと捕らない
                    return;
                }
            }

            // Laser shots are never cancelled by the slash.
            if (enemyShot.UseGunData.Shot.Type == DRData.EShotType.Laser)
            {
                // Laserは消滅処理を行わない
                return;
            }

            // The cancel effect is sized from the enemy shot's own size, converted to a size
            // class.
            effectScaleValue = DRUtility.ConvShotSize(enemyShot.GetShotSize());

            // エフェクトの再生
            PlaySlashEffect(enemyShot.MyTransform, effectScaleValue);

            // 衝突した敵弾を消滅させる
            Destroy(enemyShot.gameObject);

        }
        else
        {
            // Special shots use the slash's damage values together with the breakable-shot damage
            // ratio; the enable flag for that ratio is passed separately to TakeDamage.
            float damageForGun = ShotData.Damage;
            bool isDamageAuxiliaryForGun = ShotData.IsEnabledBreakableShotDamageRatio;
            float damageAuxiliaryValueForGun = ShotData.BreakableShotDamageRatio;
            int minimumDamageForGun = ShotData.MinimumDamage;
            DRData.EElement elementForGun = ShotData.Element;
            int damageResistanceKindForGun = ShotData.DamageResistanceKind;
            bool isDefenseIgnoringForGun = ShotData.IsDefenseIgnoring;

            float skillDamageRate = IsNormalShot ? 1f : Ctrl.ReceivedSkillEffect.SkillDamageIncrease;
            bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, hitTarget);

            int damage = 0;
            bool isMinimumDamage = false;

            DRDamageUtility.PlayerShotDamageEnemySpecialShot(
                ref damage, ref isMinimumDamage,
                damageForGun, damageAuxiliaryValueForGun, elementForGun, damageResistanceKindForGun, isDefenseIgnoringForGun,
                Ctrl, hitTarget, minimumDamageForGun, skillDamageRate, isCleanHit, isDamageAmplifyEnable, 0f);

            DRConstant.AttributeRelativeMeritsType relativeMerits = DRUtility.AttributeCheck(ShotData.Element, hitTarget.Element);

            // ダメージを与える処理
            hitTarget.TakeDamage(
                    this,
                    damage,
                    isMinimumDamage,
                    relativeMerits,
                    isCleanHit,
                    isDamageAmplifyEnable,
                    isDamageAuxiliaryForGun,
                    false,
                    false,
                    false
                );

            // The blast is placed at the special shot's collision centre (position plus offset)
            // and uses the shot's own resistance values.
            CreateDamageElementHitBlastEffectOnHitPosition(
                ShotData.DamageResistanceKind,
                ShotData.Element,
                ShotData.HitDamageEffectType,
                hitTarget.UseGunData.Shot.ResistanceValues,
                hitTarget.MyTransform.position + hitTarget.CollisionOffset,
                hitTarget.MyTransform.localPosition + hitTarget.CollisionOffset,
                hitTarget.ShotRadius);
        }
    }

    public override void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
    {
        base.TriggerEnter(barrier, isCleanHit);

        if (IsNowFrameHitTarget(barrier.MyInstanceID))
        {
            return;
        }

        float skillDamageRate = IsNormalShot ? 1f : Ctrl.ReceivedSkillEffect.SkillDamageIncrease;
        bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, barrier);
        // Barrier damage is returned directly rather than through ref parameters, and is scaled by
        // BarrierDamageRatio.
        int damage = DRDamageUtility.PlayerShotDamageEnemyBarrier(
            ShotData.Damage, ShotData.BarrierDamageRatio, ShotData.IsDefenseIgnoring, Ctrl, ShotData.MinimumDamage, barrier,
            skillDamageRate, isCleanHit, isDamageAmplifyEnable);

        barrier.TakeDamage(
            this,
            ShotData,
            damage,
            isCleanHit,
            isDamageAmplifyEnable,
            isDamageSkill: false);

        Hit(barrier);
    }

    public override void CollisionExecuted()
    {
        base.CollisionExecuted();

        // Only a collision pass after the hit window is armed sets the flag that Update uses to
        // disarm the slash.
        if (IsEnd)
        {
            if (!IsCollisionExecuted)
            {
                IsCollisionExecuted = true;
            }
        }
    }

    /// <summary>
    /// ヒットしたターゲットのエフェクトと効果音を再生するメソッド
    /// </summary>
    /// <param name="enemyCtrl">ヒットした敵</param>
    private void Hit(DREnemyCtrlBase enemyCtrl)
    {
        // A dying enemy also gets the default hit text effect at its position.
        if (enemyCtrl.IsDying)
        {
            CreateDefaultHitTextEffect(enemyCtrl, enemyCtrl.MyTransform.position);
        }

        // エフェクトの再生.
        CreateShieldResistEffect(ShotData.Element, enemyCtrl);

        // The blast uses the enemy's resistance values, collision position and sphere radius.
        CreateDamageElementHitBlastEffectOnHitPosition(
            ShotData.DamageResistanceKind,
            ShotData.Element,
            ShotData.HitDamageEffectType,
            enemyCtrl.EnemyUnitData.ResistanceValues,
            enemyCtrl.MyTransform.position,
            enemyCtrl.CollisionPosition,
            enemyCtrl.SphereRadius);

        // SEの再生.
        PlayShotHitSE(enemyCtrl, enemyCtrl.RefModelObject);

        // カメラ振動アニメーションの再生
        ShakeCamera();
    }

    /// <summary>
    /// ヒットした障壁のエフェクトと効果音を再生するメソッド
    /// </summary>
    /// <param name="barrier">ヒットした障壁</param>
    private void Hit(DREnemyBarrierManager.BarrierObject barrier)
    {
        // エフェクトの再生.
        CreateDamageElementHitBlastEffectOnHitPosition(
            ShotData.DamageResistanceKind,
            ShotData.Element,
            ShotData.HitDamageEffectType,
            null,
            barrier.LastPosition,
            barrier.CollisionPosition,
            barrier.Radius,
            barrier.IsInvincible);

        // カメラ振動アニメーションの再生
        ShakeCamera();
    }

    ///<summary>
    ///攻撃が敵に当たった時の効果音の再生メソッド
    ///</summary>
    ///<param name="enemyCtrl">ヒットした敵の情報</param>
    ///<param name="hitEffect">効果音を再生するGameObject</param>
    private void PlayShotHitSE(DREnemyCtrlBase enemyCtrl, GameObject hitEffect = null)
    {
        // ダメージダウン
        if (enemyCtrl.IsValidDamageDown)
        {
            // ダメージダウンの演出のみ鳴らす
            SysGame.Sound.PlaySE(HIT_SOUND_DAMAGE_DOWN, hitEffect);
            // While damage-down is active only that sound plays; the attribute sounds below are
            // skipped.
            return;
        }

        // The disadvantage sound is suppressed when the leader skill that ignores disadvantage is
        // active. The normal hit sound plays after either branch, so an advantaged hit plays both
        // the critical and the normal sound.
        DRConstant.AttributeRelativeMeritsType relativeMerits = DRUtility.AttributeCheck(ShotData.Element, enemyCtrl.Element);

        // 不利属性のSE再生
        if (relativeMerits == DRConstant.AttributeRelativeMeritsType.Disadvantage
            && !DRPlayerManager.Inst.HasLeaderSkillIgnoreDamageDisadvantage)
        {
            SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Resist", hitEffect);
        }
        // 有利属性のSE再生
        else if (relativeMerits == DRConstant.AttributeRelativeMeritsType.Advantage)
        {
            SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Critical", hitEffect);
        }
        // 通常ヒットのSE再生
        SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Normal", hitEffect);
    }

    /// <summary>
    /// 引数で指定した相手Transform上にエフェクトを再生する
    /// </summary>
    /// <param name="AttachTrans">相手Transform</param>
    /// <param name="Size">エフェクトの大きさ</param>
    private void PlaySlashEffect(Transform AttachTrans, DRConstant.Size Size)
    {
        // 相殺エフェクトを生成
        if (Size == DRConstant.Size.LL)
        {
            // LL is clamped to L, so the pool is only asked for slash effects of size L or
            // smaller.
            Size = DRConstant.Size.L;
        }

        DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetSlashShotEffect(Size);
        // The effect is parented to the shared hit parent rather than AttachTrans; TriggerEnter
        // destroys the enemy shot right after this call.
        effect.Setup(DRTime.Group.PlayerShot, DRBattleUtility.Inst.RefShotHitParentTrans, AttachTrans.position, AttachTrans.rotation);
        effect.Play(false);
    }

    /// <summary>
    /// ヒット時のタイマーリセットメソッド
    /// </summary>
    private void ResetHitTimer()
    {
        HitTimer = 0f;
    }
}
