/*
 * Refreshes the gacha header badge through DRSharedUIUtility.ChangeGachaBadge once the charge
 * effect ends.
 */
using UnityEngine;

/// <summary>
/// ガチャヘッダバッジ描画を行うクラス
/// </summary>
public class DRFriendPointChargeEffectHeaderBadgeSetter : MonoBehaviour 
{
    private void OnEndFriendPointChargeEffect()
    {
        DRSharedUIUtility.ChangeGachaBadge();
    }
}
