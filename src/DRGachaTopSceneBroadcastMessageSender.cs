using UnityEngine;

/// <summary>
/// ガチャトップシーンのMessage送信用クラス.
/// </summary>
public class DRGachaTopSceneBroadcastMessageSender : DRUIMonoBehaviour
{
    /// <summary>
    /// ボタンを押した際のスワイプ停止用メソッド.
    /// </summary>
    /// <param name="button">ボタンオブジェクト.</param>
    public void _OnStopSwipeCheck(GameObject button)
    {
        // Broadcasts from the pressed button itself, so only components on that button and its
        // children receive the stop; a missing receiver is not an error.
        BroadcastMessage(button, "OnStopSwipeCheck", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// ボタンを押した際のスワイプ再開用メソッド.
    /// </summary>
    /// <param name="button">ボタンオブジェクト.</param>
    public void _OnStartSwipeCheck(GameObject button)
    {
        // Counterpart of the stop message; the same receivers must get both, or swiping stays
        // disabled after the press.
        BroadcastMessage(button, "OnStartSwipeCheck", SendMessageOptions.DontRequireReceiver);
    }
}
