/*
 * Unit-drop variant of the drop animation. During the wait it drifts up 0.6 units on each update,
 * then steps toward the target. On arrival it plays the unit sound and broadcasts OnArriveUnitUI
 * with the target position to the owner's hierarchy.
 */
using UnityEngine;

/// <summary>
/// バトル中に出てくるユニットUIの管理
/// </summary>
public class DRUIDropUnitCtrl : DRUIDropItemCtrl
{

    protected override void WaitAction()
    {
        gameObject.transform.localPosition += Vector3.up * 0.6f;
    }

    /// <summary>
    /// データがある場合の挙動
    ///
    /// </summary>
    protected override void MoveAction()
    {
        //チケットの挙動
        Vector3 _ToVector = GetUnitTarget2DPos - gameObject.transform.localPosition;
        gameObject.transform.localPosition += _ToVector.normalized * Accele;
    }

    protected override void OnFinish(UITweener t)
    {
        base.OnFinish(t);

        if (Owner == null)
        {
            return;
        }

        SysGame.Sound.PlaySE("SE_UI_Unit");

        Owner.gameObject.BroadcastMessage("OnArriveUnitUI", GetUnitTarget2DPos, SendMessageOptions.DontRequireReceiver);
    }
}
