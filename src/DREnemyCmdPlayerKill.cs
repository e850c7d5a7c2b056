/*
 * Enemy command that, on start, plays one of two randomly chosen animations with a random speed
 * delay and otherwise adds nothing to the base update.
 */
using System;
using UnityEngine;

public class DREnemyCmdPlayerKill : DREnemyCmdBase
{
    public DREnemyCmdPlayerKill()
    {

    }

    public override void OnStartCmd(DRCharacterCtrlBase ctrl)
    {
        base.OnStartCmd(ctrl);

        int rand = UnityEngine.Random.Range(38, 40);
        EnemyCtrl.AnimCtrl.PlayAnim((DRConstant.AnimType)rand, true);

        // ランダムでアニメーションスピードをずらす(サボり対策)
        EnemyCtrl.AnimCtrl.StartDelayAnimSpeed(UnityEngine.Random.Range(0.0f, 2.0f));
    }

    protected override void Update()
    {
        base.Update();
    }
}
