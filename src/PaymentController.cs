using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using Boomlagoon.JSON;

public class PaymentController:NetworkBase
{
    private const int TRANSACTION_ID_DEFAULT = -1;

    protected abstract class PlayerPrefsKeys
    {
        protected PlayerPrefsKeys () {}
        public static readonly string ERROR_LOG = "drif_paymentErrorLog";
        public static readonly string PURCHASE_ID = "drif_purchaseID";
        public static readonly string PRODUCT_ID = "drif_productID";
        public static readonly string IS_PURCHASE_START = "drif_isPurchaseStart";
        public static readonly string TRANSACTION_STATUS = "drif_transaction_status";
        public static readonly string DEFERRED_TRANSACTION_ID_LIST = "drif_deferred_transaction_ids";
        public static readonly string RECEIPT_TRANSACTION_ID = "drif_recepit.transaction_id";
        public static readonly string RECEIPT_TRANSACTION_ID_WITHOUT_STATUS = "drif_recepit.transaction_idWithOutStatus";
        public static readonly string RECEIPT_TRANSACTION_STATUS = "drif_recepit.status";

    }

    public enum Transaction_status
    {
        transaction_none = 0,
        transaction_begin = 11,
        transaction_begin_success = 12,
        transaction_begin_failed = 13,
        transaction_start = 21,
        transaction_start_success = 22,
        transaction_start_failed = 23,
        transaction_API_Init = 31,
        transaction_API_Init_success = 32,
        transaction_API_Init_failed = 33,
        transaction_queryInventory = 41,
        transaction_queryInventory_success = 42,
        transaction_queryInventory_failed = 43,
        transaction_queryInventory_nothing_to_buy = 44,
        transaction_purchase = 51,
        transaction_purchase_succuess = 52,
        transaction_purchase_failed = 53,
        trancaction_purchase_cancel = 54,
        transaction_purchase_deferred = 55,
        transaction_consume = 61,
        transaction_consume_success = 62,
        transaction_consume_failed = 63,
        transaction_notify_payment = 71,
        transaction_notify_payment_success = 72,
        transaction_notify_payment_failed = 73,
        transaction_notify_getPoint = 81,
        transaction_notify_getPoint_success = 82,
        transaction_notify_getPoint_failed = 83
    }

    public enum PaymentStatus
    {
        payment_start = 1500,
        payment_cancel = 4100,
        payment_error = 4200,
        payment_deferred = 4300,
        payment_success = 4000,
    }

    public static readonly bool SET_SHOULD_SEND_TRANSACTION_UPDATE = false;

    public delegate void OnNetworkError (string message);
    public delegate void OnPurchaseComplete ();
    public delegate void OnPurchaseCancel (string mes);
    public delegate void OnPurchaseDeferred ();
    public delegate void OnPaymentNotifiyComplete (PaymentStatus status);
    public delegate void OnInitializeSuccess ();
    public delegate void OnInitializeFailed ();
    public delegate void OnCompleteQueryInvenory (string status,int purchasesCount);//unity-api -> tansaction-manager

    public event OnNetworkError _OnNetworkError;
    public event OnPurchaseComplete _OnPurchaseComplete;
    public event OnPurchaseCancel _OnPurchaseCancel;
    public event OnPurchaseDeferred _OnPurchaseDeferred;
    public event OnPaymentNotifiyComplete _OnPaymentNotifiyComplete;
    public event OnInitializeSuccess _OnInitializeSuccess;
    public event OnInitializeFailed _OnInitializeFailed;
    public event OnCompleteQueryInvenory _OnCompleteQueryInvenory;

    public bool useOnGUIDebug;
    public int transaction_id = -1; //サーバ側のID:状態をまたがってsync
    public int purchaseID; //=magisonse_purchaseID
    public string productID; //itunes:MasterShop.ProductID1Ststring android: dr.larva.value+purchaseID
    public int[] next_status_candidates;
    public bool isBackgroundQueryInventory;
    public string user;
    public PostReceiptController postReceiptController;
    private bool isManualInit = false;
    private bool isDirectNotifyPayment = false; //RetryFromPurchase

    private PostReceiptController.Recepit recepit = new PostReceiptController.Recepit (); //PaymentController.Transaction_Statusを更新する
    private string error = string.Empty;
    private string appkey = string.Empty;
    private List<string> productIDorSKU = new List<string>();
    private float viewChangeIntarval = 0.3f;

    protected void Init(bool isManualInit = false)
    {

        this.isManualInit = isManualInit;
        appkey = SysGame.Config.APP_KEY;//this must be configured manually by depolyer
        #if UNITY_EDITOR
        Debug.Log("PaymentController ::" + appkey);
        #endif
    }

    public void SetProduct (List<string> productList)
    {
        productIDorSKU = productList;

    }


    //［全体の流れ］＊以下をMagicStone.Shop.RequestItemで実装済み。
    //unity以下がメソッド呼出し
    /*
         * magicID:ItemManager.ItemData[ID] <ID=シート番号（MasterShop.ProductID1Ststring)
         * magicD->purchaseID to server
         * for itunes:purchaseID -> productID:"dr.larva.value"+purchaseID
         * for android:purchaseID -> sku
         * ::PrimeWork.Purchase(purchaseID ,productID)
         * PaymentController.TranscationStatus=transaction_begin,
         */
    public void Purchase (int purchaseID ,string productID)
    {
        #if UNITY_EDITOR
        Debug.Log("Purchase::ID->" + purchaseID + "::product->" + productID);
        #endif
        isManualInit = false;
        this.purchaseID = purchaseID;
        this.productID = productID;

        PlayerPrefs.SetInt (PlayerPrefsKeys.PURCHASE_ID, purchaseID);
        PlayerPrefs.SetString (PlayerPrefsKeys.PRODUCT_ID, productID);

        SetTransaction (Transaction_status.transaction_begin);
    }

    public void SetTransaction (Transaction_status status, string mes = "")
    {
        PlayerPrefs.SetInt (PlayerPrefsKeys.TRANSACTION_STATUS, (int)status);

        #if UNITY_EDITOR
        Debug.Log ("status:" + status.ToString () + "::" + System.DateTime.Now.ToString ());
        #endif

        switch (status) {
            case Transaction_status.transaction_begin:
                StartCoroutine (MagicStonePaymentBeginIE ());
                break;
            case Transaction_status.transaction_begin_success://サーバにトランザクションを送って状態をtransaction_beginにする
                SetTransaction (Transaction_status.transaction_start);
                break;
            case Transaction_status.transaction_begin_failed:
                if (_OnNetworkError != null) {
                    _OnNetworkError (mes);
                }
                break;
            case Transaction_status.transaction_start:
                StartCoroutine (MagicStonePaymentStateUpdate (next_status_candidates [0]));

                break;
            case Transaction_status.transaction_start_success://状態をtransaction_startに
                SetTransaction (Transaction_status.transaction_API_Init);
                break;
            case Transaction_status.transaction_start_failed:
                if (_OnNetworkError != null) {
                    _OnNetworkError (mes);
                }
                break;
            //ここからAPI依存
            case Transaction_status.transaction_API_Init://init
                InitAPI ();
                break;
            case Transaction_status.transaction_API_Init_success:
                if (_OnInitializeSuccess != null) {
                    _OnInitializeSuccess ();
                }
                //表示されないことがあるので
                if (!isManualInit) {
                    #if UNITY_EDITOR
                    Debug.Log ("transaction_API_Init_success");
                    #endif
                    SetTransaction (Transaction_status.transaction_queryInventory);
                }
                break;
            case Transaction_status.transaction_API_Init_failed:
                if (_OnInitializeFailed != null) {
                    _OnInitializeFailed ();
                }
                break;
            case Transaction_status.transaction_queryInventory://アイテム情報取得
                PreRequest ();
                break;
            case Transaction_status.transaction_queryInventory_success:
                #if UNITY_EDITOR
                Debug.Log ("transaction_queryInventory_success");
                #endif
                if (!isBackgroundQueryInventory) {
                    SetTransaction (Transaction_status.transaction_purchase);
                }
                break;

            case Transaction_status.transaction_queryInventory_nothing_to_buy:
                #if UNITY_EDITOR
                Debug.Log ("トランザクションが失敗したので回収できるものがありません");
                #endif
                if (!isBackgroundQueryInventory) {
                    SetTransaction (Transaction_status.transaction_purchase);
                }
                break;
            case Transaction_status.transaction_queryInventory_failed:
                #if UNITY_EDITOR
                Debug.Log ("transaction_queryInventory_failed" + mes);
                #endif
                if (_OnNetworkError != null) {
                    _OnNetworkError (mes);
                }
                break;

            case Transaction_status.transaction_purchase:
                #if UNITY_EDITOR
                Debug.Log ("transaction_purchase PaymentController.productId->" + productID);
                #endif

                PlayerPrefs.SetInt (PlayerPrefsKeys.RECEIPT_TRANSACTION_ID_WITHOUT_STATUS, transaction_id);
                if (String.IsNullOrEmpty (productID)) {
                    if (_OnNetworkError != null) {
                        _OnNetworkError (mes);
                    }
                    return;
                }

                PlayerPrefs.SetInt (PlayerPrefsKeys.IS_PURCHASE_START, 1);
                GoogleIAB.purchaseProduct (productID);
                break;
            case Transaction_status.transaction_purchase_succuess:
                #if UNITY_EDITOR
                Debug.Log ("transaction_purchase_succuess");
                #endif
                StopCallbackTimer ();
                SetTransaction (Transaction_status.transaction_notify_payment);
                break;
            case Transaction_status.transaction_purchase_failed:
                SetTransaction (Transaction_status.transaction_notify_payment);
                break;

            case Transaction_status.trancaction_purchase_cancel:
                if (_OnPurchaseCancel != null) {
                    _OnPurchaseCancel (mes);
                }
                #if UNITY_EDITOR
                Debug.Log ("trancaction_purchase_cancels");
                #endif
                SetTransaction (Transaction_status.transaction_notify_payment);
                break;

            case Transaction_status.transaction_purchase_deferred:
                #if UNITY_EDITOR
                Debug.Log ("transaction_purchase_deferred");
                #endif
                if (_OnPurchaseDeferred != null) {
                    _OnPurchaseDeferred ();
                }
                SetTransaction (Transaction_status.transaction_notify_payment);
                break;

            case Transaction_status.transaction_notify_payment://通信する機能状（機能状態チェックも必要：ダウンとか）
                //ここからパラメータでステータスを切り替える
                recepit.status = PlayerPrefs.GetInt (PlayerPrefsKeys.RECEIPT_TRANSACTION_STATUS, recepit.status);
                StartCoroutine (MagicStonePaymentStateUpdate (recepit.status));
                break;
            case Transaction_status.transaction_notify_payment_success://通信成功時（ステータスパラメータに応じてtransaction_notify_getPointに繋げる）
                StopCallbackTimer ();
                PlayerPrefs.SetInt (PlayerPrefsKeys.IS_PURCHASE_START, 0);
                if (_OnPaymentNotifiyComplete != null) {
                    #if UNITY_EDITOR
                    Debug.Log ("transaction_notify_payment_success");
                    #endif
                    _OnPaymentNotifiyComplete ((PaymentStatus)PlayerPrefs.GetInt (PlayerPrefsKeys.RECEIPT_TRANSACTION_STATUS, recepit.status));
                }

                if (recepit.status == (int)PaymentStatus.payment_success) {
                    SetTransaction (Transaction_status.transaction_queryInventory);
                }
                break;
            case Transaction_status.transaction_notify_payment_failed:
                if (_OnNetworkError != null) {
                    _OnNetworkError (mes);
                }
                break;
            // androidのみ
            case Transaction_status.transaction_consume:
                #if UNITY_EDITOR
                Debug.Log ("transaction_consume ->" + productID);
                #endif
                GoogleIAB.consumeProduct (productID);
                break;
            case Transaction_status.transaction_consume_success:
                if (_OnPurchaseComplete != null) {
                    #if UNITY_EDITOR
                    Debug.Log ("transaction_consume_success");
                    #endif
                    _OnPurchaseComplete ();
                }
                SetTransaction (Transaction_status.transaction_notify_getPoint);
                break;
            case Transaction_status.transaction_consume_failed:
                if (_OnNetworkError != null) {
                    _OnNetworkError (mes);
                }
                SetTransaction (Transaction_status.transaction_notify_payment);
                break;
            case Transaction_status.transaction_notify_getPoint:
                postReceiptController.PostRecipt (recepit);
                break;
            case Transaction_status.transaction_notify_getPoint_success:

                break;
            case Transaction_status.transaction_notify_getPoint_failed:
                if (_OnNetworkError != null) {
                    _OnNetworkError (mes);
                }
                break;
        }
    }

    public bool ShoudSpecificRetry ()
    {
        int status = PlayerPrefs.GetInt (PlayerPrefsKeys.TRANSACTION_STATUS);

        if (status == (int)PaymentController.Transaction_status.transaction_purchase_succuess ||
            status == (int)PaymentController.Transaction_status.transaction_consume ||
            status == (int)PaymentController.Transaction_status.transaction_consume_failed ||
            status == (int)PaymentController.Transaction_status.transaction_notify_payment ||
            status == (int)PaymentController.Transaction_status.transaction_notify_payment_failed
        ) {
            return true;
        } else {
            return false;
        }
    }

    public bool IsSuccessPayment ()
    {
        int recepitS = (int)PaymentStatus.payment_success;
        if (PlayerPrefs.GetInt (PlayerPrefsKeys.RECEIPT_TRANSACTION_STATUS, recepit.status) == recepitS
            || PlayerPrefs.GetInt (PlayerPrefsKeys.RECEIPT_TRANSACTION_STATUS, recepit.status) == 0) {
            return true;
        } else {
            return false;
        }
    }

    public bool isEndPurchase ()
    {
        int status = PlayerPrefs.GetInt (PlayerPrefsKeys.TRANSACTION_STATUS);
        if (status == (int)PaymentController.Transaction_status.transaction_purchase &&
            Application.platform == RuntimePlatform.Android) {
            return true;
        }
        return false;
    }

    public void RetryFromPurchase ()
    {
        #if UNITY_EDITOR
        Debug.Log ("RetryFromPurchase() consume-->confirm from requestdata-->post");
        #endif
        transaction_id = PlayerPrefs.GetInt (PlayerPrefsKeys.RECEIPT_TRANSACTION_ID_WITHOUT_STATUS);
        PlayerPrefs.SetInt (PlayerPrefsKeys.RECEIPT_TRANSACTION_ID, transaction_id);
        isDirectNotifyPayment = true;
        Init ();
        InitAPI ();
    }


    public void SpecificRetry ()
    {
        int status = PlayerPrefs.GetInt (PlayerPrefsKeys.TRANSACTION_STATUS);
        switch (status) {
            case (int)PaymentController.Transaction_status.transaction_purchase_succuess:
                //レシートとトランザクションアイディタを保存している
                #if UNITY_EDITOR
                Debug.Log ("RetryFromPurchase() consume-->confirm from requestdata-->post");
                #endif
                transaction_id = PlayerPrefs.GetInt (PlayerPrefsKeys.RECEIPT_TRANSACTION_ID);
                purchaseID = PlayerPrefs.GetInt (PlayerPrefsKeys.PURCHASE_ID);
                productID = PlayerPrefs.GetString (PlayerPrefsKeys.PRODUCT_ID);
                SetTransaction (Transaction_status.transaction_notify_payment);
                break;
            case (int)PaymentController.Transaction_status.transaction_consume:
                transaction_id = PlayerPrefs.GetInt (PlayerPrefsKeys.RECEIPT_TRANSACTION_ID);
                purchaseID = PlayerPrefs.GetInt (PlayerPrefsKeys.PURCHASE_ID);
                productID = PlayerPrefs.GetString (PlayerPrefsKeys.PRODUCT_ID);
                SetTransaction (Transaction_status.transaction_consume);
                break;
            case (int)PaymentController.Transaction_status.transaction_consume_failed:
                #if UNITY_EDITOR
                Debug.Log ("RetryFromPurchase() consume");
                #endif
                transaction_id = PlayerPrefs.GetInt (PlayerPrefsKeys.RECEIPT_TRANSACTION_ID);
                purchaseID = PlayerPrefs.GetInt (PlayerPrefsKeys.PURCHASE_ID);
                productID = PlayerPrefs.GetString (PlayerPrefsKeys.PRODUCT_ID);
                SetTransaction (Transaction_status.transaction_consume);
                break;
            case (int)PaymentController.Transaction_status.transaction_notify_payment:
            case (int)PaymentController.Transaction_status.transaction_notify_payment_failed:
                transaction_id = PlayerPrefs.GetInt (PlayerPrefsKeys.RECEIPT_TRANSACTION_ID);           
                recepit.status = PlayerPrefs.GetInt (PlayerPrefsKeys.RECEIPT_TRANSACTION_STATUS);
                SetTransaction (Transaction_status.transaction_notify_payment);
                break;
            case (int)PaymentController.Transaction_status.transaction_notify_payment_success:
                transaction_id = PlayerPrefs.GetInt (PlayerPrefsKeys.RECEIPT_TRANSACTION_ID);
                recepit.status = PlayerPrefs.GetInt (PlayerPrefsKeys.RECEIPT_TRANSACTION_STATUS);
                if (Application.platform == RuntimePlatform.IPhonePlayer) {
                    SetTransaction (Transaction_status.transaction_notify_getPoint);
                }
                if (Application.platform == RuntimePlatform.Android) {
                    SetTransaction (Transaction_status.transaction_queryInventory);
                }
                break;
        }
        base.Retry ();
    }

    public void _OnResumeOrOnApplicationlunchFinish (string status = "")
    {
        GoogleIAB.queryInventory (productIDorSKU.ToArray ());
    }

    public override void Retry ()
    {
        int status = PlayerPrefs.GetInt (PlayerPrefsKeys.TRANSACTION_STATUS);
        if (status == (int)PaymentController.Transaction_status.transaction_none ||
            //api
            status == (int)PaymentController.Transaction_status.transaction_API_Init ||
            status == (int)PaymentController.Transaction_status.transaction_API_Init_success ||
            status == (int)PaymentController.Transaction_status.transaction_API_Init_failed ||
            //プリクエスト
            status == (int)PaymentController.Transaction_status.transaction_queryInventory ||
            status == (int)PaymentController.Transaction_status.transaction_queryInventory_success ||
            status == (int)PaymentController.Transaction_status.transaction_queryInventory_failed ||
            //トランザクションタイムアウトの可能性
            status == (int)PaymentController.Transaction_status.transaction_begin ||
            status == (int)PaymentController.Transaction_status.transaction_start ||

            status == (int)PaymentController.Transaction_status.transaction_begin_success ||
            status == (int)PaymentController.Transaction_status.transaction_begin_failed ||
            status == (int)PaymentController.Transaction_status.transaction_start_success ||
            status == (int)PaymentController.Transaction_status.transaction_start_failed ||
            //android이 purchaseSucceededEvent(再支払i)へ行っていない場合
            status == (int)PaymentController.Transaction_status.transaction_purchase ||

            status == (int)PaymentController.Transaction_status.transaction_queryInventory_nothing_to_buy ||
            status == (int)PaymentController.Transaction_status.trancaction_purchase_cancel ||
            status == (int)PaymentController.Transaction_status.transaction_purchase_failed
        ) {
            purchaseID = PlayerPrefs.GetInt (PlayerPrefsKeys.PURCHASE_ID);
            productID = PlayerPrefs.GetString (PlayerPrefsKeys.PRODUCT_ID);
            SetTransaction (Transaction_status.transaction_begin);
        }

        base.Retry ();
    }

    void _OnSuccess ()
    {
    }

    void _OnFailed ()
    {
    }

    void _OnRetry ()
    {
    }

    void _OnProgress (float progress)
    {
    }

    //ここからAPI依存

    protected void InitAPI ()
    {
        GoogleIAB.init (appkey);
    }


    void PreRequest ()
    {
        GoogleIAB.queryInventory (productIDorSKU.ToArray ());
    }

    //PostReciptController->tansaction_queryInventory_nothing_to_buyでよばれる
    public void FinishPendingTransactions ()
    {
    }

    #region GoogleIAB　event listeners
    // Listens to all the IAB events
    void OnEnable()
    {
        // Listen to all events for illustration purposes
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent+=purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }

    void OnDisable()
    {
        // Remove all event handlers
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent-= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

    // init

    void billingSupportedEvent()
    {
        SetTransaction (Transaction_status.transaction_API_Init_success);
    }

    void billingNotSupportedEvent(string error)
    {
        SetTransaction (Transaction_status.transaction_API_Init_failed, error);
    }


    // query query

    void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        if (_OnCompleteQueryInvenory != null) {
            _OnCompleteQueryInvenory ("success", purchases.Count);
        }

        if (purchases.Count > 0) {
        
            long shopitemid = GetShopItemID (purchases [0].productId);
           
            purchaseID = (int)shopitemid;
            productID = purchases [0].productId;

            transaction_id = PlayerPrefs.GetInt (PlayerPrefsKeys.RECEIPT_TRANSACTION_ID);
            //for RetryFromPurchase
            if (isDirectNotifyPayment) {
                PlayerPrefs.SetInt(PlayerPrefsKeys.RECEIPT_TRANSACTION_STATUS , (int)PaymentStatus.payment_success);
                recepit.status = PlayerPrefs.GetInt (PlayerPrefsKeys.RECEIPT_TRANSACTION_STATUS, recepit.status);
           
                SetTransaction (Transaction_status.transaction_notify_payment);
            } else {
                SetTransaction (Transaction_status.transaction_consume);
            }



        } else {
            #if UNITY_EDITOR
            Debug.Log("PaymentController::trabsactionId:" +transaction_id+ "::"+ PlayerPrefs.GetInt (PlayerPrefsKeys.RECEIPT_TRANSACTION_ID_WITHOUT_STATUS));
            #endif
            if(isDirectNotifyPayment)
            {
                transaction_id = PlayerPrefs.GetInt (PlayerPrefsKeys.RECEIPT_TRANSACTION_ID_WITHOUT_STATUS);
                PlayerPrefs.SetInt(PlayerPrefsKeys.RECEIPT_TRANSACTION_STATUS , (int)PaymentStatus.payment_error);
                recepit.status = PlayerPrefs.GetInt (PlayerPrefsKeys.RECEIPT_TRANSACTION_STATUS, recepit.status);
                SetTransaction (Transaction_status.transaction_notify_payment);
            }else{
                SetTransaction (Transaction_status.transaction_queryInventory_nothing_to_buy);
            }
        }

    }

    void queryInventoryFailedEvent(string error)
    {
        #if UNITY_EDITOR
        Debug.Log ("queryInventoryFailedEvent" + error);
        #endif
        if (_OnCompleteQueryInvenory != null) {
            _OnCompleteQueryInvenory ("failed", 0);
        }

        recepit.status = (int)PaymentStatus.payment_error;
        SetTransaction (Transaction_status.transaction_queryInventory_failed, error);
        SavePaymentErrorLog ("[queryInventoryFailedEvent] :" + error);
    }

    // purchase

    void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
        #if UNITY_EDITOR
        Debug.Log("purchaseCompleteAwaitingVerificationEvent");
        #endif
        StopCallbackTimer();
        PlayerPrefs.SetInt(PlayerPrefsKeys.TRANSACTION_STATUS,(int)Transaction_status.transaction_purchase_succuess);
        PlayerPrefs.SetInt(PlayerPrefsKeys.RECEIPT_TRANSACTION_ID, transaction_id);
    }

    void purchaseSucceededEvent(GooglePurchase purchase)
    {
        #if UNITY_EDITOR
        Debug.Log("purchaseSucceededEvent");
        #endif
        StopCallbackTimer();
        recepit.status = (int)PaymentStatus.payment_success;
        PlayerPrefs.SetInt(PlayerPrefsKeys.RECEIPT_TRANSACTION_STATUS , recepit.status);
        recepit.android_data_signature = purchase.signature;
        recepit.android_product_id = purchase.productId;
        recepit.android_purchase_data = WWW.EscapeURL(purchase.originalJson);
        postReceiptController.SaveRecepit(recepit);

        Invoke("purchaseSucceededEventInvoke",viewChangeIntarval);
    }

    void purchaseSucceededEventInvoke()
    {
        SetTransaction (Transaction_status.transaction_purchase_succuess);
    }

    void purchaseFailedEvent(string message, int code)
    {
        #if UNITY_EDITOR
        Debug.Log("purchaseFailedEvent" + message + code);
        #endif
        StopCallbackTimer();
        recepit.status = (int)PaymentStatus.payment_error;
        PlayerPrefs.SetInt(PlayerPrefsKeys.RECEIPT_TRANSACTION_STATUS , recepit.status);
        error = message;

        Invoke("purchaseFailedEventInvoke" , viewChangeIntarval);
    }

    void purchaseFailedEventInvoke()
    {
        SavePaymentErrorLog ("[purchaseFailedEvent] :" + error);
        SetTransaction (Transaction_status.transaction_purchase_failed);
    }
    // consume

    void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        #if UNITY_EDITOR
        Debug.Log("consumePurchaseSucceededEvent");
        #endif
        recepit.status = (int)PaymentStatus.payment_success;

        recepit.android_data_signature = purchase.signature;
        recepit.android_product_id = purchase.productId;
        recepit.android_purchase_data = WWW.EscapeURL( purchase.originalJson );
        postReceiptController.SaveRecepit (recepit);
        SetTransaction (Transaction_status.transaction_consume_success);
    }

    void consumePurchaseFailedEvent(string error)
    {
        #if UNITY_EDITOR
        Debug.Log("consumePurchaseFailedEvent" + error);
        #endif
        SavePaymentErrorLog ("[consumePurchaseFailedEvent] :" + error);

        recepit.status = (int)PaymentStatus.payment_error;
        SetTransaction (Transaction_status.transaction_consume_failed);
    }


    #endregion

    //web api
    private IEnumerator MagicStonePaymentBeginIE ()
    {
        var template = new WWWTemplete.MagicStonePaymentBegin ();

        #if UNITY_EDITOR
        Debug.Log ("MagicStonePaymentBeginIE()");
        #endif

        bool success = false;

        using (var www = template.GetWWW (purchaseID)) {
            yield return www;

            if (www.isDone) {
                connectionErrorMessage = www.error;

                if (String.IsNullOrEmpty (connectionErrorMessage)) {
                    json = template.DeserializeJSON (www);

                    //save idをレシートのトランザクションIDにいれる
                    if (json.isOk<WebApi.PostMagicStonePaymentBegin> ()) {
                        var resp = (WebApi.PostMagicStonePaymentBegin)json;
                        
                        transaction_id = resp.transaction_id;
                        next_status_candidates = resp.next_status_candidates;
                        recepit.transaction_id = transaction_id;
                        success = true;

                        #if UNITY_EDITOR
                        Debug.Log ("transaction_id" + transaction_id);
                        foreach (var status in next_status_candidates) {
                            Debug.Log ("next_status " + status);
                        }
                        #endif

                        SetTransaction (Transaction_status.transaction_begin_success);
                    }
                }
            }
        }

        if (!success) {
            //retry
            SetTransaction (Transaction_status.transaction_begin_failed);
        }else {
            #if UNITY_EDITOR
            Debug.Log ("MagicStonePaymentBeginIE()::transaction_id" + transaction_id);
            #endif
        }
    }

    private IEnumerator MagicStonePaymentStateUpdate (int status)
    {
        var template = new WWWTemplete.MagicStonePaymentStateUpdate ();
        
        #if UNITY_EDITOR
        Debug.Log ("MagicStonePaymentStateUpdateIE()");
        #endif
        
        bool success = false;

        using (var www = template.GetWWW (transaction_id ,status)) {
            yield return www;
            
            if (www.isDone) {
                connectionErrorMessage = www.error;
                
                if (String.IsNullOrEmpty (connectionErrorMessage)) {
                    json = template.DeserializeJSON (www);
                    //切り替え
                    if (json.isOk<WebApi.PutMagicStonePaymentStateUpdate> ()) {
                        var resp = (WebApi.PutMagicStonePaymentStateUpdate)template.DeserializeJSON (www);
                        
                        transaction_id = resp.transaction_id;
                        next_status_candidates = resp.next_status_candidates;
                        recepit.transaction_id = transaction_id;
                        isDirectNotifyPayment = false;

                        #if UNITY_EDITOR
                        Debug.Log ("transaction_id" + transaction_id);
                        #endif

                        if(status == (int)PaymentStatus.payment_cancel ||
                            status == (int)PaymentStatus.payment_error ||
                            status == (int)PaymentStatus.payment_deferred	||
                            status == (int)PaymentStatus.payment_success)
                        {
                            SetTransaction(Transaction_status.transaction_notify_payment_success);
                        }else{
                            SetTransaction (Transaction_status.transaction_start_success);
                        }
                        success = true;
                    }

                }
            }
        }
        
        if (!success) {
            //retry
            if(status == (int)PaymentStatus.payment_cancel ||
                status == (int)PaymentStatus.payment_error ||
                status == (int)PaymentStatus.payment_success )
            {
                SetTransaction(Transaction_status.transaction_notify_payment_failed);
            }else{

                SetTransaction (Transaction_status.transaction_start_failed);
            }
        } 
    }

    //非同期状態の管理

    public virtual void OnApplicationPause(bool state)
    {
        #if UNITY_EDITOR
        Debug.Log("OnApplicationPause" + state.ToString());
        #endif

        StopCallbackTimer();
        
        if (state == false)
        {
            if (PlayerPrefs.GetInt(PlayerPrefsKeys.IS_PURCHASE_START) == 1)
            {
                StartCallbackTimer();
            }
        }
    }
    
    void StartCallbackTimer()
    {
        StartCoroutine("CallBackTimer");
    }
    
    void StopCallbackTimer()
    {
        StopCoroutine("CallBackTimer");
    }
    
    IEnumerator CallBackTimer()
    {
        float t = 0;
        float s = 5f;
        while (true)
        {
            #if UNITY_EDITOR
            Debug.Log("CallbackTimer t=" + t);
            #endif
            
            t += Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
            if (t > s)
            {
                if (_OnNetworkError != null)
                {
                    #if UNITY_EDITOR
                    Debug.Log("PaymentController :: OnNetworkError");
                    #endif
                    _OnNetworkError("no call back");
                } 
                break;
            }
            else
            {
                #if UNITY_EDITOR
                Debug.Log("CallBackTimer :" + t);
                #endif
            }
        }
    }

    public static string GetRecentReceipt()
    {
        var csv = PlayerPrefs.GetString (PostReceiptController.PlayerPrefsKeys.RECENT_RECEIPT_ID);

        if (!String.IsNullOrEmpty (csv)) {
            var currentIDList = PostReceiptController.ToListInt (csv);
            currentIDList.Reverse();
            csv = PostReceiptController.ToCSV (currentIDList);
        }

        string encryptred = string.Empty;
        string iv = RandomIV ();
        encryptred = Crypto.Encryptor (csv, "YOUR_16_BYTE_KEY", iv);
        var postdata = new JSONObject ();
        postdata.Add ("cdata", encryptred);
        postdata.Add ("iv",Crypto.GetBase64(iv));
        return postdata.ToString ();
    }
    
    public static string GetCryptedTransactionID()
    {
        var csv = PlayerPrefs.GetString (PostReceiptController.PlayerPrefsKeys.RECEIPT_TRANSACTION_ID_LIST);
        var encryptred = string.Empty;
        var iv = RandomIV ();
        if(!String.IsNullOrEmpty(csv))
        {
             encryptred = Crypto.Encryptor (csv, "YOUR_16_BYTE_KEY", iv);
        }
        

        var postdata = new JSONObject ();
        postdata.Add ("rdata", encryptred);
        postdata.Add ("iv", Crypto.GetBase64(iv));
        return postdata.ToString ();
    }

    private long GetShopItemID(string product_id)
    {
        DRData.DRDataShop shopdata = DRData.DRDataManager.Instance.EconomyManager.ShopPaidCurrency;
        long _id = -1;
        DRData.EPlatformType platform = Application.platform == RuntimePlatform.Android ? DRData.EPlatformType.Android : DRData.EPlatformType.iOS;
        List<DRData.DRDataShopProduct> products = shopdata.ProductListDict [platform];
        foreach (var product in products) {
            if ( product.ProductID == product_id) {
                _id = product.ID;
                break;
            }
        }
        return _id;

    }

    public static void DeleteDataRelatedToPayment()
    {
        if (Debug.isDebugBuild) {

            var csv = PlayerPrefs.GetString (PostReceiptController.PlayerPrefsKeys.RECEIPT_TRANSACTION_ID_LIST);

            var IDList = PostReceiptController.ToListInt (csv);

            for (int i = 0; i < IDList.Count; i++) {
                PlayerPrefs.DeleteKey (PostReceiptController.PlayerPrefsKeys.ITUNES_RECEIPT_DATA + IDList [i].ToString ());
                PlayerPrefs.DeleteKey (PostReceiptController.PlayerPrefsKeys.ITUNES_PRODUCT_ID + IDList [i].ToString ());
                
                PlayerPrefs.DeleteKey (PostReceiptController.PlayerPrefsKeys.ANDROID_DATA_SIGNATURE + IDList [i].ToString ());
                PlayerPrefs.DeleteKey (PostReceiptController.PlayerPrefsKeys.ANDROID_PRODUCT_ID + IDList [i].ToString ());
                PlayerPrefs.DeleteKey (PostReceiptController.PlayerPrefsKeys.ANDROID_PURCHASE_DATA + IDList [i].ToString ());
                
            }
            
            PlayerPrefs.DeleteKey (PaymentController.PlayerPrefsKeys.RECEIPT_TRANSACTION_STATUS);
            PlayerPrefs.DeleteKey (PaymentController.PlayerPrefsKeys.TRANSACTION_STATUS);
            PlayerPrefs.DeleteKey (PaymentController.PlayerPrefsKeys.RECEIPT_TRANSACTION_ID);
            PlayerPrefs.DeleteKey (PaymentController.PlayerPrefsKeys.PURCHASE_ID);
            PlayerPrefs.DeleteKey (PaymentController.PlayerPrefsKeys.PRODUCT_ID);
            PlayerPrefs.DeleteKey (PostReceiptController.PlayerPrefsKeys.RECEIPT_TRANSACTION_ID_LIST);
        }
    }

    public static string GetCryptedErrorStatus ()
    {
        #if UNITY_EDITOR
        Debug.Log("GetCryptedErrorStatus");
        #endif
        var errorLog = PlayerPrefs.GetString (PlayerPrefsKeys.ERROR_LOG);
        //デリートしない
        var encypted = string.Empty;
        var iv = RandomIV ();
        if (!String.IsNullOrEmpty (errorLog)) {
            encypted = Crypto.Encryptor (errorLog, "YOUR_16_BYTE_KEY", iv);
        }
        
        var postdata = new JSONObject ();
        postdata.Add ("status", encypted);
        postdata.Add ("iv", Crypto.GetBase64 (iv));
        return postdata.ToString ();
    }

    void SavePaymentErrorLog (string mes)
    {
        var currentErrorStatus = ToListString( PlayerPrefs.GetString (PlayerPrefsKeys.ERROR_LOG));

        if (mes.Length > 300) {
            try {
                mes = mes.Remove (299);
            } catch {
                mes = "unknown error";
            }
            
        }
        mes = "[" + mes + "date:" + System.DateTime.Now.ToString () + "]";
        currentErrorStatus.Add (mes);

        Queue<string> statusQueue = new Queue<string> ();

        for (int i = 0; i < currentErrorStatus.Count; i++) {
            statusQueue.Enqueue (currentErrorStatus [i]);
        }
        
        if (statusQueue.Count > 20) {
            statusQueue.Dequeue ();
        }
        
        currentErrorStatus.Clear ();
        
        for (int i = statusQueue.Count, j = 0; j < i; j++) {
            currentErrorStatus.Add (statusQueue.Dequeue ());
        }
        
        //カンマセパレートでString配列にプレーヤープリファレンスにいれる
        PlayerPrefs.SetString (PlayerPrefsKeys.ERROR_LOG, ToCSV (currentErrorStatus));
    }

    public string ToCSV (List<string> idlist)
    {
        List<string> convertedList = idlist.ConvertAll <string>(delegate(string x) {return x.ToString ();});
        string[] array = convertedList.ToArray ();
        return string.Join ("#", array);
    }


    public List<string> ToListString (string csv)
    {
        
        List<string> idlist = new List<string> ();
        if (!String.IsNullOrEmpty (csv)) {
            string[] list = csv.Split (new char[] { '#' });
            for (int i = 0; i < list.Length; i++) {
                idlist.Add (list [i]);
            }
        }
        
        
        return idlist;
    }

    public static string RandomIV ()
    {
        
        string[] characters = new string[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "a",
            "b",
            "c",
            "d",
            "e",
            "f",
            "g",
            "h",
            "i",
            "j",
            "k",
            "l",
            "m",
            "n",
            "o",
            "p",
            "q",
            "r",
            "s",
            "t",
            "u",
            "v",
            "w",
            "x",
            "y",
            "z"
        };
        var length = 16;
        var sb = new System.Text.StringBuilder ();
        int limit = 256 - (256 % characters.Length);
        byte[] buffer = new byte[1];
        using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider ()) {
            while (sb.Length < length) {
                rng.GetBytes (buffer);
                if (buffer [0] < limit) {
                    sb.Append (characters [buffer [0] % characters.Length]);
                }
            }
        }
        return sb.ToString ();

    } 
}
