/*
 * Starts a magic stone purchase by reserving consumption with the background controller
 * ConsumeMagicStoneCtrl and handling its callbacks. A static lock lets one instance run at a time,
 * and OnDestroy releases it. Init and InitRetry both take the lock and reserve only while the
 * purchase is not ended; otherwise they show a wait error and stop. Payment, init and notify
 * failures show an error and stop. Cancel, deferral, receipt failure and success each notify the
 * event data and end the command as a success. FailNotifyComplete may reserve once more when
 * IsInternalRetry is set.
 */
using UnityEngine;

using WebApi;
using DRData;

/// <summary>
/// 魔法石購入リクエストをするクラス
/// </summary>
public class DRPostMagicStonePurchaseNetworkCtrl : NetworkBase
{
	/// <summary>
	/// Set only by Init; InitRetry and FailNotifyComplete reserve with whatever value it holds.
	/// </summary>
	DRDataShopProduct Product;
	/// <summary>
	/// Allows one extra reservation in FailNotifyComplete; Init sets it when the previous payment
	/// did not succeed and ShoudSpecificRetry is true.
	/// </summary>
	bool IsInternalRetry;

	//--------------------------
	//--- ロック
	//--------------------------
	static DRPostMagicStonePurchaseNetworkCtrl CommunicationLockedObj = null;	// このクラスを使用できるのは一回につき一人のみ

	//--------------------------
	//--- 初期化メソッド
	//--------------------------
	
	public DRPostMagicStonePurchaseNetworkCtrl(){}

	/// <summary>
	/// コマンドの初期化
	/// </summary>
	/// <param name="product">購入対象の商品</param>
	public void Init ( DRDataShopProduct product, DRNetworkEventPurchase eventData )
	{
		// Another instance holding the lock stops this one; an instance already holding the lock
		// just returns.
		if (GetLock() == false)
		{
			// 自分のロックじゃなかったら破棄して終了
			if (HasLock() == false)
				DRCommunicationManager.StopCommunication(this);

			return;
		}
		
		Product = product;
		EventData = eventData;
		
		// Reserving is allowed only while ConsumeMagicStoneCtrl reports that the purchase is not
		// ended.
		if (CanPurchase() == true)
		{
			DRBGConsumeMagicStoneNetworkCtrl ctrl = DRBGCommunicationManager.Instance.ConsumeMagicStoneCtrl;

			if (ctrl.IsSuccessPayment() == false && ctrl.ShoudSpecificRetry() == true)
				IsInternalRetry = true;

			// The callbacks are passed in a fixed position order: success, init failure, payment
			// failure, cancel, deferred, receipt failure, notify failure.
			ctrl.ReserveConsume( Product, PaymentSuccess, PaymentInitFailed, PaymentFailed, PaymentCancel, PaymentDeferred, PaymentFailReceipt, FailNotifyComplete );
		}
		else
		{
			// When purchasing is not allowed, a wait message is shown and the command ends.
			StartErrorPopUp(Localization.Get("Communication_Purchase_Wait"));

			// コマンド終了
			DRCommunicationManager.StopCommunication(this);
			return;
		}
	}
	
	/// <summary>
	/// Unlike Init, this sets neither Product nor IsInternalRetry, so FailNotifyComplete makes no
	/// extra reservation.
	/// </summary>
	public void InitRetry ( DRNetworkEventPurchase eventData )
	{
		if (GetLock() == false)
		{
			// 自分のロックじゃなかったら破棄して終了
			if (HasLock() == false)
				DRCommunicationManager.StopCommunication(this);
			
			return;
		}
		
		EventData = eventData;
		
		if (CanPurchase() == true)
		{
			DRBGConsumeMagicStoneNetworkCtrl ctrl = DRBGCommunicationManager.Instance.ConsumeMagicStoneCtrl;
			ctrl.ReserveConsume( Product, PaymentSuccess, PaymentInitFailed, PaymentFailed, PaymentCancel, PaymentDeferred, PaymentFailReceipt, FailNotifyComplete );
		}
		else
		{
			StartErrorPopUp(Localization.Get("Communication_Purchase_Wait"));

			// コマンド終了
			DRCommunicationManager.StopCommunication(this);
			return;
		}
	}

	public static bool ShouldInitRetry ()
	{
		bool ShouldRetry = true;
		// True only when the purchase has not ended, ShoudSpecificRetry is true and
		// IsSuccessPayment is true; ShouldRetry is always true.
		return DRBGCommunicationManager.Instance.ConsumeMagicStoneCtrl.isEndPurchase() == false && DRBGCommunicationManager.Instance.ConsumeMagicStoneCtrl.ShoudSpecificRetry() == true && DRBGCommunicationManager.Instance.ConsumeMagicStoneCtrl.IsSuccessPayment() == ShouldRetry;
	}

	public static bool CanPurchase ()
	{
		// Reads the background controller's state, which the static methods share with every
		// instance.
		return DRBGCommunicationManager.Instance.ConsumeMagicStoneCtrl.isEndPurchase() == false;
	}
	
	/// <summary>
	/// 破棄時処理
	/// </summary>
	new protected void OnDestroy ()
	{
		// ロックの開放
		ReleaseLock();
	}

	/// <summary>
	/// 購入対象IDの初期化前のエラー
	/// エラー種類、未設定、リトライ指定ではない
	/// </summary>
	/// <param name="errorMessage"></param>
	void PaymentInitFailed ( string errorMessage, WebApi.HttpResponse json )
	{
		// Closes the current popup before showing the error and stopping.
		ClosePopup();
		StartErrorPopUp(Localization.Get("Communication_Purchase_Failed"));
		DRCommunicationManager.StopCommunication(this);
	}
	/// <summary>
	/// プラットフォームによる支払処理エラー
	/// エラー種類:失敗
	/// リトライ可能
	/// </summary>
	/// <param name="errorMessage"></param>
	void PaymentFailed ( string errorMessage, WebApi.HttpResponse json )
	{
		ClosePopup();
		StartErrorPopUp(Localization.Get("Communication_Purchase_Failed"));
		DRCommunicationManager.StopCommunication(this);
	}
	/// <summary>
	/// プラットフォームによる支払処理エラー
	/// エラー種類:キャンセル
	/// リトライ可能
	/// </summary>
	/// <param name="errorMessage"></param>
	void PaymentCancel ( string errorMessage, WebApi.HttpResponse json )
	{
		(EventData as DRNetworkEventPurchase).OnCancel();
		// A cancel notifies OnCancel and then ends the command as a success.
		OnSuccess(true, false, false);
	}
	/// <summary>
	/// プラットフォームによる支払処理エラー
	/// エラー種類:保護者による承認待ち
	/// リトライ可能
	/// </summary>
	/// <param name="errorMessage"></param>
	void PaymentDeferred ( string errorMessage, WebApi.HttpResponse json )
	{
		(EventData as DRNetworkEventPurchase).OnDeferred();
		// A pending parental approval also ends the command as a success, after OnDeferred.
		OnSuccess(true, false, false);
	}
	/// <summary>
	/// プラットフォームによる成功通知失敗
	/// エラー種類:不明
	/// リトライ可能
	/// </summary>
	/// <param name="errorMessage"></param>
	void FailNotifyComplete ( string errorMessage, WebApi.HttpResponse json )
	{
		// The flag is cleared before reserving again, so a second notify failure shows the error
		// instead of reserving once more.
		if (IsInternalRetry == true)
		{
			IsInternalRetry = false;
			DRBGConsumeMagicStoneNetworkCtrl ctrl = DRBGCommunicationManager.Instance.ConsumeMagicStoneCtrl;
			ctrl.ReserveConsume( Product, PaymentSuccess, PaymentInitFailed, PaymentFailed, PaymentCancel, PaymentDeferred, PaymentFailReceipt, FailNotifyComplete );
		}
		else
		{
			ClosePopup();
			StartErrorPopUp(Localization.Get("Communication_Purchase_Failed"));
			DRCommunicationManager.StopCommunication(this);
		}
	}
	/// <summary>
	/// 製品データ
	/// エラー種類:持続性領収書証明書の取得に失敗
	/// リトライ可能
	/// </summary>
	/// <param name="errorMessage"></param>
	void PaymentFailReceipt ( string errorMessage, WebApi.HttpResponse json )
	{
		(EventData as DRNetworkEventPurchase).OnSuccess();
		// A receipt failure is reported to the event data as a success.
		OnSuccess(true, false, false);
	}

	void PaymentSuccess ( string errorMessage, WebApi.HttpResponse json )
	{
		(EventData as DRNetworkEventPurchase).OnSuccess();
		OnSuccess(true, false, false);
	}

	bool HasLock ()
	{
		// True only for the instance stored in the static lock field.
		return (CommunicationLockedObj == this);
	}
	
	bool GetLock ()
	{
		// The first caller wins, and the lock stays held until its owner releases it in OnDestroy.
		if (CommunicationLockedObj != null)
			return false;
		
		CommunicationLockedObj = this;
		return true;
	}
	
	bool ReleaseLock ()
	{
		// Only the owning instance can clear the lock.
		if (CommunicationLockedObj != this)
			return false;
		
		CommunicationLockedObj = null;
		return true;
	}
}
