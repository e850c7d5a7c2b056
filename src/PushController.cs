/*
 * Acts as a lazily found or created singleton that asks Firebase Cloud Messaging for a
 * registration token using the inspector key. A received token is handed to the _OnSuccess
 * callback. Token errors and incoming messages are only written to the log.
 */
using System;
using UnityEngine;
using Unagi.Notification.Android;

/// <summary>
/// リモートプッシュ通知のデバイストークン取得を行うコンポーネント
/// </summary>
public class PushController : MonoBehaviour
{
	/// <summary>
	/// トークン取得に使うキー（インスペクタで設定）
	/// </summary>
	public string RemoteNotificationKey = string.Empty;

	/// <summary>
	/// デバイストークン取得に成功した際のイベント
	/// </summary>
	public Action<string> _OnSuccess;

	private static PushController _instance;

	/// <summary>
	/// シングルトンインスタンス取得用プロパティ
	/// </summary>
	public static PushController Instance
	{
		get
		{
			// Reuses a component already in the scene; otherwise it creates a host GameObject and
			// adds one.
			if (_instance == null)
			{
				_instance = (PushController)FindObjectOfType(typeof(PushController));
				if (_instance == null)
				{
					GameObject hostObj = new GameObject("PushController");
					_instance = hostObj.AddComponent<PushController>();
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// リモート通知が使える端末かどうか（Firebase Cloud Messaging は Android のみ）
	/// </summary>
	public bool IsRemoteNotificationEnable()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	/// <summary>
	/// デバイストークンの取得を開始する。結果は _OnSuccess に通知される
	/// </summary>
	public void GetDeviceToken()
	{
		// Results arrive through the four callbacks passed here, one each for the token, a token
		// error, a message and a message error.
		FirebaseCloudMessaging.Instance.ObtainRegistrationToken(
			RemoteNotificationKey,
			OnReceiveToken,
			OnReceiveTokenError,
			OnReceiveMessage,
			OnReceiveMessageError);
	}

	private void OnReceiveToken(string token)
	{
		// Without a subscriber the token is dropped, so _OnSuccess should be set before
		// GetDeviceToken is called.
		if (_OnSuccess != null)
		{
			_OnSuccess(token);
		}
	}

	private void OnReceiveTokenError(string errorMessage)
	{
		Debug.Log("PushController token error : " + errorMessage);
	}

	private void OnReceiveMessage(string message)
	{
		Debug.Log("PushController message : " + message);
	}

	private void OnReceiveMessageError(string errorMessage)
	{
		Debug.Log("PushController message error : " + errorMessage);
	}
}
