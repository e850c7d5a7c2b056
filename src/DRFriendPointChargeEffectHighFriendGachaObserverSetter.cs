/*
 * When the charge effect ends, calls Set on its DRHighFriendGachaTableObserverSetter content, so
 * that table is applied after the effect.
 */
using UnityEngine;

/// <summary>
/// $チャージ演出時のハイフレンドガチャテーブル情報の適用を行うクラス
/// </summary>
public class DRFriendPointChargeEffectHighFriendGachaObserverSetter : DRObserverSyncComponentBase<DRHighFriendGachaTableObserverSetter> 
{
    private void OnEndFriendPointChargeEffect()
    {
        refContent.Set();
    }
}
