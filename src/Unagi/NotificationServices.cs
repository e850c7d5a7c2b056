/*
 * Wraps a static Android Java helper for notifications: creating and deleting notification
 * channels, registering notifications under a key, cancelling one or all of them, and asking the
 * helper to handle a pending one. Each call builds a fresh Java class proxy and forwards its
 * arguments, and methods returning bool pass the Java result straight back. Delivery comes back by
 * name: SetCallback stores a delegate and registers this object's name and ReceiveNotification,
 * which hands the incoming string to that delegate through Instance. The component is a persistent
 * singleton found or created on demand.
 */
using UnityEngine;

namespace Unagi
{
    namespace Notification
    {
        namespace Android
        {
            public class NotificationServices : MonoBehaviour
            {

                #region Singleton
                /// <summary>
                /// Cached singleton; Instance fills it and Awake only compares against it.
                /// </summary>
                private static NotificationServices instance = null;
                public static NotificationServices Instance
                {
                    get
                    {
                        // Falls back from the cache to any component already in the scene, and
                        // only then creates an object named NotificationServices, the same name
                        // SetCallback passes to the helper.
                        if (instance == null)
                        {
                            instance = (NotificationServices)FindObjectOfType(typeof(NotificationServices));
                            if (instance == null)
                            {
                                GameObject hostObj = new GameObject("NotificationServices");
                                instance = hostObj.AddComponent<NotificationServices>();
                            }
                        }
                        return instance;
                    }
                }

                void Awake()
                {
                    // Any component other than the cached one destroys its host object.
                    if (instance != null && instance != this)
                    {
                        Destroy(gameObject);
                    }
                    // Keeps the host across scene loads so the registered object name stays
                    // reachable.
                    DontDestroyOnLoad(gameObject);
                }
                #endregion

                #region プッシュ通知情報受信時処理用コールバック
                // コールバック
                private ReceiveNotificationDelegate receiveNotification;

                #region プッシュ通知情報受信時処理用コールバック
                /// <summary>
                /// 通知チャネル準備処理を避けて通る際に呼び出す
                /// </summary>
                public void DoNotImplicitlySetupDefaultNotificationChannel()
                {
                    // Returns nothing and sets no state here; its whole effect lies in the helper.
                    AndroidJavaClass helper = new AndroidJavaClass("jp.co.dorvanix.lib.Notification.UNNotificationHelper");
                    helper.CallStatic(
                        "doNotImplicitlySetupDefaultNotificationChannel");
                }

                /// <summary>
                /// 通知チャネルを作る
                /// </summary>
                /// <returns>trueで成功</returns>
                public bool CreateNotificationChannel()
                {
                    // The initial true is replaced by the helper's answer before returning, so the
                    // returned value is always the Java result.
                    System.Boolean ret = true;

                    #region AndroidJavaClassクラスで外部実行
                    AndroidJavaClass helper = new AndroidJavaClass("jp.co.dorvanix.lib.Notification.UNNotificationHelper");
                    // Calls createNotificationChannel with no arguments, unlike the overload below
                    // that supplies identifier, name, importance and vibration.
                    ret = helper.CallStatic<System.Boolean>(
                        "createNotificationChannel");
                    #endregion

                    return ret;
                }

                /// <summary>
                /// 通知チャネルを作る
                /// </summary>
                /// <returns>trueで成功</returns>
                public bool CreateNotificationChannel(
                    string identifier,
                    string name,
                    int importance,
                    bool enableVibration)
                {
                    System.Boolean ret = true;

                    #region AndroidJavaClassクラスで外部実行
                    AndroidJavaClass helper = new AndroidJavaClass("jp.co.dorvanix.lib.Notification.UNNotificationHelper");
                    // Arguments go in the order identifier, name, importance, enableVibration;
                    // importance is passed as a plain int with no range check here.
                    ret = helper.CallStatic<System.Boolean>(
                        "createNotificationChannel",
                        identifier,
                        name,
                        importance,
                        enableVibration);
                    #endregion

                    return ret;
                }

                /// <summary>
                /// 通知チャネルを削除する
                /// </summary>
                /// <returns>trueで成功</returns>
                public bool DeleteNotificationChannel()
                {
                    // As with the create methods, the starting true is always replaced by the
                    // helper's answer.
                    System.Boolean ret = true;

                    #region AndroidJavaClassクラスで外部実行
                    AndroidJavaClass helper = new AndroidJavaClass("jp.co.dorvanix.lib.Notification.UNNotificationHelper");
                    ret = helper.CallStatic<System.Boolean>(
                        "deleteNotificationChannel");
                    #endregion

                    return ret;
                }

                /// <summary>
                /// 通知チャネルを削除する
                /// </summary>
                /// <returns>trueで成功</returns>
                public bool DeleteNotificationChannel(
                    string identifier)
                {
                    // Same pattern as the parameterless overload, but names the channel to delete
                    // by identifier.
                    System.Boolean ret = true;

                    #region AndroidJavaClassクラスで外部実行
                    AndroidJavaClass helper = new AndroidJavaClass("jp.co.dorvanix.lib.Notification.UNNotificationHelper");
                    ret = helper.CallStatic<System.Boolean>(
                    "deleteNotificationChannel",
                    identifier);
                    #endregion

                    return ret;
                }

                /// <summary>
                /// 通知受信時のコールバックを設定する
                /// </summary>
                /// <param name="receiveNotification">通知受信時のコールバック</param>
                public void SetCallback(
                    ReceiveNotificationDelegate receiveNotification)
                {
                    // The delegate is stored before registering; the two strings name this host
                    // object and the ReceiveNotification method below.
                    this.receiveNotification = receiveNotification;

                    #region AndroidJavaClassクラスで外部実行
                    AndroidJavaClass helper = new AndroidJavaClass("jp.co.dorvanix.lib.Notification.UNNotificationHelper");
                    helper.CallStatic(
                        "setCallback",
                        "NotificationServices",
                        "ReceiveNotification");
                    #endregion
                }

                /// <summary>
                /// 指定したキーで通知を登録する。
                /// 既に登録している場合は上書きされる。
                /// </summary>
                /// <param name="key">登録する際のキー</param>
                /// <param name="notification">通知内容</param>
                /// <param name="fireDate">通知日時</param>
                /// <param name="deadline">取り消し日時</param>
                public void RegistNotification(string key, UserNotification notification, string channelId = "", long fireDate = -1, long deadline = 0)
                {
                    #region AndroidJavaClassクラスで外部実行
                    // Arguments go key first, then the nine notification fields from Style to
                    // BigText, then channelId, fireDate and deadline; the defaults of an empty
                    // channel, -1 and 0 are forwarded unchanged, and a null notification throws on
                    // the first property read.
                    AndroidJavaClass helper = new AndroidJavaClass("jp.co.dorvanix.lib.Notification.UNNotificationHelper");
                    helper.CallStatic(
                        "registNotification",
                        key,
                        notification.Style,
                        notification.ContentTitle,
                        notification.ContentText,
                        notification.SmallIconResName,
                        notification.LargeIconPathName,
                        notification.BigContentTitle,
                        notification.SummaryText,
                        notification.BigPicturePathName,
                        notification.BigText,
                        channelId,
                        fireDate,
                        deadline);
                    #endregion
                }

                /// <summary>
                /// 指定したキーで登録している通知を取り消す。
                /// </summary>
                /// <param name="key"></param>
                public void CancelNotification(string key)
                {
                    #region AndroidJavaClassクラスで外部実行
                    // Passes the same key string used in RegistNotification; nothing is checked on
                    // this side.
                    AndroidJavaClass helper = new AndroidJavaClass("jp.co.dorvanix.lib.Notification.UNNotificationHelper");
                    helper.CallStatic(
                        "cancelNotification",
                        key);
                    #endregion
                }

                /// <summary>
                /// 登録している通知を取り消す。
                /// </summary>
                public void CancelAllNotification()
                {
                    #region AndroidJavaClassクラスで外部実行
                    AndroidJavaClass helper = new AndroidJavaClass("jp.co.dorvanix.lib.Notification.UNNotificationHelper");
                    helper.CallStatic(
                        "cancelAllNotification");
                    #endregion
                }

                /// <summary>
                /// 受信した通知情報を処理の続きに引き継ぐ。
                /// </summary>
                /// <param name="keyAndMessageString"></param>
                public void ReceiveNotification(string keyAndMessageString)
                {
                    // Reaches the delegate through Instance, so the one stored by SetCallback on
                    // the resolved singleton is invoked with the raw key and message string.
                    Instance.receiveNotification(keyAndMessageString);
                }

                /// <summary>
                /// このメソッドを呼ぶと通知済みにしてから、処理の続きに引き継ぐ。
                /// </summary>
                public bool HandleNotification()
                {
                    #region AndroidJavaClassクラスで外部実行
                    AndroidJavaClass helper = new AndroidJavaClass("jp.co.dorvanix.lib.Notification.UNNotificationHelper");
                    // The helper's boolean is returned directly, with no default on this side.
                    return helper.CallStatic<System.Boolean>(
                        "handleNotification");
                    #endregion
                }
                #endregion
                #endregion

                /// <summary>
                /// 通知受信時のコールバックイベント
                /// </summary>
                /// <param name="keyAndMessageString">通知で使われたKey名・通知メッセージ (区切り[:]切り文字列)</param>
                public delegate void ReceiveNotificationDelegate(string keyAndMessageString);
            }
        }
    }
}
