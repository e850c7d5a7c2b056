/*
 * Pushes GachaGetDemoScene with the long dark fade once an OnSuccessGachaCommunication message
 * reaches this component.
 */
using UnityEngine;

/// <summary>
/// ガチャトップ画面がアウトしていくシーン遷移を担当するクラス.
/// </summary>
public class DRGachaTopSceneTransitioner : DRUIMonoBehaviour
{
    /// <summary>
    /// ガチャ通信に成功した場合のOnSuccess関数.
    /// ガチャの結果シーンに遷移する.
    /// </summary>
    private void OnSuccessGachaCommunication()
    {
        DRSceneTransCtrl.Inst.PushScene(
            "GachaGetDemoScene",
            DRFadeManager.FadeType.DarkFadeLong,
            true,
            false);
    }
}
