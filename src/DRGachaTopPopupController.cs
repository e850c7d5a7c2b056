/*
 * Turns gacha-top button events into popups and starts the gacha or exchange communication once
 * the player confirms. Rare gacha handlers pick a gacha table, compute costs through the economy
 * manager, then choose one of three outcomes: a yes/no confirm popup, a stone-or-ring selection
 * popup, or an insufficient-stones popup. Friend, high-probability friend, ticket and exchange
 * handlers build their messages from economy data and route to the same confirm or alert helpers.
 * The confirm callbacks close the popup first and act only on Button1. CreatePopup and
 * CreatePurchaseMagicStonePopup broadcast OnOpenAnyPopup when they show a popup, and every popup
 * built here broadcasts OnCloseAnyPopup when it closes.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガチャトップ でのポップアップ表示を行うコンポーネントです。
/// </summary>
public class DRGachaTopPopupController : DRUIMonoBehaviour
{
	#region 定数/列挙体

	#endregion
	// 定数/列挙体

	#region インスペクター参照フィールド

	/// <summary>
	/// ガチャ通信コントローラへの参照を取得または設定します。
	/// </summary>
	[SerializeField]
	private DRGachaTopGachaCommunicationController refGachaCommunicationController;

	/// <summary>
	/// 交換通信コントローラへの参照を取得または設定します。
	/// </summary>
	[SerializeField]
	private DRGachaTopExchangeCommunicationController refExchangeCommunicationController;

	/// <summary>
	/// 魔法石購入ポップアップへの参照を取得または設定します。
	/// </summary>
	[SerializeField]
	private GameObject prefabPurchaseMagicStonePopupPanel;

	/// <summary>
	/// 使用個数選択ポップアップの参照を取得または設定します。
	/// </summary>
	[SerializeField]
	private GameObject refUseSelectPopupObj;

	/// <summary>
	/// 高確率ガチャ確認ポップアップの参照を取得または設定します。
	/// </summary>
	[SerializeField]
	private GameObject refHighFriendPointGachaCheckPopUpObj;

	#endregion
	// インスペクター参照フィールド

	#region プロパティ

	#endregion
	// プロパティ

	#region フィールド

	/// <summary>
	/// 高確率ガチャ確認ポップアップのデータ
	/// </summary>
	private DRGachaTopHighFriendPointGachaCheckPopUp HighFriendPointGachaCheckPopUpData;

	#endregion
	// フィールド

	#region メソッド

	/// <summary>
	/// レアガチャ１回ボタンクリック時に呼び出されます。
	/// </summary>
	private void OnClickOnceRareGachaButton()
	{
		// Every later step reads fields of this table without null checks, so both branches below
		// must produce a table.
		DRData.DRDataGachaTable gachaTable = null;
		
		DRData.DRDataManager dataManager = DRData.DRDataManager.Instance;

		// チュートリアル中なら固定ガチャを回す
		if (dataManager.MiscManager.Tutorial.IsFinishedTutorial) {
			gachaTable = DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData;
		} else {
			// Before the tutorial is finished, the table is looked up by a fixed ID instead of the
			// player's current selection.
			gachaTable = dataManager.EconomyManager.GetGachaTable (99999);

			// チュートリアル開始＝ガチャトップ演出開始前なので Save から View へ移行
			DRPlayerPrefs.SetString (DRCommonUIUtility.ViewFirstHomeTipsSaveKey, string.Empty);
		}

		//指定日ガチャ判定
		bool isVariable = false;
		// In the ring branch below, SingleCost ends up holding the magic stone cost and
		// MultipleCost the ring cost, whatever the names suggest.
		int SingleCost = 0;
		int MultipleCost = 0;
		bool isDiscount = false;
		bool isFixedDateGacha = false;

		// Only tables with a stone cost are checked here; for any other table isFixedDateGacha
		// stays false and the fixed-date branch is skipped.
		if(gachaTable.CostPerDraw != null) {
			dataManager.EconomyManager.CalculateGachaConsumptionAmount(gachaTable.ID,DRData.EGachaConsumptionAmountConsumeType.MagicStone,1,out isVariable,out SingleCost,out isDiscount,out isFixedDateGacha);
		}
        // This branch returns before the ring check below, so a fixed-date gacha never offers the
        // stone-or-ring choice.
        if (isFixedDateGacha)
        {
		    //指定日ガチャはここで処理終了
		    if (SingleCost <= dataManager.EconomyManager.MagicStones) {
		    	string title = Localization.Get("Gacha_PopUpRare_Title");
		    	// The first argument is the cost; the second is the owned stone count passed
		    	// through CheckValueCountStop for display.
		    	string message = Localization.Format("Gacha_PopUpRare_Message_Daily",SingleCost.ToString(),DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.MagicStone, dataManager.EconomyManager.MagicStones).ToString());

			    //ガチャ通信確認ポップアップ生成
			    CreateGachaCommunicationConfirmPopup(title, message);
		    } else {
			    // 魔法石が足りないのでポップアップ生成(1日指定はリング0)
			    CreateMagicStoneInsufficientPopup();
		    }

		    return;
        }

		// A choice popup is offered only when the table has both a stone cost and a ring cost, and
		// its ring draw type allows single draws.
		if (gachaTable.CostPerDraw != null && gachaTable.RingCostPerDraw != null) {
			//単発引く設定が可能なガチャなら
			if (gachaTable.RingDrawType == DRData.EDrawType.SingleDraw || gachaTable.RingDrawType == DRData.EDrawType.BothDraw) {
				//単発の使用量取得
				dataManager.EconomyManager.CalculateGachaConsumptionAmount(gachaTable.ID,DRData.EGachaConsumptionAmountConsumeType.MagicStone,1,out isVariable,out SingleCost,out isDiscount,out isFixedDateGacha);
				// This call overwrites the shared out variables; after it, only MultipleCost (the
				// ring amount) and the earlier SingleCost are used.
				dataManager.EconomyManager.CalculateGachaConsumptionAmount(gachaTable.ID,DRData.EGachaConsumptionAmountConsumeType.Ring,1,out isVariable,out MultipleCost,out isDiscount,out isFixedDateGacha);

				//使用個数ポップアップ生成
				CreateUseSelectPopup(gachaTable, 1, SingleCost, MultipleCost);
				return;
			}
		}

		//魔法石使用量取得
		dataManager.EconomyManager.CalculateGachaConsumptionAmount(gachaTable.ID,DRData.EGachaConsumptionAmountConsumeType.MagicStone,1,out isVariable,out SingleCost,out isDiscount,out isFixedDateGacha);

		// Cost equal to the owned amount is enough; for example, a cost of 5 with exactly 5 stones
		// opens the confirm popup.
		if (SingleCost <= dataManager.EconomyManager.MagicStones) {
			// The chosen currency is written to shared temporary data before the confirm popup
			// opens.
			DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaConsumeType = DRData.EGachaConsumptionAmountConsumeType.MagicStone;

			string title = Localization.Get("Gacha_PopUpRare_Title");
			string message = Localization.Format("Gacha_PopUpRare_Message",SingleCost.ToString(),DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.MagicStone, dataManager.EconomyManager.MagicStones).ToString());

			//ガチャ通信確認ポップアップ生成
			CreateGachaCommunicationConfirmPopup(title, message);
		} else {
			// 魔法石が足りないのでポップアップ生成
			CreateMagicStoneInsufficientPopup();
		}
	}

	/// <summary>
	/// レアガチャ連続ボタンクリック時に呼び出されます。
	/// </summary>
	private void OnClickContinuityRareGachaButton()
	{
		// 引ける枚数取得
		int count = DRGachaUtility.RareGachaMaxDrawCount;

		DRData.DRDataGachaTable gachaTable = null;

		DRData.DRDataManager dataManager = DRData.DRDataManager.Instance;

		// チュートリアル中なら固定ガチャを回す
		if (dataManager.MiscManager.Tutorial.IsFinishedTutorial) {
			gachaTable = DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData;
		} else {
			// Unlike the single-draw handler, this path does not touch the saved tips key.
			gachaTable = dataManager.EconomyManager.GetGachaTable (99999);
		}

		//指定日ガチャ判定
		bool isVariable = false;
		int SingleCost = 0;
		int MultipleCost = 0;
		bool isDiscount = false;
		bool isFixedDateGacha = false;

		// Here the ring choice needs a MultipleDraw or BothDraw type. Costs are computed for
		// RareGachaMaxDrawCount draws, while the popup receives the table's MaxDrawCount.
		if (gachaTable.CostPerDraw != null && gachaTable.RingCostPerDraw != null) {
			//単発引く設定が可能なガチャなら
			if (gachaTable.RingDrawType == DRData.EDrawType.MultipleDraw || gachaTable.RingDrawType == DRData.EDrawType.BothDraw) {
				//単発の使用量取得
				dataManager.EconomyManager.CalculateGachaConsumptionAmount(gachaTable.ID,DRData.EGachaConsumptionAmountConsumeType.MagicStone,count,out isVariable,out SingleCost,out isDiscount,out isFixedDateGacha);
				dataManager.EconomyManager.CalculateGachaConsumptionAmount(gachaTable.ID,DRData.EGachaConsumptionAmountConsumeType.Ring,count,out isVariable,out MultipleCost,out isDiscount,out isFixedDateGacha);

				//使用個数ポップアップ生成
				CreateUseSelectPopup(gachaTable, gachaTable.MaxDrawCount, SingleCost, MultipleCost);
				return;
			}
		}

		//魔法石使用量取得
		dataManager.EconomyManager.CalculateGachaConsumptionAmount(gachaTable.ID,DRData.EGachaConsumptionAmountConsumeType.MagicStone,count,out isVariable,out SingleCost,out isDiscount,out isFixedDateGacha);

		// Same affordability rule as the single draw, but compared against the cost of count
		// draws.
		if (SingleCost <= dataManager.EconomyManager.MagicStones) {
			DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaConsumeType = DRData.EGachaConsumptionAmountConsumeType.MagicStone;

			// Both the title and the message include the draw count.
			string title = Localization.Format("Gacha_RareContinuationGacha",count);
			string message = Localization.Format("Gacha_PopUpRare_ContinuationMessage", count, SingleCost.ToString(),DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.MagicStone, dataManager.EconomyManager.MagicStones).ToString());

			//ガチャ通信確認ポップアップ生成
			CreateGachaCommunicationConfirmPopup(title, message);
		} else {
			// 魔法石が足りないのでポップアップ生成
			CreateMagicStoneInsufficientPopup();
		}
	}

	/// <summary>
	/// 絆ガチャ１回ボタンクリック時に呼び出されます。
	/// </summary>
	private void OnClickOnceFriendGachaButton() 
	{
		string title = Localization.Get("Gacha_PopUpFriend_Title");
		// The first argument is the active friend table's per-draw cost; the second is the owned
		// friend points passed through CheckValueCountStop.
		string message = Localization.Format("Gacha_PopUpFriend_Message",
		                                     DRData.DRDataManager.Instance.EconomyManager.ActiveGachaFriendPointTable.CostPerDraw.Amount.ToString(),
		                                     DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.FriendPoint, DRData.DRDataManager.Instance.EconomyManager.FriendPoints).ToString());

		// ガチャ通信確認ポップアップ生成
		this.CreateGachaCommunicationConfirmPopup(title, message);
	}

	/// <summary>
	/// 絆ガチャ連続ボタンクリック時に呼び出されます。
	/// </summary>
	private void OnClickContinuityFriendGachaButton()
	{
		// 引ける枚数取得
		int count = DRGachaUtility.PossibleActiveFriendGachaCount;
		// The total is the per-draw cost times the possible count; for example, 200 points per
		// draw with 5 draws gives 1000.
		int needFriendPoint = DRData.DRDataManager.Instance.EconomyManager.ActiveGachaFriendPointTable.CostPerDraw.Amount * count;

		string title = Localization.Get("Gacha_PopUpFriend_Title");
		// Unlike the single-draw message, the owned friend points here are passed without
		// CheckValueCountStop.
		string message = Localization.Format("Gacha_PopUpFriend_ContinuationMessage",
		                                      count.ToString(),
		                                      needFriendPoint.ToString(),
		                                      DRData.DRDataManager.Instance.EconomyManager.FriendPoints.ToString());

		// ガチャ通信確認ポップアップ生成
		this.CreateGachaCommunicationConfirmPopup(title, message);
	}

	/// <summary>
	/// 高確率絆ガチャボタンクリック時に呼び出されます。
	/// </summary>
	private void OnClickHighFriendGachaButton()
	{
		// This popup has its own prefab and result handler instead of the shared yes/no confirm
		// popup.
		this.CreateHighFriendPointGachaCheckPopUp();
	}

	/// <summary>
	/// チケットガチャボタンクリック時に呼び出されます。
	/// </summary>
	/// <param name="data"> ガチャテーブル </param>
	private void OnClickTicketGachaButton(DRData.DRDataGachaTable data)
	{
		// The cast requires the table's cost to be a ticket reward; any other cost type throws
		// InvalidCastException.
		long ticketType = (long)((DRData.DRRewardTicket)data.CostPerDraw).Ticket.Type;
		// Integer division discards any remainder; for example, 7 owned tickets at 3 per draw
		// gives 2 possible draws.
		int possibleCount = DRData.DRDataManager.Instance.EconomyManager.GetTicketOwned(ticketType, false).Amount / data.CostPerDraw.Amount;

		string title = Localization.Get("Gacha_PopUpTicket_Title");
		string message = Localization.Format("Gacha_PopUpTicket_Message_Rest_Count", 
			data.Name, data.CostPerDraw.Name, data.CostPerDraw.Amount, 
		    DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.Ticket, DRData.DRDataManager.Instance.EconomyManager.GetTicketOwned(ticketType, false).Amount).ToString(),
			possibleCount);
		this.CreateGachaCommunicationConfirmPopup(title, message);
	}

	/// <summary>
	/// チケットガチャ連続ボタンクリック時に呼び出されます。
	/// </summary>
	/// <param name="data"> ガチャテーブル </param>
	private void OnClickContinuityTicketGachaButton(DRData.DRDataGachaTable data)
	{
		long ticketType = (long)((DRData.DRRewardTicket)data.CostPerDraw).Ticket.Type;
		int possibleCount = DRData.DRDataManager.Instance.EconomyManager.GetTicketOwned(ticketType, false).Amount / data.CostPerDraw.Amount;

		// 最大引ける枚数を元に、残量から回数を決定
		int maxCount = data.MaxDrawCount;
		// The count is the smaller of the affordable draws and the table maximum; for example, 12
		// affordable with a maximum of 10 gives 10.
		int count = possibleCount >= maxCount ? maxCount : possibleCount;

		// The table is stored before the count check, so it is set even when the insufficient
		// popup is shown.
		DRTemporaryGameData.GachaResultData.TicketContinuityGachaTableData = data;

		// The count is 0 when the owned tickets are fewer than the per-draw cost.
		if(count > 0)
		{
			string title = Localization.Format("Gacha_PopUpTicket_ContinuationTitle", count);
			// The message shows the total ticket cost for count draws, not the per-draw amount.
			string message = Localization.Format("Gacha_PopUpTicket_Message", data.Name, data.CostPerDraw.Name, data.CostPerDraw.Amount * count, 
			    DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.Ticket, DRData.DRDataManager.Instance.EconomyManager.GetTicketOwned(ticketType, false).Amount).ToString());
			this.CreateGachaCommunicationConfirmPopup(title, message);
		}
		else
		{
			this.CreateTicketInsufficientPopup();
		}
	}

	/// <summary>
	/// 欠片魂交換・魔貨交換ボタンクリック時に呼び出されます。
	/// </summary>
	/// <param name="data"> 交換データ </param>
	private void OnClickExchangeButton(DRGachaTopExchangeDataListCreator.ExchangeData data)
	{
		// Fragment-soul and ring exchanges share this handler; CreateExchangePopup tells them
		// apart by which data is present.
		this.CreateExchangePopup(data);
	}

	/// <summary>
	/// 欠片魂交換通信成功時に呼び出されます。
	/// </summary>
	/// <param name="list"> 交換結果報酬リスト </param>
	private void OnSuccessFragmentSoulExchangeCommunication(List<DRData.DRDataPresent> list)
	{
		// Each reward becomes one localized line, and the joined text fills the success message.
		StringBuilder builder = new StringBuilder();
		int i = 0;
		int count = list.Count;
		for(; i < count; i++)
		{
			builder.AppendLine(Localization.Format("Gacha_PopUpPresent_Message_Element", list[i].Reward.Name, list[i].Reward.Amount));
		}
		string title = Localization.Get("Gacha_FragmentSoul_Exchange_Title");
		string message = Localization.Format("Gacha_FragmentSoul_Success_Exchange_Message", builder.ToString());
		
		DRPopUpUtility.CreateAlertPopup(title, message, Localization.Get("Common_Ok"), DRCommonPopUpFrameBase.EButtonStyle.Green, DRCommonPopUpUIBase.EPriorityLevel.Game);
	}

	/// <summary>
	/// 魔貨交換通信成功時に呼び出されます。
	/// </summary>
	/// <param name="list"> 交換結果報酬リスト </param>
	private void OnSuccessRingExchangeCommunication(List<DRData.DRDataPresent> list)
	{
		StringBuilder builder = new StringBuilder();
		int i = 0;
		int count = list.Count;
		for(; i < count; i++)
		{
			builder.AppendLine(Localization.Format("Gacha_PopUpPresent_Message_Element", list[i].Reward.Name, list[i].Reward.Amount));
		}
		
		string title = Localization.Get("Gacha_Ring_Exchange_Title");
		// The ring exchange uses the ring title but reuses the fragment-soul success message key.
		string message = Localization.Format("Gacha_FragmentSoul_Success_Exchange_Message", builder.ToString());
		
		DRPopUpUtility.CreateAlertPopup(title, message, Localization.Get("Common_Ok"), DRCommonPopUpFrameBase.EButtonStyle.Green, DRCommonPopUpUIBase.EPriorityLevel.Game);
	}

	/// <summary>
	/// プレゼント受け取り時に呼び出されます。
	/// </summary>
	/// <param name="data"> 通知データ </param>
	private void OnAcquiredPresent(DRGachaTopPresentNoticeController.NoticeData data)
	{
		string title = Localization.Get("Gacha_PopUpPresent_Title");
		// The message comes prebuilt in NoticeData, so only the title is localized here.
		DRPopUpUtility.CreateAlertPopup(title, data.Message, Localization.Get("Common_Ok"), DRCommonPopUpFrameBase.EButtonStyle.Green, DRCommonPopUpUIBase.EPriorityLevel.Game);
	}

	/// <summary>
	/// The confirm popup routes clicks to GachaCommunicationConfirmPopupClick, which starts the
	/// gacha communication on Button1.
	/// </summary>
	private void CreateGachaCommunicationConfirmPopup(string title, string message)
	{
		this.CreatePopup(title, message, this.GachaCommunicationConfirmPopupClick);
	}
	
	/// <summary>
	/// 魔法石不足ポップアップを生成します。
	/// </summary>
	private void CreateMagicStoneInsufficientPopup()
	{
		// When payment is enabled, a yes/no popup leads to the purchase popup; otherwise only a
		// notice with a close button is shown.
		if (DRData.DRDataManager.Instance.ParameterManager.UserParameters.DisablePayment == false) {
			string title = Localization.Get("UnitCheck_PurchaseMagicStone_PopUpTitle");
			string message = Localization.Get("UnitCheck_PurchaseMagicStone_PopUpMessage");
			
			this.CreatePopup(title, message, this.PurchaseMagicStonePopupClick);
		} else {
			string title = Localization.Get("UnitCheck_PurchaseMagicStone_PopUpTitle");
			string message = Localization.Get("UnitCheck_PurchaseMagicStone_PopUpNotifyMessage");

			DRPopUpUtility.CreateAlertPopup(title, message, Localization.Get("Common_Close"), DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.Game);
		}
	}
	
	/// <summary>
	/// 交換ポップアップを生成します。
	/// </summary>
	/// <param name="data"> 交換データ </param>
	private void CreateExchangePopup(DRGachaTopExchangeDataListCreator.ExchangeData data)
	{
		// A popup is shown only when exactly one of the two data fields is set; if both or neither
		// are set, nothing happens.
		if(data.FragmentSoulData != null && data.RingData == null)
		{
			string title = Localization.Get("Gacha_FragmentSoul_Exchange_Title");
			string message = Localization.Format("Gacha_FragmentSoul_Exchange_Message", data.NeedConsume.ToString());
			this.CreatePopup(title, message, this.UnitExchangeConfirmPopupClick);
		}
		else if(data.FragmentSoulData == null && data.RingData != null)
		{
			string title = Localization.Get("Gacha_Ring_Exchange_Title");
			string message = Localization.Format("Gacha_Ring_Exchange_Message", data.NeedConsume.ToString());
			this.CreatePopup(title, message, this.UnitExchangeConfirmPopupClick);
		}
	}

	/// <summary>
	/// チケット不足ポップアップを生成します。
	/// </summary>
	private void CreateTicketInsufficientPopup()
	{
		string message = Localization.Get("Gacha_Ticket_Insufficient_Message");

		// The title is empty, and no click handler is attached to this alert.
		DRPopUpUtility.CreateAlertPopup(string.Empty, message, Localization.Get("Common_Close"), DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.Game);
	}

	/// <summary>
	/// ポップアップを生成します。
	/// </summary>
	/// <param name="title"> タイトル </param>
	/// <param name="message"> メッセージ </param>
	/// <param name="onClickDelegate"> クリックコールバック </param>
	/// <param name="onCloseDelegate"> クローズコールバック </param>
	private void CreatePopup(string title, string message, DRCommonPopUpFrameBase.OnClickDelegateType onClickDelegate, DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate = null)
	{
		// After the tutorial the back key acts as Button2; during the tutorial it does nothing.
		DRCommonPopUpUIBase.EBackKeyButtonType backKeyLocation = 
			DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial ? DRCommonPopUpUIBase.EBackKeyButtonType.Button2 : DRCommonPopUpUIBase.EBackKeyButtonType.None ;
		
		// The settings are built without showing the popup, so the close delegates below can be
		// attached before Add registers it.
		DRCommonPopUpMessageBox.Settings settings = DRPopUpUtility.CreateYesNoPopupNotAdd(title, message, onClickDelegate, null, backKeyLocation);
		settings.OnCloseDelegate += onCloseDelegate;

		// The caller's close delegate is attached first, so it runs before the close broadcast.
		settings.OnCloseDelegate += this.BroadcastCloseAnyPopupMessage;
		
		DRPopUpUtility.Add(settings);
		this.BroadcastOpenAnyPopupMessage();
	}

	/// <summary>
	/// 高確率ガチャ確認ポップアップを生成します。
	/// </summary>
	private void CreateHighFriendPointGachaCheckPopUp()
	{
		// The popup is instantiated as a child of this controller's object.
		GameObject samplePopup = DRUtility.Instantiate(this.refHighFriendPointGachaCheckPopUpObj, this.gameObject.transform);

		DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		settings.Panel = samplePopup.GetComponent<UIPanel>();
		settings.CenterPanel = false;
		settings.Location = new Vector2(0f, 5f);
		settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
		// The close broadcast is attached before the result handler, so it runs first; this popup
		// sends no open broadcast.
		settings.OnCloseDelegate += this.BroadcastCloseAnyPopupMessage;
		settings.OnCloseDelegate += this.OnHighFriendPointGachaCheckPopUpClose;

		string message = Localization.Format("Gacha_PopUpHighFriend_Message",
		                                      DRData.DRDataManager.Instance.EconomyManager.ActiveGachaHighFriendPointTable.CostPerDraw.Amount.ToString(),
		                                      DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.FriendPoint, DRData.DRDataManager.Instance.EconomyManager.FriendPoints).ToString());

		// The component is kept in a field so the close handler can read which button was pressed;
		// only the most recently created popup is remembered.
		this.HighFriendPointGachaCheckPopUpData = samplePopup.GetComponent<DRGachaTopHighFriendPointGachaCheckPopUp>();
		this.HighFriendPointGachaCheckPopUpData.Settings = settings;
		this.HighFriendPointGachaCheckPopUpData.Initialize(message);

		DRPopUpUtility.Add(settings);
	}

	/// <summary>
	/// 高確率ガチャ確認ポップアップ終了時に呼び出されます。
	/// </summary>
	private void OnHighFriendPointGachaCheckPopUpClose()
	{
		// Closing by any means other than the yes button ends here without communication.
		if (!this.HighFriendPointGachaCheckPopUpData.IsYesButtonClick)
		{
			return;
		}

		if(null == this.refGachaCommunicationController)
		{
			throw new MissingReferenceException("refCommunicationController is Null.");
		}
		this.refGachaCommunicationController.StartCommunication();
	}

	/// <summary>
	/// 魔法石購入ポップアップを生成します。
	/// </summary>
	private void CreatePurchaseMagicStonePopup()
	{
		// This local variable shadows the inherited gameObject property: the bare name refers to
		// the new popup instance, while this.gameObject is the parent.
		GameObject gameObject = DRUtility.Instantiate(this.prefabPurchaseMagicStonePopupPanel, this.gameObject.transform);
		
		DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		settings.Panel = gameObject.GetComponent<UIPanel>();
		settings.CenterPanel = false;
		settings.Location = new Vector2(0f, 5f);
		// This popup uses System priority, while the other popups built here use Game priority.
		settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		
		settings.OnCloseDelegate += this.BroadcastCloseAnyPopupMessage;
		
		DRPopUpPurchaseMagicStoneManager popupBox = gameObject.GetComponent<DRPopUpPurchaseMagicStoneManager>();
		popupBox.Settings = settings;
		
		DRPopUpUtility.Add(settings);
		this.BroadcastOpenAnyPopupMessage();
	}
	
	/// <summary>
	/// 使用個数選択ポップアップを生成します。
	/// </summary>
	private void CreateUseSelectPopup(DRData.DRDataGachaTable gachaData, int drawCount, int needMagicStone, int needRing)
	{
		GameObject samplePopup = DRUtility.Instantiate(this.refUseSelectPopupObj, this.gameObject.transform);
		
		DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		settings.Panel = samplePopup.GetComponent<UIPanel>();
		settings.CenterPanel = false;
		settings.Location = new Vector2(0f, 5f);
		settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
		
		settings.OnCloseDelegate += this.BroadcastCloseAnyPopupMessage;
		
		DRRareGachaUseSelectPopUp popupBox = samplePopup.GetComponent<DRRareGachaUseSelectPopUp>();
		popupBox.Settings = settings;
		// The communication controller is handed to the popup, so any gacha started from this
		// popup is started there, not in this class.
		popupBox.Initialize(drawCount, needMagicStone, needRing, this.refGachaCommunicationController);
		
		DRPopUpUtility.Add(settings);
	}

	/// <summary>
	/// ガチャ確認ポップアップのクリック時に呼び出されます。
	/// </summary>
	/// <param name="popupBox"> ポップアップボックス </param>
	/// <param name="buttonType"> ボタン種別 </param>
	public void GachaCommunicationConfirmPopupClick(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// The popup is closed before the button is checked, so any button dismisses it.
		this.ClosePopupBox(popupBox);
		
		// Only Button1 goes on to start communication.
		if(buttonType != DRCommonPopUpUIBase.EButtonType.Button1)
		{
			return;
		}
		
		if(null == this.refGachaCommunicationController)
		{
			throw new MissingReferenceException("refCommunicationController is Null.");
		}
		this.refGachaCommunicationController.StartCommunication();
	}
	
	/// <summary>
	/// 魔法石不足ポップアップのクリック時に呼び出されます。
	/// </summary>
	/// <param name="popupBox"> ポップアップボックス </param>
	/// <param name="buttonType"> ボタン種別 </param>
	public void PurchaseMagicStonePopupClick(DRCommonPopUpUIBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		this.ClosePopupBox(popupBox);
		
		if(buttonType != DRCommonPopUpUIBase.EButtonType.Button1)
		{
			return;
		}
		// The purchase popup is chained through this popup's close delegate instead of being
		// opened directly here.
		popupBox.OnCloseDelegate += this.PurchaseMagicStonePopupClose;
	}
	
	/// <summary>
	/// 交換確認ポップアップのクリック時に呼び出されます。
	/// </summary>
	/// <param name="popupBox"> ポップアップボックス </param>
	/// <param name="buttonType"> ボタン種別 </param>
	private void UnitExchangeConfirmPopupClick(DRCommonPopUpUIBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		this.ClosePopupBox(popupBox);
		
		// Only Button1 starts the exchange communication.
		if (buttonType != DRCommonPopUpUIBase.EButtonType.Button1)
		{
			return;
		}
		
		// 通信
		this.refExchangeCommunicationController.StartCommunication();
	}

	/// <summary>
	/// チケット不足ポップアップのクリック時に呼び出されます。
	/// </summary>
	/// <param name="popupBox"> ポップアップボックス </param>
	/// <param name="buttonType"> ボタン種別 </param>
	private void TicketInsufficientPopupClick(DRCommonPopUpUIBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		this.ClosePopupBox(popupBox);
		
		if (buttonType != DRCommonPopUpUIBase.EButtonType.Button1)
		{
			return;
		}
	}

	/// <summary>
	/// 魔法石購入ポップアップ終了時に呼び出されます。
	/// </summary>
	private void PurchaseMagicStonePopupClose()
	{
		// This runs as a close delegate, so the purchase popup is created once the
		// insufficient-stones popup has closed.
		this.CreatePurchaseMagicStonePopup();
	}
	
	/// <summary>
	/// ポップアップ起動のブロードキャストを送信します。
	/// </summary>
	private void BroadcastOpenAnyPopupMessage()
	{
		// DontRequireReceiver keeps the broadcast from failing when no component handles the
		// message.
		DRUIMonoBehaviour.BroadcastMessage(this.gameObject, "OnOpenAnyPopup", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// ポップアップ終了のブロードキャストを送信します。
	/// </summary>
	private void BroadcastCloseAnyPopupMessage()
	{
		DRUIMonoBehaviour.BroadcastMessage(this.gameObject, "OnCloseAnyPopup", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// ポップアップボックスを閉じます。
	/// </summary>
	/// <param name="popupBox"> ポップアップボックス </param>
	private void ClosePopupBox(DRCommonPopUpUIBase popupBox)
	{
		// A null box throws here instead of failing inside Close.
		if (null == popupBox)
		{
			throw new ArgumentNullException("popupBox");
		}
		popupBox.Close();
	}

	#endregion
	// メソッド
}
