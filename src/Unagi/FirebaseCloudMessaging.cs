/*
 * Bridges push token registration and message delivery between Unity and an Android Java helper. A
 * single persistent component is found or created on demand; ObtainRegistrationToken stores four
 * callbacks and passes the helper this object's name and the names of the four public Receive
 * methods, which forward each incoming string to the matching stored callback through Instance.
 * SetRemoteNotificationOptions only forwards two icon names and keeps no state.
 */
using UnityEngine;

namespace Unagi
{
    namespace Notification
    {
        namespace Android
        {
            public class FirebaseCloudMessaging : MonoBehaviour
            {

                #region Singleton
                /// <summary>
                /// The cached instance; Instance fills it and Awake only compares against it.
                /// </summary>
                private static FirebaseCloudMessaging instance = null;
                public static FirebaseCloudMessaging Instance
                {
                    get
                    {
                        // Lookup order: the cached instance, then any existing component in the
                        // scene, then a new object named FirebaseCloudMessaging carrying a fresh
                        // component.
                        if (instance == null)
                        {
                            instance = (FirebaseCloudMessaging)FindObjectOfType(typeof(FirebaseCloudMessaging));
                            if (instance == null)
                            {
                                GameObject hostObj = new GameObject("FirebaseCloudMessaging");
                                instance = hostObj.AddComponent<FirebaseCloudMessaging>();
                            }
                        }
                        return instance;
                    }
                }

                void Awake()
                {
                    // A component that is not the cached instance destroys its host object so only
                    // one copy remains.
                    if (instance != null && instance != this)
                    {
                        Destroy(gameObject);
                    }
                    // Keeps the host object alive when scenes change, so later callbacks can still
                    // reach it by name.
                    DontDestroyOnLoad(gameObject);

                    InitFirebaseCloudMessaging();
                }
                #endregion

                private void InitFirebaseCloudMessaging()
                {
                }

                // コールバック
                private ReceiveTokenDelegate receiveToken;
                private ReceiveTokenErrorDelegate receiveTokenError;
                private ReceiveMessageDelegate receiveMessage;
                private ReceiveMessageErrorDelegate receiveMessageError;

                #region プッシュ通知受信用トークン取得等
                public void ObtainRegistrationToken(

                    string remoteNotificationKey,
                    ReceiveTokenDelegate receiveToken,
                    ReceiveTokenErrorDelegate receiveTokenError,
                    ReceiveMessageDelegate receiveMessage,
                    ReceiveMessageErrorDelegate receiveMessageError

                )
                {
                    // Callbacks are stored before the Java call; the Receive methods read them
                    // back through Instance.
                    this.receiveToken = receiveToken;
                    this.receiveTokenError = receiveTokenError;
                    this.receiveMessage = receiveMessage;
                    this.receiveMessageError = receiveMessageError;

                    // A Java class proxy is created per call; the object name passed matches the
                    // name Instance gives a newly created host, and the four method names match
                    // the public Receive methods below.
                    AndroidJavaClass helper = new AndroidJavaClass("jp.co.dorvanix.lib.Notification.UNFcmHelper");
                    helper.CallStatic(
                        "obtainRegistrationToken",
                        remoteNotificationKey,
                        "FirebaseCloudMessaging",
                        "ReceiveToken",
                        "ReceiveTokenError",
                        "ReceiveMessage",
                        "ReceiveMessageError"
                    );
                }

                public void SetRemoteNotificationOptions(

                    string smallIconResName,
                    string largeIconPathName

                )
                {
                    // Only forwards the two names to the helper; nothing is kept on this side.
                    AndroidJavaClass helper = new AndroidJavaClass("jp.co.dorvanix.lib.Notification.UNFcmHelper");
                    helper.CallStatic(
                        "setRemoteNotificationOptions",
                        smallIconResName,
                        largeIconPathName
                    );
                }
                #endregion

                #region Simppleタイミングで処理する
                public void ReceiveToken(string token)
                {
                    // Reads the callback through Instance rather than this, so the callbacks
                    // stored on the resolved singleton are the ones invoked.
                    Instance.receiveToken(token);
                }

                public void ReceiveTokenError(string errorMessage)
                {
                    Instance.receiveTokenError(errorMessage);
                }

                /// <summary>
                /// Forwards the incoming message string unchanged to the callback given to
                /// ObtainRegistrationToken.
                /// </summary>
                public void ReceiveMessage(string message)
                {
                    Instance.receiveMessage(message);
                }

                public void ReceiveMessageError(string errorMessage)
                {
                    Instance.receiveMessageError(errorMessage);
                }
                #endregion

                #region Delegete定義

                /// <summary>
                /// トークン受信時のコールバックデリゲート
                /// </summary>
                /// <param name="token">受信したトークン</param>
                public delegate void ReceiveTokenDelegate(string token);

                // Callback
                /// <summary>
                /// トークン取得失敗時のコールバックデリゲート
                /// </summary>
                /// <param name="errorMessage">エラーメッセージ</param>
                public delegate void ReceiveTokenErrorDelegate(string errorMessage);

                /// <summary>
                /// メッセージ受信時のコールバックデリゲート
                /// </summary>
                /// <param name="message">受信したメッセージ</param>
                public delegate void ReceiveMessageDelegate(string message);

                // Callback
                /// <summary>
                /// メッセージ受信失敗時のコールバックデリゲート
                /// </summary>
                /// <param name="errorMessage">エラーメッセージ</param>
                public delegate void ReceiveMessageErrorDelegate(string errorMessage);

                #endregion
            }
        }
    }
}
