/*
 * Turns fade collision on when the charge request succeeds and off when the effect ends, so it
 * covers the 0.3-second wait and the whole effect.
 */
using UnityEngine;

/// <summary>
/// $チャージ演出時のシーン間移動を一時的に操作不可にするクラス
/// </summary>
public class DRFriendPointChargeEffectSceneChangeEnableSetter : MonoBehaviour 
{
    private void OnSuccessFriendPointChargeCommunication()
    {
        DRFadeUtility.SetEnableFadeCollision(true);
    }
    private void OnEndFriendPointChargeEffect()
    {
        DRFadeUtility.SetEnableFadeCollision(false);
    }
}
