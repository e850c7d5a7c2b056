/*
 * Drives one row of the ticket gacha list. Initialize, called by DRGachaTopTicketGachaListCreator,
 * stores the panel, receiver and table, computes how many draws the player can afford to label and
 * show the continuation button, and marks the table as no longer new. Each frame the New icon
 * copies a shared alpha, and the row's two click handlers forward to
 * DRGachaTopSummonButtonMessageReceiver together with the stored table.
 */
using DRData;
using UnityEngine;

/// <summary>
/// ガチャトップ画面のチケットガチャリスト上の各ノードを制御するクラス.
/// </summary>
public class DRGachaTopTicketGachaListNodeController : DRUIMonoBehaviour
{
    #region SerializeField
    
    /// <summary>
    /// 変化を検知する必要のある要素のクラス参照.
    /// </summary>
    [SerializeField]
    private DRGachaTableObserver refObserver;

    /// <summary>
    /// New表示ボタンアイコン参照.
    /// </summary>
    [SerializeField]
    private UISprite refNewSprite;

    /// <summary>
    /// 連続召喚ボタンオブジェクト参照.
    /// </summary>
    [SerializeField]
    private GameObject refContinuationSummonButtonObj;
    
    /// <summary>
    /// 連続召喚ボタンラベル参照.
    /// </summary>
    [SerializeField]
    private UILabel refContinuationSummonButtonLabel;

    #endregion
    
    #region Variables
    
    /// <summary>
    /// Listのパネル参照.
    /// </summary>
    private UIPanel refListPanel;
    
    /// <summary>
    /// チケットリストのY位置.
    /// </summary>
    private float listOriginPositionY = 0.0f;

    /// <summary>
    /// チケット上のメッセージレシーバー参照.
    /// </summary>
    private DRGachaTopSummonButtonMessageReceiver refReceiver;

    /// <summary>
    /// ガチャテーブルクラス.
    /// </summary>
    private DRData.DRDataGachaTable gachaTable;

    #endregion

    #region CalculateVariables
    
    /// <summary>
    /// チケットガチャの縦の位置を定義する点.
    /// </summary>
    private float TicketPositionY
    {
        get { return this.refListPanel.baseClipRegion.y - (this.transform.localPosition.y + this.listOriginPositionY); }
    }
    
    #endregion

    #region MonoBehaviourEvent

    /// <summary>
    /// 更新時に呼ばれる.
    /// </summary>
    private void Update()
    {
        //// チケットリスト上の情報の更新
        this.UpdateTicketDataDisplay();
    }

    #endregion
    
    #region MessageReceiver
    
    /// <summary>
    /// チケットガチャボタンタブタッチ検知用メソッド.
    /// </summary>
    /// <param name="button">ボタンオブジェクト.</param>
    public void _OnClickTicketGachaButton(GameObject button)
    {
        // Needs Initialize first; refReceiver and gachaTable are only set there.
        this.refReceiver._OnClickTicketGachaButton(button, this.gachaTable);
    }

    /// <summary>
    /// チケットガチャボタン継続タッチ検知用メソッド.
    /// </summary>
    /// <param name="button">ボタンオブジェクト.</param>
    public void _OnClickContinuityTicketGachaButton(GameObject button)
    {
        this.refReceiver._OnClickContinuityTicketGachaButton(button, this.gachaTable);
    }
    
    #endregion
    
    #region PublicFunction
    
    /// <summary>
    /// 初期化メソッド.
    /// </summary>
    /// <param name="listPanel">リストのパネル参照.</param>
    /// <param name="listOriginPositionY">リストの最初のY位置.</param>
    /// <param name="receiver">チケット上のメッセージレシーバー参照.</param>
    /// <param name="ticketGachaTableData">チケット画面上で表示するガチャテーブルデータ.</param>
    public void Initialize(UIPanel listPanel, float listOriginPositionY, DRGachaTopSummonButtonMessageReceiver receiver, DRDataGachaTable ticketGachaTableData)
    {
        this.refReceiver = receiver;
        this.refListPanel = listPanel;
        this.listOriginPositionY = listOriginPositionY;
        // The observer gets the same table the click handlers later send.
        this.refObserver.Content = ticketGachaTableData;
        this.gachaTable = ticketGachaTableData;

        // The draw cost is cast straight to DRRewardTicket, so this row works only with
        // ticket-priced tables; the ticket type goes through int before widening to long.
        long ticketType = (int)((DRRewardTicket)this.gachaTable.CostPerDraw).Ticket.Type;
        // Integer division gives whole affordable draws: owning 7 tickets at 2 per draw gives 3.
        int haveTicketAmount = DRDataManager.Instance.EconomyManager.GetTicketOwned(ticketType, false).Amount / this.gachaTable.CostPerDraw.Amount;
        int maxContinuationAmount = this.gachaTable.MaxDrawCount;

        //// 小さい値を連続ガチャ実行コマンド表示可能回数とする.
        int showContinuationAmount = haveTicketAmount >= maxContinuationAmount ? maxContinuationAmount : haveTicketAmount;
        // Shows the smaller of affordable draws and MaxDrawCount: with 3 affordable and a maximum
        // of 10 the label shows 3, with 25 affordable it shows 10, and the button appears only
        // from 2 up.
        this.refContinuationSummonButtonLabel.text = Localization.Format("Gacha_Continuation_Summon", showContinuationAmount);
        
        //// 連続ガチャ実行コマンドは表示可能回数が2以上の場合に表示する.
        this.refContinuationSummonButtonObj.SetActive(showContinuationAmount > 1);

        // Displaying the row marks the table as seen by clearing its new flag through the economy
        // manager.
        DRDataManager.Instance.EconomyManager.SetGachaTableIsNew(this.gachaTable, false);
    }
    
    #endregion
    
    #region PrivateFunction
    
    /// <summary>
    /// ティケットリスト上の情報の更新.
    /// </summary>
    private void UpdateTicketDataDisplay()
    {
        //// 点滅するアルファのセット
        this.UpdateNewIconAlpha();
    }

    /// <summary>
    /// New表示のアルファセットメソッド.
    /// </summary>
    private void UpdateNewIconAlpha()
    {
        //// 初期化前は更新しない
        if (DRGlobalCalculateManager.Inst == null)
        {
            return;
        }


        //// New表示が不可の場合はセットしない
        if (!this.refNewSprite.gameObject.activeSelf)
        {
            return;
        }

        // Copying one shared tween's value makes every New icon blink in step; the two checks
        // above skip this before DRGlobalCalculateManager exists or while the icon is hidden.
        this.refNewSprite.alpha = DRGlobalCalculateManager.Inst.RefNewIconHighSpeedSyncTweenAlpha.value;
    }
    
    #endregion
}
