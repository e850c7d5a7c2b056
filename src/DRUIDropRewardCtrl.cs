/*
 * Reward-drop variant of the drop animation. It stays idle while waiting, then steps toward the
 * target each frame. On arrival it plays the equip sound and broadcasts OnArriveRewardUI with the
 * target position to the owner's hierarchy.
 */
using UnityEngine;

/// <summary>
/// バトル中に出てくるボーナスUIの管理
/// </summary>
public class DRUIDropRewardCtrl : DRUIDropItemCtrl
{

    protected override void WaitAction()
    {
        // 何もしない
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

        SysGame.Sound.PlaySE("SE_UI_Equip");
        Owner.gameObject.BroadcastMessage("OnArriveRewardUI", GetUnitTarget2DPos, SendMessageOptions.DontRequireReceiver);
    }
}
