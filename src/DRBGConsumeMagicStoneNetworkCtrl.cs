/*
 * Runs a magic stone purchase on top of PaymentController and reports one outcome to callbacks.
 * Awake hooks this class's handlers onto the base class events. ReserveConsume stores seven result
 * callbacks and calls Init, then either retries or starts a new purchase. Each handler picks one
 * callback and hands it to Notify, which clears all seven before calling the chosen one, so a
 * reservation reports at most once.
 */
using UnityEngine;
using DRData;

/// <summary>
/// 魔法石の購入（課金）を裏で進める
/// ReserveConsume で商品と結果の通知先を受け取り、PaymentController の購入の流れを始める
/// 失敗の種類はその時の購入状態（PlayerPrefs の TRANSACTION_STATUS）で分ける
/// </summary>
public class DRBGConsumeMagicStoneNetworkCtrl : PaymentController
{
	/// <summary>
	/// 購入結果の通知
	/// </summary>
	public delegate void ResultEvent(string errorMessage, WebApi.HttpResponse json);

	private ResultEvent OnPaymentSuccess;
	private ResultEvent OnPaymentInitFailed;
	private ResultEvent OnPaymentFailed;
	private ResultEvent OnPaymentCancel;
	private ResultEvent OnPaymentDeferred;
	private ResultEvent OnPaymentFailReceipt;
	private ResultEvent OnFailNotifyComplete;

	/// <summary>
	/// The handlers are attached once here, before any ReserveConsume, so every purchase run
	/// through this component reaches them.
	/// </summary>
	void Awake()
	{
		// 画面側の待ちダイアログは購入を頼んだ通信クラスが出す
		IgnoreCommunincationWaitPopUp = true;

		_OnInitializeFailed += InitializeFailed;
		_OnNetworkError += NetworkError;
		_OnPurchaseCancel += PurchaseCancel;
		_OnPurchaseDeferred += PurchaseDeferred;
		_OnPurchaseComplete += PurchaseComplete;
		_OnPaymentNotifiyComplete += PaymentNotifiyComplete;
	}

	/// <summary>
	/// 購入の予約：前回の購入が途中なら続きから、そうでなければ新しく購入を始める
	/// </summary>
	public void ReserveConsume(DRDataShopProduct product, ResultEvent success, ResultEvent initFailed, ResultEvent failed, ResultEvent cancel, ResultEvent deferred, ResultEvent failReceipt, ResultEvent failNotifyComplete)
	{
		OnPaymentSuccess = success;
		OnPaymentInitFailed = initFailed;
		OnPaymentFailed = failed;
		OnPaymentCancel = cancel;
		OnPaymentDeferred = deferred;
		OnPaymentFailReceipt = failReceipt;
		OnFailNotifyComplete = failNotifyComplete;

		Init();
		// When ShoudSpecificRetry is true, SpecificRetry runs instead and the product passed in is
		// not used.
		if (ShoudSpecificRetry())
		{
			SpecificRetry();
		}
		else
		{
			Purchase((int)product.ID, product.ProductID);
		}
	}

	private void InitializeFailed()
	{
		Notify(OnPaymentInitFailed, connectionErrorMessage);
	}

	/// <summary>
	/// どこで失敗したかは購入状態で分ける
	/// </summary>
	private void NetworkError(string message)
	{
		// The saved transaction status tells which stage failed. A failed payment notice goes to
		// OnFailNotifyComplete, the two point-granting statuses go to OnPaymentFailReceipt, and
		// any other status goes to OnPaymentFailed.
		switch ((Transaction_status)PlayerPrefs.GetInt(PlayerPrefsKeys.TRANSACTION_STATUS))
		{
			case Transaction_status.transaction_notify_payment_failed:
				// 支払い結果の通知に失敗
				Notify(OnFailNotifyComplete, message);
				break;
			case Transaction_status.transaction_notify_getPoint:
			case Transaction_status.transaction_notify_getPoint_failed:
				// レシートの送信（魔法石の付与）に失敗
				Notify(OnPaymentFailReceipt, message);
				break;
			default:
				Notify(OnPaymentFailed, message);
				break;
		}
	}

	private void PurchaseCancel(string message)
	{
		Notify(OnPaymentCancel, message);
	}

	private void PurchaseDeferred()
	{
		Notify(OnPaymentDeferred, string.Empty);
	}

	private void PurchaseComplete()
	{
		Notify(OnPaymentSuccess, string.Empty);
	}

	/// <summary>
	/// 支払い結果の通知が済んだ：断られた支払いはここで失敗として伝える
	/// （キャンセル・保留は通知前に、成功は消費の後に伝えている）
	/// </summary>
	private void PaymentNotifiyComplete(PaymentStatus status)
	{
		if (status == PaymentStatus.payment_error)
		{
			Notify(OnPaymentFailed, string.Empty);
		}
	}

	/// <summary>
	/// 一回の予約につき結果は一度だけ通知する
	/// </summary>
	private void Notify(ResultEvent resultEvent, string message)
	{
		// Clearing before calling means a callback that starts a new ReserveConsume keeps its new
		// callbacks. A later event for the old reservation finds null and does nothing.
		OnPaymentSuccess = null;
		OnPaymentInitFailed = null;
		OnPaymentFailed = null;
		OnPaymentCancel = null;
		OnPaymentDeferred = null;
		OnPaymentFailReceipt = null;
		OnFailNotifyComplete = null;

		if (resultEvent != null)
		{
			resultEvent(message, json);
		}
	}
}
