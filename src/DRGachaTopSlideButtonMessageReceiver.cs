/*
 * Relays presses of the slide arrows as OnClickTabSlideRightButton and OnClickTabSlideLeftButton
 * messages, which DRGachaTopTabManager handles by moving one tab forward or back.
 */
using UnityEngine;

/// <summary>
/// ガチャトップシーンにおける横スライドボタンのメッセージReceiver.
/// </summary>
public class DRGachaTopSlideButtonMessageReceiver : DRUIMonoBehaviour
{
    /// <summary>
    /// ガチャスワイプ用右側ボタンクリック時のOn関数.
    /// </summary>
    /// <param name="button">ボタンオブジェクト.</param>
    private void _OnClickTabSlideRightButton(GameObject button)
    {
        // DontRequireReceiver is passed so nothing fails when no component handles the message.
        BroadcastMessage(button, "OnClickTabSlideRightButton", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// ガチャスワイプ用左側ボタンクリック時のOn関数.
    /// </summary>
    /// <param name="button">ボタンオブジェクト.</param>
    private void _OnClickTabSlideLeftButton(GameObject button)
    {
        BroadcastMessage(button, "OnClickTabSlideLeftButton", SendMessageOptions.DontRequireReceiver);
    }
}
