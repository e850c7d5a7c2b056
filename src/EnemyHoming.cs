/*
 * Turns an enemy shot toward the active player a little each update during a limited homing
 * window. Update advances a timer and, while IsHoming holds, re-acquires the target whenever the
 * active player changes. It then slerps the shot's rotation toward the target's collision position
 * plus a random sideways offset. Rotation is skipped outside the active phase, during flying
 * attacks, static skills or paused active time; when the target is no longer the active player,
 * the shot aims at a fixed point.
 */
using System;
using UnityEngine;

using DRData;

/// <summary>
/// 敵弾ホーミング処理クラス
/// </summary>
public class EnemyHoming
{
    /// <summary>
    /// The fallback aim point, used whenever the tracked player is missing or no longer the active
    /// player.
    /// </summary>
    private static readonly UnityEngine.Vector3 NoLockTargetPosition = new UnityEngine.Vector3(0f, 0f, -18f);

    private Vector3 TargetCollisionPosition
    {
        get
        {
            return (this.TargetPlayer == null || this.TargetPlayer != DRPlayerManager.Inst.ActivePlayerCtrl)
                ? NoLockTargetPosition
                : this.TargetPlayer.CollisionPosition + ImpactOffset;
        }
    }

    private DRPlayerCtrl TargetPlayer;
    private Transform TargetTransform;

    private DREnemyShotBase EnemyShot;

    private Vector3 ImpactOffset = Vector3.zero;

    private float DeltaTime = 0;

    private float Timer = 0;
    private float TimerMax = 1f;

    private bool IsCanUpdate
    {
        get
        {
            // Rotation is allowed only in the Active phase with a target that is not
            // flying-attacking, while no static enemy skill is in use and active time is not
            // paused.
            return !(DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active
                || this.TargetPlayer == null
                || this.TargetPlayer.IsFlyingAttack
                || DREnemyManager.Inst.IsUseStaticSkill
                || DRPlayerManager.Inst.PauseActiveTime);
        }
    }

    private bool IsHoming
    {
        // A HomingTime of 0 means homing has no time limit; otherwise it stops once Timer reaches
        // it. Homing also stops for good once the shot's local Z falls to -4 or below.
        get { return this.EnemyShot.MyTransform != null && (TimerMax == 0f || this.Timer < this.TimerMax) && this.EnemyShot.MyTransform.localPosition.z > -4f; }
    }

    public EnemyHoming(DRData.DRDataShot dataShot, DREnemyShotBase enemyShot)
    {
        this.EnemyShot = enemyShot;
        this.TimerMax = dataShot.HomingTime;
    }

    public void Update(float deltaTime)
    {
        this.DeltaTime = deltaTime;
        // The timer advances even on updates where rotation is suppressed, so paused time still
        // counts against HomingTime.
        this.Timer += this.DeltaTime;

        if (this.IsHoming == false) return;
        UpdateHomingTargetTransform();
        CalclateDirection();
    }

    private void UpdateHomingTargetTransform()
    {
        // The target, and with it the random offset, is only re-picked when the active player
        // changes.
        if (this.TargetPlayer != null && this.TargetPlayer == DRPlayerManager.Inst.ActivePlayerCtrl)
        {
            return;
        }
        SetTargetTransform();
    }

    private void SetTargetTransform()
    {
        this.TargetPlayer = DRPlayerManager.Inst.ActivePlayerCtrl;
        this.TargetTransform = null;

        if (this.TargetPlayer == null) return;

        float sphereSphereRadius = TargetPlayer.SphereRadius;
        this.TargetTransform = TargetPlayer.MyTransform;
        // The offset is only along X, within plus or minus the player's sphere radius; a radius of
        // 0.5 gives an offset between -0.5 and 0.5.
        this.ImpactOffset = new UnityEngine.Vector3(UnityEngine.Random.Range(-sphereSphereRadius, sphereSphereRadius), 0, 0);
    }

    private void CalclateDirection()
    {
        if (this.IsCanUpdate == false) return;
        UpdateRotation(TargetCollisionPosition);
    }

    /// <summary>
    /// Update the Shot's orientation.
    /// </summary>
    /// <param name="TargetPosition">Then position of the target.</param>
    private void UpdateRotation(Vector3 TargetPosition)
    {
        // Each call turns a fixed tenth of the way toward the target, independent of deltaTime, so
        // the turn rate depends on how often Update is called.
        this.EnemyShot.MyTransform.rotation = Quaternion.Slerp(
                this.EnemyShot.MyTransform.rotation,
                Quaternion.LookRotation(TargetPosition - this.EnemyShot.MyTransform.localPosition),
                0.1f);
    }
}
