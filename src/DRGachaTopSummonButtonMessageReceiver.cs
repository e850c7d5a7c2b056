/*
 * Turns summon button presses into named messages, one per gacha kind, each sent from the pressed
 * button through the base BroadcastMessage helper. Every public handler wraps its send in a lambda
 * and hands it to the private Action overload, which runs it at once, so the send happens during
 * the click. The message names match handlers in DRGachaTopTemporaryDataController that record the
 * selected gacha type; the two ticket variants also carry the gacha table so that handler can tell
 * ticket gachas from equipment gachas.
 */
using UnityEngine;

/// <summary>
/// ガチャトップ画面における召喚ボタンのMessageReceiver.
/// </summary>
public class DRGachaTopSummonButtonMessageReceiver : DRUIMonoBehaviour
{
    #region OnClickXXXGachaButton

    /// <summary>
    /// レアガチャ(1回引く)ボタンクリック時のOn関数.
    /// </summary>
    /// <param name="button">ボタンオブジェクト.</param>
    public void _OnClickOnceRareGachaButton(GameObject button)
    {
        // Inside the lambda the call resolves to the base overload taking a GameObject, a name and
        // options, not back to the private Action overload, because its arguments differ.
        BroadcastMessage(
            () =>
            BroadcastMessage(button, "OnClickOnceRareGachaButton",
                             SendMessageOptions.DontRequireReceiver));
    }

    /// <summary>
    /// レアガチャ(継続)ボタンクリック時のOn関数.
    /// </summary>
    /// <param name="button">ボタンオブジェクト.</param>
    public void _OnClickContinuityRareGachaButton(GameObject button)
    {
        BroadcastMessage(
            () =>
            BroadcastMessage(button, "OnClickContinuityRareGachaButton",
                             SendMessageOptions.DontRequireReceiver));
    }

    /// <summary>
    /// フレンドガチャ(1回引く)ボタンクリック時のOn関数.
    /// </summary>
    /// <param name="button">ボタンオブジェクト.</param>
    public void _OnClickOnceFriendGachaButton(GameObject button)
    {
        BroadcastMessage(
            () =>
            BroadcastMessage(button, "OnClickOnceFriendGachaButton",
                             SendMessageOptions.DontRequireReceiver));
    }

    /// <summary>
    /// フレンドガチャ(継続)ボタンクリック時のOn関数.
    /// </summary>
    /// <param name="button">ボタンオブジェクト.</param>
    public void _OnClickContinuityFriendGachaButton(GameObject button)
    {
        BroadcastMessage(
            () =>
            BroadcastMessage(button, "OnClickContinuityFriendGachaButton",
                             SendMessageOptions.DontRequireReceiver));
    }

    /// <summary>
    /// フレンドガチャ(HIGH)ボタンクリック時のOn関数.
    /// </summary>
    /// <param name="button">ボタンオブジェクト.</param>
    public void _OnClickHighFriendGachaButton(GameObject button)
    {
        BroadcastMessage(
            () =>
            BroadcastMessage(button, "OnClickHighFriendGachaButton",
                             SendMessageOptions.DontRequireReceiver));
    }

    /// <summary>
    /// チケットガチャボタンクリック時のOn関数.
    /// </summary>
    /// <param name="button">ボタンオブジェクト.</param>
    /// <param name="data">ガチャテーブルデータ.</param>
    public void _OnClickTicketGachaButton(GameObject button, DRData.DRDataGachaTable data)
    {
        // data rides along as the message argument; DRGachaTopTicketGachaListNodeController
        // supplies it from the table its row was initialized with.
        BroadcastMessage(
            () =>
            BroadcastMessage(button, "OnClickTicketGachaButton", data,
                             SendMessageOptions.DontRequireReceiver));
    }

    /// <summary>
    /// チケットガチャ継続ボタンクリック時のOn関数.
    /// </summary>
    /// <param name="button">ボタンオブジェクト.</param>
    /// <param name="data">ガチャテーブルデータ.</param>
    public void _OnClickContinuityTicketGachaButton(GameObject button, DRData.DRDataGachaTable data)
    {
        BroadcastMessage(
            () =>
            BroadcastMessage(button, "OnClickContinuityTicketGachaButton", data,
                             SendMessageOptions.DontRequireReceiver));
    }

    #endregion
    
    #region  PrivateFunction
    
    /// <summary>
    /// ブロードキャスト用デリゲート呼び出しメソッド.
    /// </summary>
    /// <param name="func">ブロードキャスト用デリゲート.</param>
    private void BroadcastMessage(System.Action func)
    {
        // Runs the delegate synchronously and exactly once; a null func would throw here.
        func();
    }
    
    #endregion
}
