/*
 * Turns the attacking player through one full turn around the vertical axis while the slash plays.
 * Start swings the player back 90 degrees, and Update spins it a further 180 degrees over HitTime.
 * Once the spin reaches 270 degrees, or when the object is destroyed early, turnUnitForward snaps
 * the remaining angle so the player ends facing the way it started. Timing, hit handling and
 * self-destruction follow DRPlayerSlashShot.
 */
using System;
using UnityEngine;

public class DRPlayerSpinSlashShot : DRPlayerSlashShot
{
    /// <summary>回転開始時の初回回転角度.</summary>
    private const float FirstRotationAngle = 90f;
    /// <summary>回転中の最大回転角度.</summary>
    private const float MaxRotationAngle = 270f;
    /// <summary>回転終了までの最終回転角度.</summary>
    private const float FinalRotationAngle = 360f;
    /// <summary>現在の回転角度.</summary>
    private float CurrentRotationAngle = FirstRotationAngle;

    protected override void Start()
    {
        base.Start();

        // キャラクター後方回転
        Ctrl.MyTransform.RotateAround(Ctrl.MyTransform.position, new Vector3(0f, 1f, 0f), -CurrentRotationAngle);
    }

    protected override void Update()
    {
        // base.Update is not called; the parent's timer, following and phase checks are repeated
        // here so that rotateUnit can run right after the position follow.
        float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];

        //ヒットタイムのカウント
        HitTimer += deltaTime;

        //ヒットタイムの時間を超えたら
        if (HitTimer >= HitTime)
        {
            if (!IsEnd)
            {
                IsCollision = true;
                IsEnd = true;
            }
            else
            {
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
            _myTransform.localPosition = DRBattleUtility.Inst.DummyObj.transform.localPosition;
        }
        else
        {
            if (Ctrl != null)
            {
                _myTransform.localPosition = Ctrl.MyTransform.localPosition;

                // バージョルンの移動中は回転させる
                this.rotateUnit(deltaTime);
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
                // An early destroy here still completes the turn, because OnDestroy calls
                // turnUnitForward.
                Destroy(gameObject);
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Snaps the player to the full 360 degrees, so it faces forward again however far the spin
        // had progressed.
        this.turnUnitForward();
    }

    public override void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit)
    {
        base.TriggerEnter(enemy, isCleanHit);
    }

    public override void TriggerEnter(DREnemyShotBase enemyShot, bool isCleanHit)
    {
        base.TriggerEnter(enemyShot, isCleanHit);
    }

    public override void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
    {
        base.TriggerEnter(barrier, isCleanHit);
    }

    public override void CollisionExecuted()
    {
        base.CollisionExecuted();
    }

    /// <summary>
    /// バージョルンの回転処理.
    /// </summary>
    private void rotateUnit(float deltaTime)
    {
        if (this.Ctrl == null)
        {
            return;
        }

        if (this.CurrentRotationAngle < MaxRotationAngle)
        {
            // Rotates at 180/HitTime = 1200 degrees per second, so the 180 degrees from 90 to 270
            // take HitTime. For example, a delta of 0.05 gives 60 degrees, and the step is capped
            // at whatever remains below 270.
            float rotate = 180f * deltaTime / HitTime;
            rotate = Math.Min(rotate, MaxRotationAngle - this.CurrentRotationAngle);
            this.CurrentRotationAngle += rotate;
            this.Ctrl.MyTransform.RotateAround(this.Ctrl.MyTransform.position, new Vector3(0f, 1f, 0f), -rotate);
        }
        else
        {
            // Once 270 is reached, the next Update finishes the turn in a single step.
            this.turnUnitForward();
        }
    }

    /// <summary>
    /// 最終回転角度まで回転させて正面へ向き直す.
    /// </summary>
    private void turnUnitForward()
    {
        if (this.Ctrl == null)
        {
            return;
        }

        if (this.CurrentRotationAngle < FinalRotationAngle)
        {
            // For example, at 270 this applies the last 90 degrees; if the slash is destroyed at
            // 200, it applies 160 at once.
            float rotate = FinalRotationAngle - this.CurrentRotationAngle;
            this.CurrentRotationAngle = FinalRotationAngle;
            this.Ctrl.MyTransform.RotateAround(this.Ctrl.MyTransform.position, new Vector3(0f, 1f, 0f), -rotate);
        }
    }
}
