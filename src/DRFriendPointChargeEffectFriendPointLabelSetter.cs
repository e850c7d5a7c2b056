/*
 * Drives the friend point label during the charge effect. Between the effect start and end
 * messages it shows the pre-request total plus the amount charged so far. At the end it shows the
 * stored FriendPoints total.
 */
using UnityEngine;

/// <summary>
/// $チャージ演出時のフレンドポイントラベルの適用を行うクラス
/// </summary>
public class DRFriendPointChargeEffectFriendPointLabelSetter : DRObserverSyncComponentBase<UILabel> 
{
    private bool isUpdate;
    private int currentChargedFriendPoint;

    private void OnModifiedFriendPointChargeData(DRFriendPointChargeObserver.Data data)
    {
        if( isUpdate == false) return;
        //通信前の値 + (演出開始時のチャージ量 - 現在のチャージ量)
        int point = data.PreCommunicationFriendPoint + (currentChargedFriendPoint - data.ChargedPoint);
        // With a pre-request total of 100, 50 charged at effect start and ChargedPoint now 30, the
        // label shows 100 + (50 - 30) = 120.
        refContent.text = point.ToString();
    }

    /// <summary>
    /// $チャージ演出が開始した時
    /// </summary>
    private void OnStartFriendPointChargeEffect(DRFriendPointChargeObserver.Data data)
    {
        isUpdate = true;
        currentChargedFriendPoint = data.ChargedPoint;
    }

    /// <summary>
    /// $チャージ演出が終了した時
    /// </summary>
    private void OnEndFriendPointChargeEffect()
    {
        isUpdate = false;
        refContent.text = DRData.DRDataManager.Instance.EconomyManager.FriendPoints.ToString();
    }
}
