/*
 * Records which kind of gacha the player chose in DRTemporaryGameData.GachaResultData whenever a
 * summon message from DRGachaTopSummonButtonMessageReceiver arrives, and stores the fragment
 * exchange tab selection in GachaTopData. Each handler only overwrites one field and keeps no
 * state of its own.
 */
using UnityEngine;
using DRData;

/// <summary>
/// ガチャトップシーンにおける一時保存データを管理するクラス.
/// </summary>
public class DRGachaTopTemporaryDataController : MonoBehaviour
{
    /// <summary>
    /// レアガチャ(1回引く)ボタンクリック時のOn関数.
    /// </summary>
    private void OnClickOnceRareGachaButton()
    {
        // The last click wins: each press replaces whatever type an earlier press stored.
        DRTemporaryGameData.GachaResultData.SelectGachaType = DRConstant.SelectGachaTypeID.RareGacha;
    }

    /// <summary>
    /// レアガチャ(継続)ボタンクリック時のOn関数.
    /// </summary>
    private void OnClickContinuityRareGachaButton()
    {
        DRTemporaryGameData.GachaResultData.SelectGachaType = DRConstant.SelectGachaTypeID.RareContinuationGacha;
    }

    /// <summary>
    /// フレンドガチャ(1回引く)ボタンクリック時のOn関数.
    /// </summary>
    private void OnClickOnceFriendGachaButton()
    {
        DRTemporaryGameData.GachaResultData.SelectGachaType = DRConstant.SelectGachaTypeID.FriendGacha;
    }

    /// <summary>
    /// フレンドガチャ(継続)ボタンクリック時のOn関数.
    /// </summary>
    private void OnClickContinuityFriendGachaButton()
    {
        DRTemporaryGameData.GachaResultData.SelectGachaType = DRConstant.SelectGachaTypeID.FriendContinuationGacha;
    }

    /// <summary>
    /// フレンドガチャ(HIGH)ボタン時のOn関数.
    /// </summary>
    private void OnClickHighFriendGachaButton()
    {
        DRTemporaryGameData.GachaResultData.SelectGachaType = DRConstant.SelectGachaTypeID.HighFriendGacha;
    }

    /// <summary>
    /// チケットガチャボタンクリック時のOn関数.
    /// </summary>
    /// <param name="data">ガチャテーブルデータ.</param>
    private void OnClickTicketGachaButton(DRDataGachaTable data)
    {
        // Ticket tables map to TicketGacha and equipment tables to EquipmentTicketGacha; any other
        // type logs an ArgumentException and leaves SelectGachaType at its previous value, and a
        // null data throws on this read.
        if (data.Type == EGachaType.Ticket)
        {
            DRTemporaryGameData.GachaResultData.SelectGachaType = DRConstant.SelectGachaTypeID.TicketGacha;
        }
        else if (data.Type == EGachaType.Equipment)
        {
            DRTemporaryGameData.GachaResultData.SelectGachaType = DRConstant.SelectGachaTypeID.EquipmentTicketGacha;
        }
        else
        {
            // Debug.LogException only logs, so the handler returns normally with the gacha type
            // unchanged.
            Debug.LogException(new System.ArgumentException("チケットガチャ・装備チケットガチャ以外のデータが入りました."));
        }
    }

    /// <summary>
    /// チケットガチャ継続ボタンクリック時のOn関数.
    /// </summary>
    /// <param name="data">ガチャテーブルデータ.</param>
    private void OnClickContinuityTicketGachaButton(DRDataGachaTable data)
    {
        // Same mapping as the single draw, using the continuation variants.
        if (data.Type == EGachaType.Ticket)
        {
            DRTemporaryGameData.GachaResultData.SelectGachaType = DRConstant.SelectGachaTypeID.TicketContinuationGacha;
        }
        else if (data.Type == EGachaType.Equipment)
        {
            DRTemporaryGameData.GachaResultData.SelectGachaType = DRConstant.SelectGachaTypeID.EquipmentTicketContinuationGacha;
        }
        else
        {
            Debug.LogException(new System.ArgumentException("チケットガチャ・装備チケットガチャ以外のデータが入りました."));
        }
    }

    /// <summary>
    /// 欠片交換選択変更メッセージ入力用メソッド.
    /// </summary>
    /// <param name="type">変更後のタイプ.</param>
    private void OnModifiedExchangeTabType(EExchangeType type)
    {
        // Stored in GachaTopData, separate from the result data the summon handlers write.
        DRTemporaryGameData.GachaTopData.CurrentFragmentSoulTabType = type;
    }
}
