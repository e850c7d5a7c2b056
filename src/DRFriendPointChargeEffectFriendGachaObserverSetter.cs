/*
 * When the charge effect ends, calls Set on its DRFriendGachaTableObserverSetter content, so that
 * table is applied after the effect.
 */
using UnityEngine;

/// <summary>
/// $チャージ演出時のフレンドガチャテーブル情報の適用を行うクラス
/// </summary>
public class DRFriendPointChargeEffectFriendGachaObserverSetter : DRObserverSyncComponentBase<DRFriendGachaTableObserverSetter> 
{
    private void OnEndFriendPointChargeEffect()
    {
        refContent.Set();
    }
}
