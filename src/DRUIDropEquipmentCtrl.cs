/*
 * Equipment-drop variant of the drop animation. It stays still during the wait period, then moves
 * toward the target by a fixed step each frame. On arrival it plays the equip sound and broadcasts
 * OnArriveEquipUI with the target position to the owner's hierarchy.
 */
using UnityEngine;

/// <summary>
/// バトル中に出てくる装備ドロップUIの管理
/// </summary>
public class DRUIDropEquipmentCtrl : DRUIDropItemCtrl
{
    protected override void WaitAction()
    {
        // 何もしない
    }

    /// <summary>
    /// データがある場合の挙動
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

        Owner.gameObject.BroadcastMessage("OnArriveEquipUI", GetUnitTarget2DPos, SendMessageOptions.DontRequireReceiver);
    }
}
