/*
 * Slides the player's local position straight back along z to -14 at a fixed speed. Time comes
 * from real time while the enemy counter runs and from the enemy time scale otherwise. When the
 * move completes, the command pops itself from the player and then invokes the optional finish
 * callback.
 */
using UnityEngine;
using System;

/// <summary>
/// プレイヤーがヒットポイントが0になった際に使用するコマンド
/// 指定したポジションへType.Linearで指定した秒数かけて移動します
/// </summary>
public class DRPlayerDeadCmd : DRPlayerCmdBase {
    public bool CanMovePosition { get; protected set; }
    public bool Arrived { get; protected set; }
    public Vector3 From { get; protected set; }
    public Vector3 To { get; protected set; }
    public float Speed { get; protected set; }
    public Action CallWhenFinished { get; protected set; }
    public float MovedTime { get; protected set; }
    public float SecendForReachTargetPos { get; protected set; }

    public override void OnStartCmd(DRCharacterCtrlBase ctrl) {
        base.OnStartCmd(ctrl);
        // Starts from the current local position at speed 8, with no finish callback.
        Setting(8f, PlayerCtrl.transform.localPosition, null);
    }

    protected override void Update() {
        base.Update();

        if (CanMovePosition == false) {
            return;
        }

        // The elapsed time drives Move, which blends linearly from From to To.
        MovedTime += (DREnemyManager.Inst.IsRunningCounter ? Time.deltaTime : DRTime.deltaTime[(int)TimeScaleType.Enemy]);

        Move();

        // The command is popped before the callback runs.
        if (Arrived) {
            PlayerCtrl.PopCmd();
            if (CallWhenFinished != null)
                CallWhenFinished();
        }
    }

    protected override void OnDisable() {
        base.OnDisable();
        // Stops further movement once disabled; Setting turns it back on.
        CanMovePosition = false;
    }

    public void Setting(float speed, Vector3 from, Action callWhenFinished) {
        From = from;
        To = new Vector3(from.x, from.y, -14f);
        Speed = speed;
        CallWhenFinished = callWhenFinished;

        float distance = Vector3.Distance(From, To);
        // Travel time is distance over speed. Example: from z -7 to -14 the distance is 7, so at
        // speed 8 it takes 0.875 seconds.
        SecendForReachTargetPos = (distance / speed);
        MovedTime = 0.0f;
        Arrived = false;
        CanMovePosition = true;

        PlayerCtrl.AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.SkillInfluenceDamage, true, -1f);
    }

    protected void Move() {
        // The fraction is capped at 1, so the player stops exactly at To and Arrived is set.
        float movedPercent = MovedTime / SecendForReachTargetPos;

        if (movedPercent >= 1.0f) {
            movedPercent = 1.0f;
            Arrived = true;
        }

        PlayerCtrl.gameObject.transform.localPosition = Vector3.Lerp(From, To, movedPercent);
    }
};
