/*
 * Chooses which gacha request to send from the button message that arrives, then sends it when
 * StartCommunication is called. Each click handler only stores a new request in
 * gachaCommunication, so one of them must run before StartCommunication, and the last one to run
 * decides the request. The start and the success of the request are announced to the rest of the
 * UI with the OnStartGachaCommunication and OnSuccessGachaCommunication broadcasts.
 */
using System;
using DRData;
using Object = UnityEngine.Object;

public class DRGachaTopGachaCommunicationController : DRUIMonoBehaviour
{
    private DRGachaCommunicationBase gachaCommunication;

    private void OnClickOnceRareGachaButton()
    {
        DRData.DRDataMiscManager miscManager = DRDataManager.Instance.MiscManager;
        // Until the tutorial is finished, a single rare draw becomes the tutorial gacha request
        // instead.
        if (miscManager.Tutorial.IsFinishedTutorial == false)
        {
            //チュートリアルガチャ
            gachaCommunication = new DRTutorialGachaCommunication();
        }
        else
        {
            //通常ガチャ
            gachaCommunication = new DRRareGachaCommunication(1);
        }
    }

    private void OnClickContinuityRareGachaButton()
    {
        //連続ガチャ
        gachaCommunication = new DRRareGachaCommunication(DRGachaUtility.RareGachaMaxDrawCount);
    }

    private void OnClickOnceFriendGachaButton()
    {
        //通常フレンドガチャ
        gachaCommunication = new DRFriendGachaCommunication(1, false, DRDataManager.Instance.EconomyManager.ActiveGachaFriendPointTable);
    }

    private void OnClickContinuityFriendGachaButton()
    {
        //連続フレンドガチャ
        gachaCommunication = new DRFriendGachaCommunication(DRGachaUtility.PossibleActiveFriendGachaCount, false, DRDataManager.Instance.EconomyManager.ActiveGachaFriendPointTable);
    }

    /// <summary>
    /// The same single draw as the normal friend gacha, but it uses the high friend point table.
    /// </summary>
    private void OnClickHighFriendGachaButton()
    {
        gachaCommunication = new DRFriendGachaCommunication(1, false, DRDataManager.Instance.EconomyManager.ActiveGachaHighFriendPointTable);
    }

    private void OnClickTicketGachaButton(DRData.DRDataGachaTable data)
    {
        // Only ticket and equipment gacha tables are accepted; anything else logs an exception and
        // leaves the previously stored request in place.
        if (data.Type == DRData.EGachaType.Ticket)
        {
            gachaCommunication = new DRTicketGachaCommunication(data.ID, 1);
        }
        else if (data.Type == DRData.EGachaType.Equipment)
        {
            gachaCommunication = new DREquipmentTicketGachaCommunication(data.ID, 1);
        }
        else
        {
            //例外
            UnityEngine.Debug.LogException(new ArgumentException("チケットガチャ・装備チケットガチャ以外のデータが入りました."));
        }
    }


    private void OnClickContinuityTicketGachaButton(DRData.DRDataGachaTable data)
    {
        int ticketType = (int)((DRData.DRRewardTicket)data.CostPerDraw).Ticket.Type;

        //所持数から可能回数割り出し
        int have_num = DRData.DRDataManager.Instance.EconomyManager.GetTicketOwned(ticketType, false).Amount;
        int cost_num = data.CostPerDraw.Amount;
        // Integer division rounds down: 25 tickets at 3 per draw gives 8 draws. A cost of 0 would
        // throw DivideByZeroException.
        int affordableCount = have_num / cost_num;

        int max_count = data.MaxDrawCount;

        //最大回数以下ならそのまま、最大回数以上なら最大回数で10連
        int gacha_count = affordableCount >= max_count ? max_count : affordableCount;

        if (data.Type == DRData.EGachaType.Ticket)
        {
            //guiチケットガチャデータからリクエスト生成
            gachaCommunication = new DRTicketGachaCommunication(data.ID, gacha_count);
        }
        else if (data.Type == DRData.EGachaType.Equipment)
        {
            //guiチケットガチャデータからリクエスト生成
            gachaCommunication = new DREquipmentTicketGachaCommunication(data.ID, gacha_count);
        }
        else
        {
            //例外
            UnityEngine.Debug.LogException(new ArgumentException("チケットガチャ・装備チケットガチャ以外のデータが入りました."));
        }
    }


    /// <summary>
    /// 通信開始
    /// </summary>
    public void StartCommunication()
    {
        // Success is reported through SuccessCommunication.
        gachaCommunication.StartCommunication(SuccessCommunication);

        DRUIMonoBehaviour.BroadcastMessage(this.gameObject, "OnStartGachaCommunication");
        // The type has to match exactly, so only the tutorial request triggers UpdateMagicStone(0)
        // after the request starts.
        if (gachaCommunication.GetType().Equals(typeof(DRTutorialGachaCommunication)))
        {
            DRSharedUIUtility.UpdateMagicStone(0);
        }
    }

    /// <summary>
    /// 通信成功
    /// </summary>
    private void SuccessCommunication()
    {
        DRUIMonoBehaviour.BroadcastMessage(this.gameObject, "OnSuccessGachaCommunication");
    }
}
