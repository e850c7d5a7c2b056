/*
 * Three gacha table listeners for ticket gachas: one toggles a GameObject by the table's IsNew
 * flag, one shows how many tickets of the table's cost type are owned, and one shows or hides the
 * ticket expiry.
 */
using UnityEngine;

public class DRGachaTableTicketActiveSetterFromIsNew : DRObserverSyncComponentBase<GameObject>
{
    #region フィールド
    /// <summary>isNewの値にあわせてActiveを設定するかどうか</summary>
    [SerializeField]
    bool isNewOnActive;
    #endregion // フィールド

    #region メッセージ
    #region データ更新
    /// <summary>ガチャテーブルデータ更新通知</summary>
    void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
    {
        // The object is active when IsNew matches the Inspector flag: true shows it on new tables,
        // false shows it on tables that are not new.
        refContent.SetActive(isNewOnActive == data.IsNew);
    }
    #endregion // データ更新
    #endregion // メッセージ
}

public class DRGachaTableTicketAmountLabelSetter : DRObserverSyncComponentBase<UILabel>
{
    #region メッセージ
    #region データ更新
    /// <summary>ガチャテーブルデータ更新通知</summary>
    void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
    {
        // Only Ticket and Equipment tables are accepted; any other type logs an exception with
        // this object as context and leaves the label unchanged.
        if (data.Type != DRData.EGachaType.Ticket &&
            data.Type != DRData.EGachaType.Equipment) { Debug.LogException(new System.ArgumentException("チケットガチャ以外のデータが入りました."), gameObject); return; }

        var ticketType = data.CostPerDrawAsRewardTicket.Ticket.Type;
        // The owned amount is capped by CheckValueCountStop and padded with D3 to at least three
        // digits, so 7 shows as 007.
        refContent.text = Localization.Format("Gacha_Ticket_PossessionCount", DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.Ticket,DRData.DRDataManager.Instance.EconomyManager.GetTicketOwned((int)ticketType, false).Amount).ToString("D3"));
    }
    #endregion // データ更新
    #endregion // メッセージ
}

public class DRGachaTableTicketLimitTimeLabelSetter : DRObserverSyncComponentBase<UILabel>
{
    #region メッセージ
    #region データ更新
    /// <summary>ガチャテーブルデータ更新通知</summary>
    void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
    {
        if (data.Type != DRData.EGachaType.Ticket &&
            data.Type != DRData.EGachaType.Equipment) { Debug.LogException(new System.ArgumentException("チケットガチャ以外のデータが入りました."), gameObject); return; }

        var ticket = data.CostPerDrawAsRewardTicket;
        // A ticket without an expiry hides the label; otherwise the label is shown with the expiry
        // as month/day hour:minute.
        if (ticket.Ticket.Expiry != null)
        {
            var endDate = ticket.Ticket.Expiry.Value;
            refContent.gameObject.SetActive(true);
            refContent.text = Localization.Format("Gacha_Ticket_Limit", endDate.ToString("MM/dd HH:mm"));
        }
        else
        {
            refContent.gameObject.SetActive(false);
        }
    }
    #endregion // データ更新
    #endregion // メッセージ
}
