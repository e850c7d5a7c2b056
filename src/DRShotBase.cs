/*
 * Base MonoBehaviour for all shots: Awake caches the transform, game object, instance ID and
 * battle parameters, and Update destroys the shot once its local Z leaves the battle field.
 * Helpers build default and damage-type hit effects from the recycle pool and shake the 3D camera.
 * The nested Speed class integrates acceleration into a clamped speed. The nested EllipseShot
 * class advances a shot along an ellipse whose centre travels forward and can follow the shooter.
 */
using UnityEngine;

using DRData;

public abstract class DRShotBase : MonoBehaviour
{
    /// <summary>弾データ</summary>
    protected DRDataGun GunData = null;

    /// <summary>弾データ</summary>
    public DRDataGun UseGunData { get { return this.GunData; } }

    /// <summary>当たり判定のオフセット</summary>
    public Vector3 CollisionOffset { get; protected set; }
    /// <summary>当たり判定の大きさ（球の半径）</summary>
    public float ShotRadius { get; protected set; }
    /// <summary>当たり判定をした弾かどうか</summary>
    public bool IsCollision { get; protected set; }

    /// <summary>弾のTransform</summary>
    protected Transform _myTransform;
    /// <summary>弾のTransform</summary>
    public Transform MyTransform { get { return this._myTransform; } }
    /// <summary>ヒットエフェクト情報</summary>
    protected DRRecycleEffect _hitBlastEffect = null;

    /// <summary>弾のGameObject</summary>
    private GameObject _myGameObject = null;

    /// <summary>
    /// アクティブかどうか
    /// </summary>
    public bool IsActiveSelf
    {
        // Valid only after Awake has cached the game object.
        get { return this._myGameObject.activeSelf; }
    }

    /// <summary>弾のインスタンスID</summary>
    public int MyInstanceID { get; private set; }

    /// <summary>
    /// 3D表示弾かどうか
    /// </summary>
    public bool Is3DShot
    {
        get
        {
            // Returns false while no gun data has been assigned.
            return
                this.GunData != null ? this.GunData.Is3DShot
                : false;
        }
    }

    /// <summary>BattleParameters</summary>
    protected DRData.BattleParameters _battleParams;

    /// <summary>
    /// Avatar styleがAvatar のプレハブが生成された場合、その格納場所.
    /// </summary>
    protected GameObject Avatar;

    protected virtual void Awake()
    {
        this._myTransform = this.transform;
        this._myGameObject = this.gameObject;
        // The cached instance ID is what subclasses pass to IsNowFrameHitTarget when filtering
        // repeat hits.
        MyInstanceID = this._myGameObject.GetInstanceID();
        _battleParams = DRData.DRDataManager.Instance.ParameterManager.BattleParameters;

        if (DRBattleUtility.IsShotViewerMode == true)
        {
            // In shot viewer mode the shot starts with the dummy object's local rotation.
            this._myTransform.rotation = DRBattleUtility.Inst.DummyObj.transform.localRotation;
        }
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnDestroy()
    {
        if (this.Avatar != null)
        {
            Destroy(this.Avatar);
        }
    }

    public virtual void Init(DRCharacterCtrlBase ctrl, DRData.DRDataGun gunData)
    {
        // A no-op here; shots that need a controller and gun data override it.
        return;
    }

    protected virtual void Update()
    {
        //生存範囲を超えた時消滅させる
        if (this.IsCanDestroy())
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// シェイプの大きさを取得する。
    /// </summary>
    /// <returns>シェイプの大きさ</returns>
    public virtual float GetShotSize()
    {
        // Uses the shot data's collision radius; subclasses may override it, and DRPlayerSlashShot
        // feeds the result to ConvShotSize.
        return this.GunData.Shot.CollisionRadius;
    }

    /// <summary>
    /// 破棄する時かどうか
    /// </summary>
    /// <returns>破棄するならtrue</returns>
    protected virtual bool IsCanDestroy()
    {
        float posZ = this._myTransform.localPosition.z;

        // Destroys only on Z; X and Y are not range-checked.
        return posZ < DRConstant.BattleFieldMinZ || DRConstant.BattleFieldMaxZ < posZ;
    }

    /// <summary>
    /// デフォルトのヒットエフェクトを生成する。
    /// </summary>
    /// <param name="effectPosition">エフェクトを出す座標</param>
    /// <param name="color">エフェクトの色</param>
    /// <param name="isInvalid">無効排除のエフェクトを生成するか</param>
    /// <returns>ヒットエフェクト。設定による生成スキップを行った場合はnull</returns>
    protected GameObject CreateDefaultHitBlastEffect(Vector3 effectPosition, Color color, bool isInvalid = false)
    {
        // Returns null when the effect-reduction option disables creation, so callers must accept
        // a null result.
        if (!DRBattleUtility.Inst.IsCreateEffectFromReductionOption)
        {
            // 設定により生成をしない
            return null;
        }

        // Effects beyond Z 16 are culled when their viewport X is outside 0 to 1 or their viewport
        // Y is above 1; a Y below 0 is not checked.
        if (effectPosition.z > 16f)
        {
            // 一定以上Z軸値位置のエフェクトは、射影空間外であればスキップ
            Vector3 viewportPos = DRPhaseManager.Inst.Ref3DCamera.WorldToViewportPoint(effectPosition);
            if (viewportPos.x < 0f || viewportPos.x > 1f || viewportPos.y > 1f)
            {
                return null;
            }
        }

        Transform parentEffectTransform = DRBattleUtility.Inst.RefShotHitParentTrans;
        DRRecycleEffect hitBlastEffect = isInvalid
            ? DRObjectRecycleManager.Inst.GetCommonShotEffect(DRObjectRecycleManager.CommonShotEffectID.HitEffectInvalid)
            : DRObjectRecycleManager.Inst.GetCommonShotEffect(DRObjectRecycleManager.CommonShotEffectID.HitDefaultEffect);

        // Uses the Other time group and a start size of 1, unlike the slash effects, which run on
        // PlayerShot time.
        hitBlastEffect.Setup(DRTime.Group.Other, parentEffectTransform, effectPosition);

        hitBlastEffect.EffectColor = color;
        hitBlastEffect.SetParticleStartSize(1f);
        hitBlastEffect.Play(false);
        return hitBlastEffect.Effect;
    }

    /// <summary>
    /// カメラを振動させる
    /// </summary>
    protected virtual void ShakeCamera()
    {
        // While an All3D camera animation is already playing, no new shake is started.
        if (DRUtility.IsPlayCameraAnimation(DRUtility.SetAnimCameraType.All3D))
        {
            return;
        }
        DRUtility.PlayCameraAnimation(
            DRUtility.SetAnimCameraType.All3D,
            DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.M));
    }

    /// <summary>
    /// ダメージ属性によるヒット時のエフェクトを取得する。
    /// </summary>
    /// <param name="damageElementType">ダメージ属性における効果属性</param>
    /// <param name="isInvalid">無効排除のエフェクトを生成するか</param>
    /// <returns>ヒットエフェクト</returns>
    protected DRRecycleEffect GetHitDamageEffect(DRData.EDamageElementType damageElementType, bool isInvalid)
    {
        if (isInvalid)
        {
            // 無効・軽減状態無限のエフェクトに差し代わる
            return DRObjectRecycleManager.Inst.GetCommonShotEffect(DRObjectRecycleManager.CommonShotEffectID.HitEffectInvalid);
        }

        // 無効・軽減以外の通常効果
        // 各ダメージ属性による弾ヒット時エフェクトを出す
        DRObjectRecycleManager.CommonShotEffectID effectId = DRObjectRecycleManager.CommonShotEffectID.HitDefaultEffect;

        // Damage element types not listed here keep the default hit effect.
        switch (damageElementType)
        {
            case DRData.EDamageElementType.Slash: effectId = DRObjectRecycleManager.CommonShotEffectID.HitSlashEffect; break;
            case DRData.EDamageElementType.Blow: effectId = DRObjectRecycleManager.CommonShotEffectID.HitBlowEffect; break;
            case DRData.EDamageElementType.Piercing: effectId = DRObjectRecycleManager.CommonShotEffectID.HitPiercingEffect; break;
            case DRData.EDamageElementType.Magic: effectId = DRObjectRecycleManager.CommonShotEffectID.HitMagicEffect; break;
            case DRData.EDamageElementType.Explosion: effectId = DRObjectRecycleManager.CommonShotEffectID.HitExplosionEffect; break;
        }

        // ヒット時エフェクトを生成する
        return DRObjectRecycleManager.Inst.GetCommonShotEffect(effectId);
    }

    /// <summary>
    /// 弾スピード算出クラス。
    /// </summary>
    protected class Speed
    {
        /// <summary>
        /// Holds the data's DeltaAcceleration, which changes the acceleration each second, and its
        /// MinSpeed/MaxSpeed bounds.
        /// </summary>
        DRDataShot.DataAcceleration Acceleration;
        float CurrentAcceleration;
        float CurrentSpeed;

        public Speed(DRDataShot dataShot)
        {
            this.Acceleration = dataShot.Acceleration;
            this.CurrentAcceleration = this.Acceleration.Acceleration;
            this.CurrentSpeed = dataShot.Speed;
        }

        public float CurSpeed(float deltaTime)
        {
            float acceleration = this.CurrentAcceleration + this.Acceleration.DeltaAcceleration * deltaTime;
            // Acceleration is clamped to plus or minus 1e6 so the DeltaAcceleration growth stays
            // bounded.
            this.CurrentAcceleration = Mathf.Clamp(acceleration, -1e+06f, 1e+06f);
            this.CurrentSpeed += this.CurrentAcceleration * deltaTime;

            // Only the returned value is clamped; CurrentSpeed itself can run past the bounds. For
            // example, with speed 10, acceleration 2, no DeltaAcceleration and dt 0.5,
            // CurrentSpeed becomes 11, and the result is 11 clamped to the min/max range.
            return Mathf.Clamp(this.CurrentSpeed, this.Acceleration.MinSpeed, this.Acceleration.MaxSpeed);
        }
    }

    /// <summary>
    /// 楕円軌道弾算出クラス。
    /// </summary>
    public class EllipseShot
    {
        DRDataShot.EllipseShot Data;
        float CurAngle;
        Vector3 CurCenter;
        Vector3 TargetCenter;
        Vector3 ShotForward;
        /// <summary>
        /// Set to -1 for clockwise and 1 otherwise; every angle is multiplied by it before Cos/Sin.
        /// </summary>
        int DirectionOfRotation;
        bool IsClockwise;
        UnityEngine.Vector3 CurPosition = UnityEngine.Vector3.zero;
        UnityEngine.Vector3 PrevDirection = UnityEngine.Vector3.zero;
        UnityEngine.Vector3 PrevPosition = UnityEngine.Vector3.zero;

        /// <summary>弾の進行方向と反転させるかどうか</summary>
        public bool DirectionOfBullet { get; private set; }

        Transform ShooterPosition;
        UnityEngine.Vector3 PrevShooterPosition;

        /// <summary>
        /// 弾の進行方向をもとに生成。
        /// </summary>
        public EllipseShot(DRDataShot.EllipseShot data, UnityEngine.Vector3 shotForward, Transform shooterPosition)
        {
            this.Data = data;
            this.CurAngle = data.StartAngle;
            // Angles are in radians (Cos/Sin on StartAngle and the 2π wrap). The centre is either
            // absolute or offset from the shooter's local position, and both CurCenter and
            // TargetCenter start there.
            this.CurCenter = this.TargetCenter = data.IsAbsoluteCenter ? data.Center : shooterPosition.localPosition + data.Center;
            this.IsClockwise = data.IsClockwise;
            this.DirectionOfRotation = this.IsClockwise ? -1 : 1;
            this.ShotForward = shotForward;
            this.DirectionOfBullet = data.DirectionOfBullet;
            this.ShooterPosition = shooterPosition;
            this.PrevShooterPosition = shooterPosition.localPosition;
        }

        /// <summary>
        /// 武器データをもとに生成。
        /// </summary>
        public EllipseShot(DRDataShot.EllipseShot data, UnityEngine.Transform transform, DRDataGun gunData, UnityEngine.Vector3 playerLocalPositionAtBurst, Transform shooterPosition)
        {
            this.Data = data;
            this.CurAngle = data.StartAngle;
            this.CurCenter = this.TargetCenter = data.IsAbsoluteCenter ? data.Center : shooterPosition.localPosition + data.Center;
            this.IsClockwise = data.IsClockwise;
            this.DirectionOfRotation = this.IsClockwise ? -1 : 1;
            // RotationOfFire reads CurCenter, so the centre must be assigned before this line.
            transform.rotation = this.RotationOfFire(gunData, playerLocalPositionAtBurst);
            this.ShotForward = transform.forward;
            this.DirectionOfBullet = data.DirectionOfBullet;
            this.ShooterPosition = shooterPosition;
            this.PrevShooterPosition = shooterPosition.localPosition;
        }

        /// <summary>
        /// 弾の向きを取得。
        /// </summary>
        public UnityEngine.Vector3 Direction()
        {
            // A radial shot points from the ellipse centre outward instead of along its path.
            if (this.Data.IsRadial)
            {
                // 弾が放射状に広がる場合
                return (this.CurPosition - this.CurCenter).normalized;
            }
            else
            {
                UnityEngine.Vector3 direction = (this.CurPosition - this.PrevPosition).normalized;

                // When the shot has not moved (for example right after InitialPosition, where
                // PrevPosition equals CurPosition), the last non-zero direction is reused.
                if (direction == UnityEngine.Vector3.zero)
                {
                    direction = this.PrevDirection;
                }
                else
                {
                    this.PrevDirection = direction;
                }

                return direction;
            }
        }

        /// <summary>
        /// 弾の初期座標取得
        /// </summary>
        public UnityEngine.Vector3 InitialPosition()
        {
            // Call this before Move: Move copies CurPosition into PrevPosition, so without this
            // call the first Direction is measured from the origin.
            float cos = UnityEngine.Mathf.Cos(this.DirectionOfRotation * this.Data.StartAngle);
            float sin = UnityEngine.Mathf.Sin(this.DirectionOfRotation * this.Data.StartAngle);

            float x = this.Data.XAxisLength * cos + this.CurCenter.x;
            float z = this.Data.YAxisLength * sin + this.CurCenter.z;

            this.CurPosition = new UnityEngine.Vector3(x, 0f, z);
            this.PrevPosition = this.CurPosition;
            // The first fallback direction points from the centre toward the start angle; it
            // ignores the axis lengths.
            this.PrevDirection = new UnityEngine.Vector3(cos, 0f, sin);
            return this.CurPosition;
        }

        /// <summary>
        /// 弾の座標計算
        /// </summary>
        /// <param name="deltaDistance">移動する距離</param>
        /// <param name="deltaTime">移動時間</param>
        public UnityEngine.Vector3 Move(float deltaDistance, float deltaTime)
        {
            return this.Move(deltaDistance, deltaTime, this.Data.Speed);
        }

        public UnityEngine.Vector3 Move(float deltaDistance, float deltaTime, float coefficientAlpha, float coefficientBeta)
        {
            // The angular speed becomes Data.Speed * alpha + beta; for example, Speed 2, alpha 1.5
            // and beta 0.5 give 3.5 radians per second.
            return this.Move(deltaDistance, deltaTime, this.Data.Speed * coefficientAlpha + coefficientBeta);
        }

        private UnityEngine.Vector3 Move(float deltaDistance, float deltaTime, float speed)
        {
            // The whole ellipse drifts along ShotForward by deltaDistance each call, while the
            // shot circles around it.
            this.CurCenter += this.ShotForward * deltaDistance;
            this.TargetCenter += this.ShotForward * deltaDistance;

            // 中心を追従させる場合
            if (this.Data.FollowSpeed != 0f && this.ShooterPosition != null)
            {
                var shooterPosition = this.ShooterPosition.localPosition;
                // Follow only runs while the shooter's local Z is at least -7. PrevShooterPosition
                // is not updated below that, so when the shooter returns, all of the displacement
                // since the last sample is added to TargetCenter at once.
                if (-7f <= shooterPosition.z)
                {
                    this.TargetCenter += shooterPosition - this.PrevShooterPosition;
                    this.PrevShooterPosition = shooterPosition;
                    // CurCenter approaches TargetCenter at FollowSpeed units per second instead of
                    // jumping to it.
                    this.CurCenter = Vector3.MoveTowards(this.CurCenter, this.TargetCenter, this.Data.FollowSpeed * deltaTime);
                }
            }
            
            // 角度の計算
            this.CurAngle += speed * deltaTime;

            // Subtracts 2π once, keeping the angle under 2π for positive speeds.
            if (UnityEngine.Mathf.PI * 2f <= this.CurAngle)
            {
                this.CurAngle -= UnityEngine.Mathf.PI * 2f;
            }

            float angle = this.DirectionOfRotation * this.CurAngle;

            // 楕円の計算
            float x = this.Data.XAxisLength * UnityEngine.Mathf.Cos(angle) + this.CurCenter.x;
            float z = this.Data.YAxisLength * UnityEngine.Mathf.Sin(angle) + this.CurCenter.z;
            this.PrevPosition = this.CurPosition;

            this.CurPosition = new UnityEngine.Vector3(x, 0f, z);

            return this.CurPosition;
        }

        /// <summary>
        /// 初期座標計算
        /// </summary>
        public static UnityEngine.Vector3 position(DRData.DRDataShot.EllipseShot data, UnityEngine.Vector3 shooterPosition)
        {
            // Computes the same start position as InitialPosition without building an instance,
            // for a given shooter position.
            UnityEngine.Vector3 center = data.IsAbsoluteCenter ? data.Center : shooterPosition + data.Center;
            float angle = (data.IsClockwise ? -1 : 1) * data.StartAngle;
            float x = data.XAxisLength * UnityEngine.Mathf.Cos(angle) + center.x;
            float z = data.YAxisLength * UnityEngine.Mathf.Sin(angle) + center.z;

            return new UnityEngine.Vector3(x, 0f, z);
        }

        private UnityEngine.Quaternion RotationOfFire(DRData.DRDataGun gunData, UnityEngine.Vector3 playerLocalPositionAtBurst)
        {
            float angle = gunData.Angle;
            UnityEngine.Quaternion rotationLocal = UnityEngine.Quaternion.AngleAxis(angle, UnityEngine.Vector3.up);
            // The base direction faces -Z and is then yawed by the gun's Angle in degrees; with
            // Angle 0 and aim mode None the shot moves along Vector3.back.
            UnityEngine.Quaternion forwardRotation = UnityEngine.Quaternion.LookRotation(UnityEngine.Vector3.back, UnityEngine.Vector3.up) * rotationLocal;
            UnityEngine.Vector3 targetPosition;

            switch (gunData.AimMode)
            {
                case DRData.EAimMode.None:
                    return forwardRotation;
                case DRData.EAimMode.Burst:
                    targetPosition = playerLocalPositionAtBurst;
                    break;
                case DRData.EAimMode.Shot:
                    // Shot mode aims at the active player's current position, so ActivePlayerCtrl
                    // must not be null in this mode.
                    targetPosition = DRPlayerManager.Inst.ActivePlayerCtrl.PlayerObjTrans.localPosition;
                    break;
                case DRData.EAimMode.FixedPoint:
                    targetPosition = gunData.TargetPoint;
                    break;
                default:
                    return forwardRotation;
            }

            // Aimed modes look from the ellipse centre to the target, then apply the same Angle
            // yaw as an offset.
            UnityEngine.Vector3 rotationLocalVector = targetPosition - this.CurCenter;

            return UnityEngine.Quaternion.LookRotation(rotationLocalVector, UnityEngine.Vector3.up) * rotationLocal;
        }
    }
}
