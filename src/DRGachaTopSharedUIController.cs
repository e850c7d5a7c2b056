using UnityEngine;

/// <summary>
/// ガチャトップの共有UIを制御するクラス.
/// </summary>
public class DRGachaTopSharedUIController : DRUIMonoBehaviour
{
    /// <summary>
    /// シーン終了時呼び出し開始メソッド.
    /// </summary>
    private void OnFinishScene()
    {
        // Re-enables the upper shared UI data refresh that was turned off when gacha communication
        // started.
        DRSharedUIUtility.SetIsUpdateUpsideData(true);
    }

    /// <summary>
    /// ガチャ通信開始時呼び出し.
    /// </summary>
    private void OnStartGachaCommunication()
    {
        // Stops the upper shared UI from refreshing its data while the draw request is in flight,
        // until the scene finishes.
        DRSharedUIUtility.SetIsUpdateUpsideData(false);
    }

    /// <summary>
    /// ガチャ通信成功呼び出し.
    /// </summary>
    private void OnSuccessGachaCommunication()
    {
        // A successful draw can change what the gacha badge should show, so it is refreshed right
        // away.
        DRSharedUIUtility.ChangeGachaBadge();
    }
}
