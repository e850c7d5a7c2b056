/*
 * Relays a charge button press as the OnStartFriendPointChargeCommunication message, with the
 * pressed button as target, unless the observed charged amount is 0 or less.
 */
using UnityEngine;

/// <summary>
/// フレンドポイントチャージボタンのイベントを受け取るクラス
/// </summary>
public class DRFriendPointChargeButtonReceiver : DRUIMonoBehaviour 
{
    [SerializeField]
    private DRFriendPointChargeObserver refObserver;
    public void _OnStartFriendPointChargeEffect(GameObject button)
    {
        if (refObserver.Content.ChargedPoint <= 0) return;
        BroadcastMessage( button, "OnStartFriendPointChargeCommunication", SendMessageOptions.DontRequireReceiver);
    }
}
