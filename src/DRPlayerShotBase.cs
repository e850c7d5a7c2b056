/*
 * Base for player projectiles. Init binds the firing player controller and gun data, reads the
 * shot's duration and can spawn a scaled avatar model next to the shot. Each Update clears a
 * per-frame list of hit target ids, so IsNowFrameHitTarget lets a target be handled once per
 * frame. The optional HitDataList created by SetupMultiHit paces repeated hits on each target by
 * an interval. Hit helpers pick effect position, color and size from the shot's element, the
 * target's resistance and the enemy's size. CalcHitPosition finds the first contact of two moving
 * circles in the x–z plane so SetHitPosition can pull the shot back to that point, and every base
 * TriggerEnter applies the gun's self-harm to the player.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using DRData;

public abstract class DRPlayerShotBase : DRShotBase
{
    /// <summary>
    /// Played by subclasses instead of the usual hit sounds when the target's damage-down state is
    /// active.
    /// </summary>
    protected const string HIT_SOUND_DAMAGE_DOWN = "SE_Btl_Skill_Atk_DeadLine";
    public DRPlayerCtrl Ctrl { get; protected set; }
    public DRShotOptionCtrl.ShotOptionObject OptionObject { get; protected set; }
    public bool IsNormalShot { get; set; }

    /// <summary>
    /// Stays null until SetupMultiHit runs; IsHitTiming and IsInHitList return false while it is
    /// null.
    /// </summary>
    protected List<HitData> HitDataList;
    /// <summary>
    /// Copied from the shot data in Init and counted down by DestroyOnDuration; a value of zero or
    /// less means no timed destruction.
    /// </summary>
    public float Duration = 0f;

    /// <summary>
    /// One entry per target id, with the time accumulated toward that target's next allowed hit.
    /// </summary>
    public class HitData
    {
        public float InstanceId;
        public float HitIntervalTimer;
    }

    protected override void Update()
    {
        base.Update();
        // Clearing after the base update lets hits reported before the next Update count as a new
        // frame.
        ResetFrameHit();
    }

    /// <summary>
    /// Ids already handled this frame, filled by IsNowFrameHitTarget and emptied by ResetFrameHit.
    /// </summary>
    protected List<int> NowFrameHitTargetList = new List<int>();

    public override void Init(DRCharacterCtrlBase ctrl, DRData.DRDataGun gunData)
    {
        base.Init(ctrl, gunData);
        this.Ctrl = ctrl as DRPlayerCtrl;
        GunData = gunData;
        // Every Init marks the shot as normal; callers change IsNormalShot afterwards to get the
        // skill damage rate.
        IsNormalShot = true;

        Duration = gunData.Shot.Duration;

        // The avatar is optional: a positive BaseUnitId takes a pooled unit model with the
        // controller's rotation, and any other id clones the player's own model.
        if (gunData.Shot.Avatar != null)
        {
            float scale = gunData.Shot.Avatar.Scale;
            long BaseUnitId = gunData.Shot.Avatar.BaseUnitId;
            if (0 < BaseUnitId)
            {
                var unitModel = DRObjectRecycleManager.Inst.GetUnitModel(BaseUnitId);
                if (unitModel == null)
                {
                    // With no pooled model, Init ends here, so no avatar is created and no scale
                    // is applied.
                    return;
                }
                Avatar = DRUtility.Instantiate(unitModel, transform.parent.transform);
                Avatar.transform.localEulerAngles = Ctrl.MyTransform.localEulerAngles;
            }
            else
            {
                Avatar = DRUtility.Instantiate(Ctrl.Model, transform.parent.transform);
            }
            // The scale is applied uniformly on all three axes.
            Avatar.transform.localScale = new Vector3(scale, scale, scale);
        }
    }

    public void SetOptionObj(DRShotOptionCtrl.ShotOptionObject optionObject)
    {
        OptionObject = optionObject;
    }

    /// <summary>
    /// 死亡時のモーションを決める
    /// </summary>
    /// <returns>The death animation.</returns>
    public static DRConstant.AnimType GetDeathAnimation(DRData.EUnitSize size = DRData.EUnitSize.S)
    {
        // The default label falls through to the S case, so unknown sizes get ShotDie00.
        switch (size)
        {
            default:
            case DRData.EUnitSize.S:
                return DRConstant.AnimType.ShotDie00;
            case DRData.EUnitSize.M:
                return DRConstant.AnimType.ShotDie01;
            case DRData.EUnitSize.L:
                return DRConstant.AnimType.ShotDie02;
            case DRData.EUnitSize.LL:
                return DRConstant.AnimType.ShotDie03;
        }
    }

    protected void CreateShieldResistEffect(DRData.EElement ele, DREnemyCtrlBase enemyCtrl)
    {
        // The effect is shown only when the enemy's shield matches the shot's element.
        if (!enemyCtrl.GetIsShieldAttribute(ele))
        {
            return;
        }
        var parent = DRPlayerManager.Inst.RefSkill3DParent.transform;
        var effect = DRObjectRecycleManager.Inst.GetCommonEffect(DRObjectRecycleManager.CommonEffectID.ShieldResistEffect);
        effect.Setup(DRTime.Group.Other, parent, enemyCtrl.MyTransform.position);
        effect.EffectColor = DRUtility.AttributeToColor(ele);
        // The effect takes the layer of the skill 3D parent so that it renders with that parent.
        effect.Effect.layer = parent.gameObject.layer;
        effect.Play();
    }

    /// <summary>
    /// 通常ショットのヒットエフェクトを作成する。
    /// </summary>
    /// <param name="effectPosition"></param>
    protected void CreateDefaultHitTextEffect(DREnemyCtrlBase enemyCtrl, Vector3 effectPosition)
    {
        // Nothing is spawned when the reduction option turns effects off, or while the enemy still
        // has HP above zero.
        if (DRBattleUtility.Inst.IsCreateEffectFromReductionOption == false)
        {
            return;
        }

        if (enemyCtrl.InstanceData.Hp > 0)
        {
            return;
        }
        float scale = 1.0f;
        // Sizes scale the text from 0.7 to 1.8; M and any unlisted size keep 1.0.
        switch (enemyCtrl.EnemyUnitData.Size)
        {
            case DRData.EUnitSize.S:
                //Minに合わせた値
                scale = 0.7f;
                break;
            case DRData.EUnitSize.M:
                //Midに合わせた値
                scale = 1.0f;
                break;
            case DRData.EUnitSize.L:
                scale = 1.4f;
                break;
            case DRData.EUnitSize.LL:
                scale = 1.8f;
                break;
            default:
                break;
        }

        Transform parent = DRBattleUtility.Inst.RefShotHitParentTrans;
        DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetCommonShotEffect(DRObjectRecycleManager.CommonShotEffectID.DeathEffectText);
        effect.Setup(DRTime.Group.Other, parent, effectPosition);
        effect.SetParticleStartSize(scale);
        effect.Play();
    }

    protected void SetupMultiHit()
    {
        // Must run before IsHitTiming or IsInHitList can return true.
        HitDataList = new List<HitData>();
    }

    /// <summary>
    /// フレーム単位のヒットチェック。
    /// 本当にヒットしているか（あたり判定の重なり）はIsCollisionで行うこと
    /// </summary>
    protected bool IsHitTiming(int id, float interval)
    {
        // The first contact with a new id registers it with timer 0 and returns true at once.
        // Later calls add the frame delta and return true once the timer reaches the interval,
        // keeping the remainder. Example: interval 0.5 and deltas 0.3, 0.3 give 0.6, which returns
        // true and leaves 0.1. This method never removes entries.
        if (HitDataList == null)
        {
            return false;
        }
        HitData existing = null;
        for (int i = 0; i < HitDataList.Count; i++)
        {
            if (HitDataList[i].InstanceId != id)
            {
                continue;
            }
            existing = HitDataList[i];
            break;
        }
        if (existing != null)
        {
            existing.HitIntervalTimer += DRTime.deltaTime[(int)DRTime.Group.PlayerShot];
            if (existing.HitIntervalTimer >= interval)
            {
                existing.HitIntervalTimer = existing.HitIntervalTimer - interval;
                return true;
            }
        }
        else
        {
            HitData newData = new HitData();
            newData.InstanceId = id;
            newData.HitIntervalTimer = 0f;
            HitDataList.Add(newData);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 対象がヒットリストに存在するかをチェックする(単に判定チェック。持続時間を減らしたりするものではない)
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    protected bool IsInHitList(int id)
    {
        // Only checks for the id; unlike IsHitTiming it neither adds an entry nor advances a
        // timer.
        if (HitDataList == null)
        {
            return false;
        }
        for (int i = 0; i < HitDataList.Count; i++)
        {
            if (HitDataList[i].InstanceId != id)
            {
                continue;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// 1フレーム内にヒットしたかどうかを検出する
    /// すでにヒット済みであればtrueを返す
    /// </summary>
    /// <returns></returns>
    protected bool IsNowFrameHitTarget(int id)
    {
        // The query also registers the id, so the first call for a target in a frame returns false
        // and every later call returns true until ResetFrameHit.
        for (int i = 0; i < NowFrameHitTargetList.Count; i++)
        {
            if (NowFrameHitTargetList[i] != id)
            {
                continue;
            }
            return true;
        }
        NowFrameHitTargetList.Add(id);
        return false;
    }

    /// <summary>
    /// 1フレ内に複数対象にHITした場合にどちらかの前方に現れるのを解消する為の処理。
    /// Updateで呼ばれるようにするだけで良いです。
    /// </summary>
    protected void ResetFrameHit()
    {
        NowFrameHitTargetList.Clear();
    }

    /// <summary>
    /// 本来当たりが発生していたであろうとされるポジションを計算し反映させる
    /// </summary>
    /// <param name="shotLastPos">１フレーム前のShotの位置</param>
    /// <param name="targetRadius">衝突する円（対象側）の半径 </param>
    /// <param name="targetLastPos">１フレーム前の対象の位置</param>
    /// <param name="targetNowPos">現在の対象の位置</param>
    protected void SetHitPosition(Vector3 shotLastPos, float targetRadius, Vector3 targetLastPos, Vector3 targetNowPos)
    {
        Vector3 hitPos = Vector3.zero;

        // The shot's current local position is the end of its move; the shot is moved only when a
        // contact solution exists and is otherwise left as is.
        bool isHit = CalcHitPosition(
                        ShotRadius,
                        targetRadius,
                        shotLastPos,
                        _myTransform.localPosition,
                        targetLastPos,
                        targetNowPos,
                        out hitPos);

        if (isHit == true)
        {
            _myTransform.localPosition = hitPos;
        }
    }

    protected Vector3 CalculateDamageElementHitEffectPosition(Vector3 targetWorldPosition, Vector3 targetCollisionPosition, float targetCollisionRadius, Vector3 playerShotLocalPosition, Vector3 playerShotCollisionOffset)
    {
        // Uses the x gap between the shot's collision center and the target's collision point,
        // with its magnitude clamped to the target radius and its sign kept. Example: gap 3 with
        // radius 1.2 puts the effect 1.2 to the right of the target's world position. y and z
        // always come from the target.
        float gapX = playerShotLocalPosition.x + playerShotCollisionOffset.x - targetCollisionPosition.x;
        float sign = (gapX > 0f) ? 1.0f : -1.0f;
        float effectDistance = (gapX < 0f) ? -gapX : gapX;
        if (targetCollisionRadius < effectDistance)
        {
            effectDistance = targetCollisionRadius;
        }
        effectDistance *= sign;

        return new Vector3(targetWorldPosition.x + effectDistance, targetWorldPosition.y, targetWorldPosition.z);
    }

    GameObject CreateDamageElementHitBlastEffect(Vector3 effectPosition, Color color, DRData.EDamageElementType damageElementType, DRData.ECompatibilityType compatibilityType, bool isInvalid)
    {
        if (DRBattleUtility.Inst.IsCreateEffectFromReductionOption == false)
        {
            return null;
        }

        // Beyond z 16 the point is projected to the viewport, and the effect is dropped if it
        // falls left, right or above the view; y below 0 is not tested.
        if (effectPosition.z > 16f)
        {
            Vector3 pos = DRPhaseManager.Inst.Ref3DCamera.WorldToViewportPoint(effectPosition);
            if (pos.x < 0f || pos.x > 1f || pos.y > 1f)
            {
                return null;
            }
        }

        Transform parent = DRBattleUtility.Inst.RefShotHitParentTrans;
        var effect = GetHitDamageEffect(damageElementType, isInvalid);

        var hitEffectSize = 1.0f;
        // Advantage and disadvantage take their size rates from the battle parameters, while
        // normal and any other value keep 1.0.
        switch (compatibilityType)
        {
            case DRData.ECompatibilityType.Advantage:
                hitEffectSize = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.AdvantageHitDamageEffectSizeRate;
                break;
            default:
            case DRData.ECompatibilityType.Normal:
                hitEffectSize = 1.0f;
                break;
            case DRData.ECompatibilityType.Disadvantage:
                hitEffectSize = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.DisadvantageHitDamageEffectSizeRate;
                break;
        }

        effect.Setup(DRTime.Group.Other, parent, effectPosition);
        effect.EffectColor = color;
        effect.SetParticleStartSize(hitEffectSize);
        effect.Play();
        return effect.Effect;
    }

    protected GameObject CreateDamageElementHitBlastEffectOnHitPosition(int damageResistanceKind, DRData.EElement element, DRData.EDamageElementType damageElementType, List<DRDataEnemyResistanceValues> targetResistanceValues, Vector3 targetWorldPosition, Vector3 targetCollisionPosition, float targetCollisionRadius, bool isInvalid = false)
    {
        // Looks up the target's resistance entry for the shot's resistance kind; a null list or no
        // matching entry leaves compatibility Normal.
        var targetResistanceValueData = (targetResistanceValues == null) ? null : targetResistanceValues.Find(data => { return data.Kind == damageResistanceKind; });
        var compatibilityType = DRData.ECompatibilityType.Normal;
        if (targetResistanceValueData != null)
        {
            compatibilityType = targetResistanceValueData.ResistanceCompatibility;
        }
        // The shot side uses its current local position plus its collision offset.
        var effectPosition = CalculateDamageElementHitEffectPosition(targetWorldPosition, targetCollisionPosition, targetCollisionRadius, MyTransform.localPosition, CollisionOffset);
        return CreateDamageElementHitBlastEffect(effectPosition, DRUtility.AttributeToColor(element), damageElementType, compatibilityType, isInvalid);
    }

    /// <summary>
    /// 衝突する円同士の衝突位置を計算する
    /// </summary>
    /// <returns></returns>
    private bool CalcHitPosition(float radiusA, float radiusB, Vector3 lastPosA, Vector3 nowPosA, Vector3 lastPosB, Vector3 nowPosB, out Vector3 hitPos)
    {
        hitPos = Vector3.zero;
        Vector2 moveA;
        // Works in the x–z plane: moveA is B minus A at the last frame, moveB is the same at the
        // current frame, and velo is how that separation changed over the frame.
        moveA.x = lastPosB.x - lastPosA.x;
        moveA.y = lastPosB.z - lastPosA.z;

        Vector2 moveB;
        moveB.x = nowPosB.x - nowPosA.x;
        moveB.y = nowPosB.z - nowPosA.z;

        Vector2 velo;
        velo.x = moveB.x - moveA.x;
        velo.y = moveB.y - moveA.y;

        float VSq = velo.x * velo.x + velo.y * velo.y;
        if (VSq == 0f)
        {
            return false;
        }

        float XdotV = moveA.x * velo.x + moveA.y * velo.y;
        float XSq = moveA.x * moveA.x + moveA.y * moveA.y;

        float radiusSum = radiusA + radiusB;
        // Solves |moveA + t·velo| = radiusSum, the quadratic VSq·t² + 2·XdotV·t + XSq − r² = 0, in
        // half-b form. A negative discriminant means the circles never reach touching distance
        // along this motion.
        float discriminant = XdotV * XdotV - VSq * (XSq - (radiusSum * radiusSum));

        if (discriminant < 0)
        {
            return false;
        }

        // The smaller root is the first touch. Example: separation (5,0), velo (-4,0) and
        // radiusSum 2 give VSq 16, XdotV -20, discriminant 64 and t = (20 − 8)/16 = 0.75.
        float time = (-XdotV - (float)Math.Sqrt(discriminant)) / VSq;

        // A's own frame motion is interpolated by t; t is used as computed, so a value outside 0–1
        // lands before the last position or past the current one.
        hitPos = lastPosA +
                            time * (nowPosA - lastPosA);

        return true;
    }

    /// <summary>
    /// 指定持続時間終了で削除
    /// </summary>
    protected void DestroyOnDuration()
    {
        // Counts down only while Duration is positive and destroys the object once it drops below
        // zero; after that the check stops further decrements.
        if (Duration > 0f)
        {
            Duration -= DRTime.deltaTime[(int)DRTime.Group.PlayerShot];
            if (Duration < 0f)
            {
                UnityEngine.Object.Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// 自傷をしかける
    /// </summary>
    protected void SelfHarmDamage()
    {
        if (GunData == null)
        {
            return;
        }
        // The self-harm amount comes from the shot data's SelfHarm rule applied to the player's
        // maximum HP; zero or less skips damage.
        int damage = GunData.Shot.SelfHarm.Damage(DRPlayerManager.Inst.PlayerHPMax);
        if (0 < damage)
        {
            // When the player manager's TakeDamage returns true, the current wave is logged as the
            // reason of death and as the game-over wave.
            if (DRPlayerManager.Inst.TakeDamage(null, damage, true, DRConstant.AnimType.SkillInfluenceDamage, true, DRConstant.DamageSoundType.DefaultDamage, false))
            {
                DRTemporaryGameData.DRActionLogData.SetReasonOfDeath(DRPhaseManager.Inst.NowWaveData.ID, RequestActionLog.ReasonOFDeath.byShot);
                DRTemporaryGameData.DRActionLogData.SetGameOverWave(DRPhaseManager.Inst.UseWaveRouteData.ID, DRPhaseManager.Inst.NowWaveData.ID);
            }
        }
    }

    #region ヒットしたオブジェクトの通知

    /// <summary>
    /// 敵と触れている時に呼ばれる
    /// </summary>
    /// <param name="enemy"></param>
    public virtual void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit)
    {
        // Each base TriggerEnter overload applies self-harm, so overrides that call the base apply
        // it on every contact they receive.
        SelfHarmDamage();
    }
    /// <summary>
    /// 敵と触れている間随時呼ばれる
    /// </summary>
    /// <param name="enemy"></param>
    public virtual void TriggerStay(DREnemyCtrlBase enemy, bool isCleanHit)
    {
    }
    /// <summary>
    /// 敵が触れていない（離れた）ときに呼ばれる
    /// </summary>
    /// <param name="enemy"></param>
    public virtual void TriggerExit(DREnemyCtrlBase enemy)
    {
    }

    /// <summary>
    /// 敵の飛び道具と触れている時に呼ばれる
    /// </summary>
    /// <param name="shot"></param>
    public virtual void TriggerEnter(DREnemyShotBase shot, bool isCleanHit)
    {
        SelfHarmDamage();
    }
    /// <summary>
    /// 敵の飛び道具と触れている間随時呼ばれる
    /// </summary>
    /// <param name="shot"></param>
    public virtual void TriggerStay(DREnemyShotBase shot, bool isCleanHit)
    {
    }
    /// <summary>
    /// 敵の飛び道具が触れていない（離れた）ときに呼ばれる
    /// </summary>
    /// <param name="shot"></param>
    public virtual void TriggerExit(DREnemyShotBase shot)
    {
    }

    /// <summary>
    /// 敵のバリアに触れている時に呼ばれる
    /// </summary>
    /// <param name="barrier"></param>
    public virtual void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
    {
        SelfHarmDamage();
    }
    /// <summary>
    /// 敵のバリアに触れている間随時呼ばれる
    /// </summary>
    /// <param name="barrier"></param>
    public virtual void TriggerStay(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
    {
    }
    /// <summary>
    /// 敵のバリアが触れていない（離れた）ときに呼ばれる
    /// </summary>
    /// <param name="barrier"></param>
    public virtual void TriggerExit(DREnemyBarrierManager.BarrierObject barrier)
    {
    }

    /// <summary>
    /// Empty hook that subclasses may override.
    /// </summary>
    public virtual void CollisionExecuted()
    {
    }
    #endregion
}
