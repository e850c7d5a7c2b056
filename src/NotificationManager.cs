/*
 * Passes push-token, push-message and notification callbacks on to delegates the game registers,
 * and schedules or cancels local notifications. SetupNotification stores the delegates. On Android
 * it also hands the static Receive methods to Firebase Cloud Messaging and the notification
 * service. When those fire, each static method looks up Instance and calls the matching stored
 * delegate if one is set. Local notifications use keys of the form local-<key>, and remote ones
 * are recognised by a key starting with remote. The iPhone branches do nothing.
 */
using UnityEngine;
using System;
using Unagi.Notification.Android;

public class NotificationManager : MonoBehaviour
{
	public delegate void ReceiveTokenDelegate(string token);
	public delegate void ReceiveTokenErrorDelegate(string errorMessage);
	public delegate void ReceiveMessageDelegate(string message);
	public delegate void ReceiveMessageErrorDelegate(string errorMessage);
	public delegate void ReceiveNotificationDelegate(string keyAndMessageString);

	/// <summary>
	/// All delegates stay null until SetupNotification and go back to null after
	/// UnregisterCallback; while a delegate is null, its static callback does nothing.
	/// </summary>
	private ReceiveTokenDelegate receiveToken = null;
	private ReceiveTokenErrorDelegate receiveTokenError = null;
	private ReceiveMessageDelegate receiveMessage = null;
	private ReceiveMessageErrorDelegate receiveMessageError = null;
	private ReceiveNotificationDelegate receiveRemoteNotification = null;
	private ReceiveNotificationDelegate receiveLocalNotification = null;
	private Action<string> admReceiveRegistered = null;
	private Action<string> admReceiveUnregistered = null;
	private Action<string> admReceiveRegistrationError = null;
	private Action<string> admReceiveMessage = null;

	private const string ExtraType = "jp.co.dorvanix.lib.Notification.TYPE";
	private const string ExtraTypePrefix = "application/vnd.jp.co.dorvanix.lib.Notification.key-";

	public const string KeyRemote = "remote";
	public const string KeyLocal = "local";

	static private string TAG = "NotificationManager";

	static private NotificationManager instance = null;

	/// <summary>
	/// Its DateTimeKind is unspecified, but DateTime subtraction compares ticks only, so it works
	/// as the UTC epoch once the other value has been converted to UTC.
	/// </summary>
	static private DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, 0);

	static public NotificationManager Instance
	{
		get
		{
			if (instance == null)
			{
				// A manager already in the scene is reused; otherwise one is created on a new
				// GameObject, and its Awake runs during AddComponent.
				instance = (NotificationManager)FindObjectOfType(typeof(NotificationManager));
				if (instance == null)
				{
					GameObject go = new GameObject("NotificationManager");
					instance = go.AddComponent<NotificationManager>();
				}
			}
			return instance;
		}
	}

	void Awake()
	{
		if((instance != null) && (instance != this))
		{
			Destroy(gameObject);
		}
		// Keeping the object across scene loads keeps the registered delegates alive for callbacks
		// that arrive later.
		DontDestroyOnLoad(gameObject);

		InitNotificationManager();
	}

	/// <summary>
	/// 初期化(一度はAwake()に仕込む必要があります)
	/// </summary>
	void InitNotificationManager()
	{
	}

	/// <summary>
	/// Called when focus state is changed.
	/// </summary>
	/// <param name="focusStatus">Focus status.</param>
	void OnApplicationFocus(bool focusStatus)
	{
	}

	/// <summary>
	/// アプリの再開時、通知情報を取得し通知のコールバックを呼び出します
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		// Only the resume transition on Android is handled: pausing and other platforms do
		// nothing, and a false result is only logged.
		if (pauseStatus == false && Application.platform == RuntimePlatform.Android)
		{
			bool rsltHandle = NotificationServices.Instance.HandleNotification();
			if (rsltHandle == false)
			{
				Debug.Log("HandleNotification() returned error.");
				return;
			}
		}
	}

	/// <summary>
	/// 通知に関するイベント処理を登録 <see cref="NotificationManager"/>
	/// </summary>
	public void SetupNotification(ReceiveTokenDelegate receiveToken,
								ReceiveTokenErrorDelegate receiveTokenError,
								ReceiveMessageDelegate receiveMessage,
								ReceiveMessageErrorDelegate receiveMessageError,
								ReceiveNotificationDelegate receiveRemoteNotification,
								ReceiveNotificationDelegate receiveLocalNotification,
								Action<string> admReceiveRegistered = null,
								Action<string> admReceiveUnregistered = null,
								Action<string> admReceiveRegistrationError = null,
								Action<string> admReceiveMessage = null)
	{
		// Every call replaces all ten delegates, so any optional ADM handler that is left out is
		// reset to null.
		this.receiveToken = receiveToken;
		this.receiveTokenError = receiveTokenError;
		this.receiveMessage = receiveMessage;
		this.receiveMessageError = receiveMessageError;
		this.receiveRemoteNotification = receiveRemoteNotification;
		this.receiveLocalNotification = receiveLocalNotification;
		this.admReceiveRegistered = admReceiveRegistered;
		this.admReceiveUnregistered = admReceiveUnregistered;
		this.admReceiveRegistrationError = admReceiveRegistrationError;
		this.admReceiveMessage = admReceiveMessage;

		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			// “トークン取得”を行うデリゲートを登録(remoteは仮の設定で呼び出し側で良い)
			FirebaseCloudMessaging.Instance.ObtainRegistrationToken(KeyRemote, ReceiveToken, ReceiveTokenError, ReceiveMessage, ReceiveMessageError);
			// ReceiveNotification is the one entry point for both local and remote notifications
			// and tells them apart by key prefix.
			NotificationServices.Instance.SetCallback(ReceiveNotification);
		}
	}

	/// <summary>
	/// 通知時に任意のアイコンを指定する際はFirebaseCloudMessagingを初期化する前に
	/// 指定を行ってください。
	/// </summary>
	public void SetRemoteNotificationOptions(string smallIconResName, string largeIconPathName)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			FirebaseCloudMessaging.Instance.SetRemoteNotificationOptions(smallIconResName, largeIconPathName);
		}
	}

	/// <summary>
	/// 登録したコールバックを登録解除
	/// </summary>
	public void UnregisterCallback()
	{
		receiveToken = null;
		receiveTokenError = null;
		receiveMessage = null;
		receiveMessageError = null;
		receiveRemoteNotification = null;
		receiveLocalNotification = null;
		admReceiveRegistered = null;
		admReceiveUnregistered = null;
		admReceiveRegistrationError = null;
		admReceiveMessage = null;
	}

	/********************************************
	 * FirebaseCloudMessagingからのコールバック
	 ********************************************/

	/// <summary>
	/// (Firebase Cloud Messaging) トークンを受信 <see cref="ReceiveToken"/>
	/// </summary>
	public static void ReceiveToken(string token)
	{
		// Reading Instance here can create a new manager when none exists, and that manager has no
		// delegates, so the token is dropped.
		if (Instance.receiveToken != null)
		{
			Instance.receiveToken(token);
		}
	}

	/// <summary>
	/// (Firebase Cloud Messaging) トークン取得のエラー内容を受信 <see cref="ReceiveTokenError"/>
	/// </summary>
	public static void ReceiveTokenError(string errorMessage)
	{
		if (Instance.receiveTokenError != null)
		{
			Instance.receiveTokenError(errorMessage);
		}
	}

	/// <summary>
	/// (Firebase Cloud Messaging) 通知メッセージを受信(主にアプリがこれを検知するのは起動中です) <see cref="ReceiveMessage"/>
	/// </summary>
	public static void ReceiveMessage(string message)
	{
		if (Instance.receiveMessage != null)
		{
			Instance.receiveMessage(message);
		}
	}

	/// <summary>
	/// (Firebase Cloud Messaging) 通知メッセージの受信エラー <see cref="ReceiveMessageError"/>
	/// </summary>
	public static void ReceiveMessageError(string errorMessage)
	{
		if (Instance.receiveMessageError != null)
		{
			Instance.receiveMessageError(errorMessage);
		}
	}

	/********************************************
	 * NotificationServicesからのコールバック
	 ********************************************/

	/// <summary>
	/// ローカル・リモート通知を受信 <see cref="ReceiveNotification"/>
	/// </summary>
	public static void ReceiveNotification(string keyAndMessageString)
	{
		// Keys from RegistNotification start with local- and fail this test; any key not starting
		// with remote, whatever its source, goes to the local handler. A null string throws here.
		if (keyAndMessageString.StartsWith(KeyRemote))
		{
			//リモート登録した通知
			if (Instance.receiveRemoteNotification != null)
			{
				Instance.receiveRemoteNotification(keyAndMessageString);
			}
		}
		else
		{
			//ローカル登録した通知
			if (Instance.receiveLocalNotification != null)
			{
				Instance.receiveLocalNotification(keyAndMessageString);
			}
		}
	}

	/********************************************
	 * 通知に関するコールバック(ADM) 
	 ********************************************/

	/// <summary>
	/// (ADM)レジストレーションに成功した時に呼ばれます <see cref="ADMReceiveRegistered"/>
	/// </summary>
	public static void ADMReceiveRegistered(string registrationId)
	{
		// Nothing in SetupNotification hands the ADM methods to a service; they only forward to
		// whatever delegates were passed there.
		if (Instance.admReceiveRegistered != null)
		{
			Instance.admReceiveRegistered(registrationId);
		}
	}

	/// <summary>
	/// (ADM)アンレジストレーションに成功した時に呼ばれます <see cref="ADMReceiveUnregistered"/>
	/// </summary>
	public static void ADMReceiveUnregistered(string registrationId)
	{
		if (Instance.admReceiveUnregistered != null)
		{
			Instance.admReceiveUnregistered(registrationId);
		}
	}

	/// <summary>
	/// (ADM)登録時にエラーが発生した場合に呼ばれます <see cref="ADMReceiveRegistrationError"/>
	/// </summary>
	public static void ADMReceiveRegistrationError(string errorMessage)
	{
		if (Instance.admReceiveRegistrationError != null)
		{
			Instance.admReceiveRegistrationError(errorMessage);
		}
	}

	/// <summary>
	/// (ADM)ADMサーバーからメッセージを受信した時に呼ばれます <see cref="ADMReceiveMessage"/>
	/// </summary>
	public static void ADMReceiveMessage(string message)
	{
		if (Instance.admReceiveMessage != null)
		{
			Instance.admReceiveMessage(message);
		}
	}

	/// <summary>
	/// ローカル通知の登録
	/// ※Androidでローカルパスを指定するとエラーが返ってくるので、ローカルファイルはdrawableに入れて、drawable名を指定してください。
	/// </summary>
	public void RegistNotification(string key, string message, string imgFilePath, string channelId = "", long fireDate = -1, string style = "NotApply", string bigPictFilePath = "")
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			// Local
			string keyLocal = KeyLocal + "-" + key;

			UserNotification userNotification = new UserNotification();
			// Title, summary and big text are fixed literals whatever the arguments; only the
			// message, images, style, channel and time vary.
			userNotification.ContentText = message;
			userNotification.LargeIconPathName = imgFilePath;
			userNotification.Style = style;	// InboxStyleにしたい場合は"Inbox"、BigPictureStyleにしたい場合は"BigPicture"、BigTextStyleにしたい場合は"BigText"に変更してください
			// Inboxスタイル用
			userNotification.BigContentTitle = "bigContentTitle";
			userNotification.SummaryText = "summaryText";

			// BigPictureスタイル用
			if (bigPictFilePath.Length <= 0)
			{
				// An empty bigPictFilePath, which is the default, reuses the icon image as the big
				// picture.
				userNotification.BigPicturePathName = imgFilePath;
			}
			else
			{
				userNotification.BigPicturePathName = bigPictFilePath;
			}
			// BigTextスタイル用
			userNotification.BigText = "bigText";

			// 通知予定時間の指定がある場合はローカル通知時刻の設定を再設定する
			if (0 < fireDate)
			{
				// A positive fireDate is seconds from now and becomes absolute Unix seconds: 600
				// with a current Unix time of 1000000 gives 1000600. Zero or negative values, such
				// as the default -1, are passed on unchanged.
				DateTime now = System.DateTime.Now;
				fireDate += GetUnixTime(now);
			}

			NotificationServices.Instance.RegistNotification(keyLocal, userNotification, channelId, fireDate);
		}
	}

	/// <summary>
	/// ローカル通知のキャンセル
	/// </summary>
	public void CancelNotification(string key)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			// Builds the same local-<key> form as RegistNotification, so the key given there
			// cancels that notification; the key stamina becomes local-stamina.
			string keyLocal = KeyLocal + "-" + key;
			NotificationServices.Instance.CancelNotification(keyLocal);
		}
	}

	/// <summary>
	/// ローカル通知のキャンセル(登録済み通知全部)
	/// </summary>
	public void CancelAllNotification()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			NotificationServices.Instance.CancelAllNotification();
		}
	}

	/// <summary>
	/// DateTimeをUNIX時間(秒)に変換
	/// </summary>
	public static long GetUnixTime(DateTime targetTime)
	{
		// Converting to UTC first makes local and UTC inputs for the same instant give the same
		// number; the cast truncates, so 3600.9 seconds past the epoch gives 3600.
		targetTime = targetTime.ToUniversalTime();
		return (long)(targetTime - UNIX_EPOCH).TotalSeconds;
	}
}
