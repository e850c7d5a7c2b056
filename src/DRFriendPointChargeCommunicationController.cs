/*
 * Starts the friend point charge request and turns its success into effect messages. It records
 * the current friend point total into the observed charge data before calling comm.Init. On
 * success it broadcasts OnSuccessFriendPointChargeCommunication. After 0.3 seconds it broadcasts
 * OnStartFriendPointChargeEffect, carrying the data stored at request time.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// フレンドポイントチャージボタン押下時の『サーバー通信』を行うクラス
/// </summary>
public class DRFriendPointChargeCommunicationController : DRUIMonoBehaviour 
{
    [SerializeField]
    private DRFriendPointChargeObserver refObserver;
    private const float EffectWait = 0.3f;
    private object preCommunicationContent;

    /// <summary>
    /// $チャージ通信を開始
    /// </summary>
    private void OnStartFriendPointChargeCommunication()
    {
        var comm = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserFriendPointCharge, false, false) as DRPutUserFriendPointChargeNetworkCtrl;
        var evnt = new DRNetworkEventDefault();
        evnt.OnSuccess = OnSuccess;
        var content = refObserver.Content;
        content.PreCommunication(DRData.DRDataManager.Instance.EconomyManager.FriendPoints);
        // Kept so that the delayed start message carries the data prepared here, including the
        // total recorded before the request.
        preCommunicationContent = content;

        comm.Init(evnt);
        Log("StartCommunication FP = " + DRData.DRDataManager.Instance.EconomyManager.FriendPoints);
    }

    /// <summary>
    /// $通信成功のコールバック
    /// </summary>
    private void OnSuccess( )
    {
        Log("OnSuccess FP = " + DRData.DRDataManager.Instance.EconomyManager.FriendPoints);
        BroadcastMessage( gameObject, "OnSuccessFriendPointChargeCommunication", SendMessageOptions.DontRequireReceiver);
        // The EffectWait of 0.3 seconds separates the success message from the start of the
        // effect.
        StartCoroutine( StartEffectCoroutine());
    }

    private IEnumerator StartEffectCoroutine()
    {
        yield return new WaitForSeconds(EffectWait);
        BroadcastMessage( gameObject, "OnStartFriendPointChargeEffect", preCommunicationContent, SendMessageOptions.DontRequireReceiver);
    }
}
