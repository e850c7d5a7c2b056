/*
 * Stores each purchase receipt's fields in PlayerPrefs under keys ending in its transaction id,
 * and tracks the ids in two comma-separated lists. PostRecipt starts a coroutine that reads the
 * fields back and sends them to the payment-complete API. On a parsed reply, it applies the
 * returned user, presents, set bonuses and stone counts. It then deletes the stored fields and
 * drops the id from the pending list, leaving it in the recent list. The outcome is reported to
 * paymentController, and on failure the stored receipt stays for a later send.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 課金のレシートを保存し、サーバーに送ってポイント（魔法石）付与を確定させる
/// 送信が終わるまでレシートはPlayerPrefsに残り、失敗しても再送できる
/// </summary>
public class PostReceiptController : MonoBehaviour
{
    /// <summary>
    /// These are key prefixes; each per-receipt key appends the transaction id, so transaction 42
    /// has its own set of five keys.
    /// </summary>
    public abstract class PlayerPrefsKeys
    {
        protected PlayerPrefsKeys () {}
        public static readonly string RECENT_RECEIPT_ID = "drif_recent_receipt_ids";
        public static readonly string RECEIPT_TRANSACTION_ID_LIST = "drif_receipt_transaction_ids";
        public static readonly string ITUNES_RECEIPT_DATA = "drif_itunes_receipt_data";
        public static readonly string ITUNES_PRODUCT_ID = "drif_itunes_product_id";
        public static readonly string ANDROID_DATA_SIGNATURE = "drif_android_data_signature";
        public static readonly string ANDROID_PRODUCT_ID = "drif_android_product_id";
        public static readonly string ANDROID_PURCHASE_DATA = "drif_android_purchase_data";
    }

    /// <summary>
    /// 1件の購入のレシート
    /// </summary>
    public class Recepit
    {
        /// <summary>
        /// Stays -1 until a real transaction id is set; saving and posting both use this value as
        /// the key suffix.
        /// </summary>
        public int transaction_id = -1;
        public int status;
        public string itunes_receipt_data = string.Empty;
        public string itunes_product_id = string.Empty;
        public string android_data_signature = string.Empty;
        public string android_product_id = string.Empty;
        public string android_purchase_data = string.Empty;
    }

    /// <summary>
    /// 送信結果を伝える課金管理
    /// </summary>
    public PaymentController paymentController;

    /// <summary>
    /// レシートを保存する（送信前）
    /// </summary>
    public void SaveRecepit (Recepit recepit)
    {
        string id = recepit.transaction_id.ToString ();
        PlayerPrefs.SetString (PlayerPrefsKeys.ITUNES_RECEIPT_DATA + id, recepit.itunes_receipt_data);
        PlayerPrefs.SetString (PlayerPrefsKeys.ITUNES_PRODUCT_ID + id, recepit.itunes_product_id);
        PlayerPrefs.SetString (PlayerPrefsKeys.ANDROID_DATA_SIGNATURE + id, recepit.android_data_signature);
        PlayerPrefs.SetString (PlayerPrefsKeys.ANDROID_PRODUCT_ID + id, recepit.android_product_id);
        PlayerPrefs.SetString (PlayerPrefsKeys.ANDROID_PURCHASE_DATA + id, recepit.android_purchase_data);

        AddID (PlayerPrefsKeys.RECEIPT_TRANSACTION_ID_LIST, recepit.transaction_id);
        AddID (PlayerPrefsKeys.RECENT_RECEIPT_ID, recepit.transaction_id);
        // Save writes the receipt to disk before any send starts, so it survives the app quitting
        // during the request.
        PlayerPrefs.Save ();
    }

    /// <summary>
    /// 保存したレシートをサーバーに送る
    /// </summary>
    public void PostRecipt (Recepit recepit)
    {
        // Only the id is passed, and the coroutine reads every field from PlayerPrefs, so
        // SaveRecepit must run first for the same id.
        StartCoroutine (PostReciptIE (recepit.transaction_id));
    }

    /// <summary>
    /// "1,2,3" を数値のリストにする（空文字は空リスト）
    /// </summary>
    public static List<int> ToListInt (string csv)
    {
        List<int> list = new List<int> ();
        if (String.IsNullOrEmpty (csv)) {
            return list;
        }
        foreach (string value in csv.Split (',')) {
            int id;
            // Pieces that do not parse are skipped, so "1,,x,3" gives [1, 3].
            if (int.TryParse (value, out id)) {
                list.Add (id);
            }
        }
        return list;
    }

    /// <summary>
    /// 数値のリストを "1,2,3" にする
    /// </summary>
    public static string ToCSV (List<int> list)
    {
        return String.Join (",", list.ConvertAll (id => id.ToString ()).ToArray ());
    }

    /// <summary>
    /// Reads, modifies and writes back a CSV list; an id already present is not added a second
    /// time.
    /// </summary>
    private static void AddID (string key, int id)
    {
        List<int> list = ToListInt (PlayerPrefs.GetString (key));
        if (!list.Contains (id)) {
            list.Add (id);
        }
        PlayerPrefs.SetString (key, ToCSV (list));
    }

    /// <summary>
    /// List.Remove drops only the first match, which is enough because AddID keeps the ids unique.
    /// </summary>
    private static void RemoveID (string key, int id)
    {
        List<int> list = ToListInt (PlayerPrefs.GetString (key));
        list.Remove (id);
        PlayerPrefs.SetString (key, ToCSV (list));
    }

    private IEnumerator PostReciptIE (int transactionId)
    {
        string id = transactionId.ToString ();
        var template = new WWWTemplete.MagicStonePaymentComplete ();
        WebApi.PutMagicStonePaymentComplete reply = null;

        using (var www = template.GetWWW (transactionId,
            PlayerPrefs.GetString (PlayerPrefsKeys.ITUNES_RECEIPT_DATA + id),
            PlayerPrefs.GetString (PlayerPrefsKeys.ITUNES_PRODUCT_ID + id),
            PlayerPrefs.GetString (PlayerPrefsKeys.ANDROID_PURCHASE_DATA + id),
            PlayerPrefs.GetString (PlayerPrefsKeys.ANDROID_DATA_SIGNATURE + id),
            PlayerPrefs.GetString (PlayerPrefsKeys.ANDROID_PRODUCT_ID + id))) {
            yield return www;

            // A transport error or an unparsed reply leaves reply null, which takes the failure
            // branch and keeps the stored receipt.
            if (www.isDone && String.IsNullOrEmpty (www.error)) {
                reply = template.DeserializeJSON (www) as WebApi.PutMagicStonePaymentComplete;
            }
        }

        if (reply != null) {
            Apply (reply);
            // 送信済みのレシートは消す（直近の購入IDには残す）
            PlayerPrefs.DeleteKey (PlayerPrefsKeys.ITUNES_RECEIPT_DATA + id);
            PlayerPrefs.DeleteKey (PlayerPrefsKeys.ITUNES_PRODUCT_ID + id);
            PlayerPrefs.DeleteKey (PlayerPrefsKeys.ANDROID_DATA_SIGNATURE + id);
            PlayerPrefs.DeleteKey (PlayerPrefsKeys.ANDROID_PRODUCT_ID + id);
            PlayerPrefs.DeleteKey (PlayerPrefsKeys.ANDROID_PURCHASE_DATA + id);
            RemoveID (PlayerPrefsKeys.RECEIPT_TRANSACTION_ID_LIST, transactionId);
            PlayerPrefs.Save ();
            // The controller is told only after the deletions are saved, so any handler sees the
            // receipt already removed.
            paymentController.SetTransaction (PaymentController.Transaction_status.transaction_notify_getPoint_success);
        } else {
            paymentController.SetTransaction (PaymentController.Transaction_status.transaction_notify_getPoint_failed);
        }
    }

    /// <summary>
    /// 付与結果（ユーザー情報・魔法石・贈り物・購入達成報酬）を反映する
    /// </summary>
    private static void Apply (WebApi.PutMagicStonePaymentComplete resp)
    {
        DRData.DRDataEconomyManager em = DRData.DRDataManager.Instance.EconomyManager;
        // The user record is replaced first, then each present and set-bonus record is passed to
        // ReplaceData for its table.
        DRData.DRDataManager.Instance.UserManager.ReplacePlayerRecord (resp.user);
        foreach (string record in resp.user_presents) {
            em.ReplaceData ("user_presents", record);
        }
        // The present count grows by the number of presents in this reply.
        DRTemporaryGameData.Network.PresentCount += resp.user_presents.Length;
        foreach (string record in resp.user_shop_item_set_bonuses) {
            em.ReplaceData ("user_shop_item_set_bonuses", record);
        }
        em.SetMagicStonesDetail (resp.freeMagicStones, resp.paidMagicStones);
        em.ResetCurrencyParameters ();
    }
}
