/*
 * Moves a player laser straight ahead each frame and bounces it off side walls at local x = ±6. At
 * each bounce it turns to a fixed configured angle, and it ends once the bounce count passes the
 * shot data's maximum. Start reads the reflection-laser shot data from the gun, attaches a pooled
 * trail effect and copies speed, collision radius and bounce limit. Update then runs a small state
 * machine that moves the shot, stops it and destroys the object after a short delay. CheckReflect,
 * CheckLimitPosX and CalcReflectVec share PrevPos, ReflectPosition and ReflectNum, and they run
 * after UpdateMove in the same frame because the wall test uses the step just taken. Hits on
 * enemies, enemy special shots and barriers each pass a per-frame duplicate check, then spawn hit
 * effects and apply damage computed from the shot data.
 */
using System;
using UnityEngine;

public class DRPlayerReflectShot : DRPlayerShotBase
{
    /// <summary>
    /// Pooled trail effect that follows this shot's transform; OnDestroy hands it back to the pool.
    /// </summary>
    DRRecycleEffect _effectShot;
    public DRData.DRDataShotReflectionLaser ShotData { get; set; }
    private float Speed = 0;
    /// <summary>
    /// Wall bounces so far; CalcReflectVec increments it and Update compares it with ReflectMax.
    /// </summary>
    private int ReflectNum = 0;
    /// <summary>
    /// Start replaces this with the shot data's MaxPenetratingCount; bounces numbered up to this
    /// value show a reflect effect, and the next one ends the shot.
    /// </summary>
    private int ReflectMax = 1;
    /// <summary>
    /// Seconds accumulated on the player-shot time group while in DestroyState.
    /// </summary>
    private float DestroyTime = 0f;
    /// <summary>
    /// Local position before the latest UpdateMove, used to get the frame's displacement for the
    /// wall-crossing calculation.
    /// </summary>
    private Vector3 PrevPos = new Vector3();
    /// <summary>
    /// World position of the latest bounce point, where the reflect effect is spawned.
    /// </summary>
    private Vector3 ReflectPosition;

    enum State
    {
        MoveState,
        StopState,
        DestroyState,
        EndState
    }

    /// <summary>
    /// Starts at MoveState, the enum's default value.
    /// </summary>
    private State _state;

    protected override void Start()
    {
        base.Start();
        // The as-cast gives null if the gun's shot is another type; every later use of ShotData
        // depends on this assignment.
        ShotData = GunData.Shot as DRData.DRDataShotReflectionLaser;
        _effectShot = DRObjectRecycleManager.Inst.GetReflectionLaserEffect(DRData.EShotReflectionLaser.Bulelt);
        _effectShot.Setup(DRTime.Group.PlayerShot, _myTransform, _myTransform.position, _myTransform.rotation);
        _effectShot.Play();
        _effectShot.EffectColor = DRUtility.AttributeToColor(ShotData.Element);
        _effectShot.SetParticleStartSize(ShotData.EffectScale);
        _myTransform.Rotate(new Vector3(_myTransform.localRotation.x, GunData.Angle, _myTransform.localRotation.z));
        // Collision is on from the start; Update turns it off once the bounce limit is passed.
        IsCollision = true;
        ShotRadius = ShotData.CollisionRadius;
        CollisionOffset = new Vector3(0, 0, ShotData.CollisionOffset);
        // PrevPos starts at the spawn point, so the first frame's displacement is measured from
        // there.
        PrevPos = this.MyTransform.localPosition;
        Speed = ShotData.Speed;
        ReflectMax = ShotData.MaxPenetratingCount;
    }

    protected override void Update()
    {
        base.Update();

        switch (_state)
        {
            case State.MoveState:
                // The limit test comes before moving, so after the bounce that exceeds the limit
                // the shot stops on the next Update without moving again. Example: with ReflectMax
                // 1, the second wall contact makes ReflectNum 2, and the next Update disables
                // collision.
                if (ReflectNum > ReflectMax)
                {
                    IsCollision = false;
                    _state = State.StopState;
                    break;
                }
                UpdateMove(Speed);
                CheckReflect();
                break;
            // StopState lasts exactly one frame before the timed destroy begins.
            case State.StopState:
                _state = State.DestroyState;
                break;
            case State.DestroyState:
                // The object stays for 0.2 seconds of player-shot time with collision off before
                // Destroy is called; EndState has no case and does nothing afterwards.
                DestroyTime += DRTime.deltaTime[(int)DRTime.Group.PlayerShot];
                if (DestroyTime < 0.2f)
                {
                    return;
                }
                UnityEngine.Object.Destroy(gameObject);
                _state = State.EndState;
                break;
        }
    }

    public override void Init(DRCharacterCtrlBase ctrl, DRData.DRDataGun gunData)
    {
        base.Init(ctrl, gunData);
    }

    /// <summary>
    /// 破棄ゆくぇ←
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The null check and the reset to null below make a second call return early, and skip the
        // pool return when no effect was obtained.
        if (_effectShot == null)
        {
            return;
        }
        // The color is set to the neutral constant before the pooled effect is despawned.
        _effectShot.EffectColor = DRConstant.NothingColor;
        _effectShot.Despawn();
        _effectShot = null;
    }

    public override void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit)
    {
        // The base call applies self-harm before the duplicate check, so self-harm runs on every
        // trigger call, including repeats in the same frame.
        base.TriggerEnter(enemy, isCleanHit);
        // Only the first contact with this enemy in a frame deals damage; the base Update clears
        // the list.
        if (IsNowFrameHitTarget(enemy.MyInstanceID))
        {
            return;
        }

        Hit(enemy);

        // Normal shots use a rate of 1; other shots take the controller's skill damage increase.
        var skillDamageRate = IsNormalShot ? 1f : Ctrl.ReceivedSkillEffect.SkillDamageIncrease;
        var advantageAttribute = DRUtility.AttributeCheck(ShotData.Element, enemy.Element);
        bool isDamageAmplify = DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, enemy);
        var damage = 0;
        var isMinimumDamage = false;
        // The damage and the minimum-damage flag come back through the ref arguments, which start
        // at zero and false.
        DRDamageUtility.PlayerShotDamage(
            ref damage,
            ref isMinimumDamage,
            ShotData.Damage,
            ShotData.Element,
            ShotData.DamageResistanceKind,
            false,
            Ctrl,
            enemy,
            ShotData.MinimumDamage,
            skillDamageRate,
            isCleanHit,
            isDamageAmplify,
            0f);

        enemy.TakeDamage(
            this,
            damage,
            isMinimumDamage,
            0.1f,
            advantageAttribute,
            isCleanHit,
            isDamageAmplify,
            GetDeathAnimation(enemy.EnemyUnitData.Size),
            true,
            false);

        // Only normal shots call the enemy's DecelerationSkillTimer with the player controller.
        if (IsNormalShot)
        {
            enemy.DecelerationSkillTimer(Ctrl);
        }
    }

    public override void TriggerEnter(DREnemyShotBase enemyShot, bool isCleanHit)
    {
        base.TriggerEnter(enemyShot, isCleanHit);
        if (IsNowFrameHitTarget(enemyShot.MyInstanceID))
        {
            return;
        }

        // Only DREnemySpecialShot instances take damage; any other enemy shot returns here after
        // the base self-harm.
        var specialShot = enemyShot as DREnemySpecialShot;

        if (specialShot == null)
        {
            return;
        }

        var damageEnemySpecialShot = ShotData.Damage;
        // The flag for the breakable-shot ratio goes to TakeDamage, while the ratio itself goes
        // into the damage calculation.
        var isUseBreakableShotDamageRatio = ShotData.IsEnabledBreakableShotDamageRatio;
        var breakableShotDamageRatio = ShotData.BreakableShotDamageRatio;
        var damageMinimumEnemySpecialShot = ShotData.MinimumDamage;
        var elementType = ShotData.Element;
        var damageResistanceKind = ShotData.DamageResistanceKind;
        var isDefenseIgnoring = false;
        var skillDamageRate = IsNormalShot ? 1f : Ctrl.ReceivedSkillEffect.SkillDamageIncrease;
        var isDamageAmplifyEnemySpecialShot = DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, specialShot);
        var damageEnemySpecialShotOut = 0;
        var isMinimumDamageEnemySpecialShotOut = false;

        DRDamageUtility.PlayerShotDamageEnemySpecialShot(
            ref damageEnemySpecialShotOut,
            ref isMinimumDamageEnemySpecialShotOut,
            damageEnemySpecialShot,
            breakableShotDamageRatio,
            elementType,
            damageResistanceKind,
            isDefenseIgnoring,
            Ctrl,
            specialShot,
            damageMinimumEnemySpecialShot,
            skillDamageRate,
            isCleanHit,
            isDamageAmplifyEnemySpecialShot,
            0f
            );

        var attributeRelativeMeritsType = DRUtility.AttributeCheck(elementType, specialShot.Element);
        specialShot.TakeDamage(this, damageEnemySpecialShotOut, isMinimumDamageEnemySpecialShotOut, attributeRelativeMeritsType, isCleanHit, isDamageAmplifyEnemySpecialShot, isUseBreakableShotDamageRatio);

        // The hit effect is placed from the enemy shot's world and local positions, each shifted
        // by its collision offset.
        CreateDamageElementHitBlastEffectOnHitPosition(ShotData.DamageResistanceKind, ShotData.Element, ShotData.HitDamageEffectType, 
            enemyShot.UseGunData.Shot.ResistanceValues, enemyShot.MyTransform.position + enemyShot.CollisionOffset,
            enemyShot.MyTransform.localPosition + enemyShot.CollisionOffset, enemyShot.ShotRadius, false);

    }

    public override void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
    {
        base.TriggerEnter(barrier, isCleanHit);
        if (IsNowFrameHitTarget(barrier.MyInstanceID))
        {
            return;
        }

        // Hit(barrier) passes no resistance list, so the blast effect for barriers always uses
        // normal compatibility.
        Hit(barrier);

        var skillDamageRate = IsNormalShot ? 1f : Ctrl.ReceivedSkillEffect.SkillDamageIncrease;
        bool isDamageAmplify = DRBattleUtility.Inst.IsDamageAmplifyEnable(Ctrl, barrier);

        // Barrier damage is returned directly rather than through ref arguments, using the barrier
        // damage ratio from the shot data.
        var damage = DRDamageUtility.PlayerShotDamageEnemyBarrier(
            ShotData.Damage,
            ShotData.BarrierDamageRatio,
            false,
            Ctrl,
            ShotData.MinimumDamage,
            barrier,
            skillDamageRate,
            isCleanHit,
            isDamageAmplify,
            0f);

        barrier.TakeDamage(this, ShotData, damage, isCleanHit, isDamageAmplify);
    }

    private void CheckReflect()
    {
        // The walls sit at local x = ±6, and the value passed on is the signed overshoot: positive
        // past the right wall, negative past the left. Example: x 6.3 passes 0.3, and x -6.2
        // passes -0.2.
        var pos = MyTransform.localPosition;
        if (pos.x > 6.0f)
        {
            CheckLimitPosX(pos.x - 6.0f);
        }
        else if (pos.x < -6.0f)
        {
            CheckLimitPosX(pos.x + 6.0f);
        }
    }

    private void CheckLimitPosX(float x)
    {
        Vector3 pos = MyTransform.localPosition;
        Vector3 moveDelta = (pos - PrevPos);
        // A near-zero move or a move with no x component cannot be traced back to a crossing
        // point; returning also avoids the division by zero below.
        if (moveDelta.sqrMagnitude <= 0.00001f)
        {
            return;
        }
        if (moveDelta.x == 0f)
        {
            return;
        }
        // The overshoot divided by the frame's x travel, always with matching signs when the shot
        // moved outward. Example: 1.0 travel with 0.25 past the edge gives time 0.25 and timeToEdge
        // 0.75, so the shot is pulled back to the edge point.
        float time = x / moveDelta.x;
        float timeToEdge = 1 - time;

        // Zeroing y keeps the bounce point at the previous height, since PrevPos supplies y.
        Vector3 moveToEdge = moveDelta * timeToEdge;
        moveToEdge.y = 0f;

        MyTransform.localPosition = PrevPos + moveToEdge;
        // Stored in world space after the shot is placed on the wall, for the reflect effect.
        ReflectPosition = MyTransform.position;
        CalcReflectVec();
        // The leftover length moveDelta.magnitude * time is passed as the speed argument, which
        // UpdateMove multiplies by the frame delta; that call also makes the wall point the new
        // PrevPos.
        UpdateMove(moveDelta.magnitude * time);
    }

    private void UpdateMove(float Speed)
    {
        // Moves along the current forward by speed times the player-shot group's delta; PrevPos is
        // saved first so CheckLimitPosX can measure this step.
        float dt = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];
        PrevPos = this.MyTransform.localPosition;
        this.MyTransform.localPosition += this.MyTransform.forward * Speed * dt;
    }

    private void CalcReflectVec()
    {
        // With no configured angle, the shot heads straight along +z after a bounce. A
        // rightward-moving shot gets the angle negated, which turns +z toward -x; example: angle
        // 30 while moving right gives about (-0.5, 0, 0.87).
        float angle = ShotData.ReflectionAngle.HasValue ? ShotData.ReflectionAngle.Value : 0f;
        if (MyTransform.forward.x > 0)
        {
            angle = angle * -1;
        }
        Vector3 vec = new Vector3(0, 0, 1);
        // The new direction is built from +z rather than mirrored from the incoming direction, so
        // the incoming angle does not change the result.
        MyTransform.forward = Quaternion.AngleAxis(angle, new Vector3(0, 1, 0)) * vec;
        MyTransform.forward.Normalize();

        // The counter rises on every wall contact, but the effect and sound below play only while
        // it stays within ReflectMax.
        ReflectNum++;
        if (ReflectNum > ReflectMax)
        {
            return;
        }

        var effect = DRObjectRecycleManager.Inst.GetReflectionLaserEffect(DRData.EShotReflectionLaser.Reflect);
        // The reflect effect is parented to the shared hit-effect parent rather than the shot, so
        // it does not move with the shot.
        effect.Setup(DRTime.Group.PlayerShot, DRBattleUtility.Inst.RefShotHitParentTrans.transform, ReflectPosition, _myTransform.rotation);
        effect.Play();
        effect.EffectColor = DRUtility.AttributeToColor(ShotData.Element);
        SysGame.Sound.PlaySE("SE_Btl_ReflectionLaser_Reflect", gameObject);
    }

    void Hit(DREnemyCtrlBase enemyCtrl)
    {
        // The death text effect is attempted only for enemies that are dying;
        // CreateDefaultHitTextEffect also requires HP of zero or less.
        if (enemyCtrl.IsDying)
        {
            CreateDefaultHitTextEffect(enemyCtrl, enemyCtrl.MyTransform.position);
        }

        PlayShotHitSE(enemyCtrl, enemyCtrl.RefModelObject);

        CreateShieldResistEffect(ShotData.Element, enemyCtrl);

        CreateDamageElementHitBlastEffectOnHitPosition(ShotData.DamageResistanceKind, ShotData.Element, ShotData.HitDamageEffectType, enemyCtrl.EnemyUnitData.ResistanceValues, enemyCtrl.MyTransform.position, enemyCtrl.CollisionPosition, enemyCtrl.SphereRadius, false);
    }

    void Hit(DREnemyBarrierManager.BarrierObject barrier)
    {
        CreateDamageElementHitBlastEffectOnHitPosition(ShotData.DamageResistanceKind, ShotData.Element, ShotData.HitDamageEffectType, null, barrier.LastPosition, barrier.CollisionPosition, barrier.Radius, barrier.IsInvincible);
    }

    private void PlayShotHitSE(DREnemyCtrlBase enemyCtrl, GameObject hitEffect = null)
    {
        // Damage-down targets get only their own sound. Otherwise a resist sound plays on
        // disadvantage unless the leader skill ignores it, and a critical sound plays on
        // advantage; the normal hit sound then plays in every one of these cases.
        if (enemyCtrl.IsValidDamageDown)
        {
            SysGame.Sound.PlaySE(HIT_SOUND_DAMAGE_DOWN, hitEffect);
            return;
        }

        var compatibility = DRUtility.AttributeCheck(ShotData.Element, enemyCtrl.Element);
        if (compatibility == DRConstant.AttributeRelativeMeritsType.Disadvantage && !DRPlayerManager.Inst.HasLeaderSkillIgnoreDamageDisadvantage)
        {
            SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Resist", hitEffect);
        }
        else if (compatibility == DRConstant.AttributeRelativeMeritsType.Advantage)
        {
            SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Critical", hitEffect);
        }
        SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Normal", hitEffect);
    }
}
