/*
 * Runs the login sequence. First a child GetAvailableServer command runs; when it succeeds, the
 * global IP stage and then the login stage run in order, each with a timeout. Progress stops at
 * the first stage that leaves SuccessCurrentConnection false. IsForceSuccess shortens the timeout
 * to 1 second and reports success even when stages fail. The IP address and the secret code from
 * the responses are kept in DRTemporaryGameData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using WebApi;

/// <summary>
/// スタート時のあれこれリクエストをするクラス
/// </summary>
public class DRPostLoginNetworkCtrl : NetworkBase
{
	//==================================
	//定数
	//==================================
	
	/// <summary>
	/// タイムアウト切断時間:短
	/// </summary>
	private const float TIMEOUT_INTERVAL_SHORT = 1.0f;
	
	//==================================
	//成員
	//==================================
	
	// ネットワーク情報
	private WWW www;
	/// <summary>
	/// When true, stages time out after 1 second and the sequence still reports success when they
	/// fail.
	/// </summary>
	private bool IsForceSuccess;
	/// <summary>
	/// Each stage starts with this set to false and sets it to true only after an OK parsed
	/// response.
	/// </summary>
	private bool SuccessCurrentConnection;

	//==================================
	//プロパティ
	//==================================
	
	/// <summary>
	/// 動作区間ごとのタイムアウト時間を返す
	/// </summary>
	/// <value>The disconnect time.</value>
	float DisconnectTime
	{
		// Gives 1 second when IsForceSuccess is set and 30 seconds otherwise.
		get { return (IsForceSuccess == true) ? TIMEOUT_INTERVAL_SHORT : 30f; }
	}
	
	//==================================
	//デリゲート宣言
	//==================================
	
	/// <summary>
	/// 区間コールチンのデリゲート処理先宣言
	/// </summary>
	private delegate IEnumerator Process();
	
	/// <summary>
	/// コマンドの初期化
	/// </summary>
	public void Init ( bool isForceSuccess, DRNetworkEventDefault eventData )
	{
		IsForceSuccess = isForceSuccess;
		EventData = eventData;

		// A connection error leads to retry handling rather than an immediate failure.
		ConnectionErrorBefavior = EConnectionErrorBehavior.Retry;
		
		// 一時データ群の初期化
		DRTemporaryGameData.Advertisement.ViewTitleBanner = DRUtility.Data.PlayerPrefsReadBool("ShowTitleAdBanner");
		// Clears the banner list on every Init, before any request starts.
		DRTemporaryGameData.Advertisement.Banners.Clear();

		// The title-banner flag is read from PlayerPrefs before the sequence starts.
		StartCommunication();
	}

	public override void Retry ()
	{
		base.Retry ();
		// A retry starts again from the server lookup, not from the stage that failed.
		StartCommunication();
	}

	/// <summary>
	/// 通信開始
	/// </summary>
	private void StartCommunication ()
	{
		// When communication is disabled, the success callbacks run at once and no request is
		// sent.
		if (SysGame.CommunicationEnabled == true)
		{
			// GetAvailableServerの通信呼び出し
			DRGetAvailableServerNetworkCtrl ctrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetAvailableServer, IgnoreCommunincationWaitPopUp, IgnoreCloseSuccessCommunincationPopUp) as DRGetAvailableServerNetworkCtrl;

			DRNetworkEventFailed eventData = new DRNetworkEventFailed();
			
			// 処理終了時のデリゲート呼び出し先登録
			eventData.OnSuccess = OnSuccessGetAvailableServerURL;
			// The failure handler acts only under IsForceSuccess; otherwise it does nothing here.
			eventData.OnFailed = OnFailedGetAvailableServerURL;

			// Passes this command's popup callbacks to the child, so the caller receives popups
			// raised during the server lookup.
			eventData.OnClickNoticePopUpButton = EventData.OnClickNoticePopUpButton;
			eventData.OnCloseNoticePopUp = EventData.OnCloseNoticePopUp;

			eventData.OnClickRetryButton = EventData.OnClickRetryButton;
			eventData.OnCloseRetryPopUp = EventData.OnCloseRetryPopUp;
			eventData.OnCloseFatalPopUp = EventData.OnCloseFatalPopUp;
			
			// The child receives the same force flag and timeout as this command's own stages.
			ctrl.Init(IsForceSuccess, eventData, DisconnectTime);
		}
		else
		{
			// コールバックだけ呼ぶ
			if ((EventData as DRNetworkEventDefault).OnSuccess != null)
				(EventData as DRNetworkEventDefault).OnSuccess();

			OnSuccess(true, false, false);
		}
	}
	
	/// <summary>
	/// 区間データの更新開始
	/// </summary>
	/// <returns>The progress.</returns>
	private IEnumerator Progress ()
	{
		// 通信のデリゲート登録
		Process[] processList =
		{
			ProgressGetGlobalIpAddress,
			ProgressLogin,
		};
		
		// The order matters: the login request sends the IP address that the first stage obtains.
		int count = 0;
		while (count < processList.Length)
		{
			// 通信成功フラグの初期化
			SuccessCurrentConnection = false;

			// Waits until the stage coroutine ends before its result flag is checked.
			yield return StartCoroutine( processList[count]() );

			// Stops at the first failed stage, so a failed IP stage means login is never sent.
			if (SuccessCurrentConnection == false)
				break;

			++count;
		}
		
		// Disposes the last stage's WWW whether the stages succeeded or failed.
		DisposeWWW();
		
		// Under IsForceSuccess, a failed stage still ends in Success.
		if (SuccessCurrentConnection == true || IsForceSuccess == true)
		{
			Success();
		}
		else
		{
			Failed();
		}
	}
	
	/// <summary>
	/// 成功時に呼ばれる
	/// </summary>
	private void Success ()
	{
		if ((EventData as DRNetworkEventDefault).OnSuccess != null)
			(EventData as DRNetworkEventDefault).OnSuccess();
		OnSuccess(true, false, false);
	}

	/// <summary>
	/// 失敗時に呼ばれる
	/// </summary>
	private void Failed ()
	{
		OnFailed();
	}

	/// <summary>
	/// WWWをだまらせる
	/// </summary>
	void DisposeWWW ()
	{
		// Disposes the WWW and nulls the field, so a second call does nothing.
		if (www != null)
		{
			www.Dispose();
			www = null;
		}
	}

	//==================================
	// デリゲートイベント
	//==================================

	/// <summary>
	/// 通信成功時に呼ばれる
	/// </summary>
	void OnSuccessGetAvailableServerURL ()
	{
		// Login区間に移行
		StartCoroutine( Progress() );
	}

	/// <summary>
	/// 通信失敗時に呼ばれる
	/// </summary>
	void OnFailedGetAvailableServerURL ()
	{
		if (IsForceSuccess == true)
		{
			Success();
		}
	}
	
	//==================================
	//コールチン
	//==================================
	
	/// <summary>
	/// 区間データの更新：IPアドレスの取得
	/// </summary>
	/// <returns>The login progress.</returns>
	private IEnumerator ProgressGetGlobalIpAddress ()
	{
		// Disposes any earlier request before a new one is made.
		DisposeWWW();

		// 既にIPアドレスがあるのなら行わなくて良い
		if (string.IsNullOrEmpty(DRTemporaryGameData.Network.GlobalIpAddress) == false)
		{
			// A cached IP from an earlier login skips this request and counts the stage as a
			// success.
			SuccessCurrentConnection = true;
			yield break;
		}

		// IPアドレス通信作成
		WWWTemplete.GlobalIpAddress template = new WWWTemplete.GlobalIpAddress();
		
		// If the timeout check returns before the WWW is done, the stage ends with
		// SuccessCurrentConnection still false.
		www = template.GetWWW();
		
		// 通信レスポンスチェック
		yield return StartCoroutine( ResponceCheckForTimeOutWWW(www, DisconnectTime) );
		
		// 通信正常
		if (www.isDone == false)
			yield break;
		
		// エラー文取得
		connectionErrorMessage = www.error;
		// エラー確認
		if (string.IsNullOrEmpty(connectionErrorMessage) == false)
			yield break;
		
		// 返答データのパース
		json = template.DeserializeJSON(www);
		// Any error, a null parse or a response that is not OK leaves the stage failed.
		if (json != null && json.isOk<GetGlobalIpAddress> ())
		{
			GetGlobalIpAddress resp = json as GetGlobalIpAddress;
			// Cached so that later logins skip the IP request.
			DRTemporaryGameData.Network.GlobalIpAddress = resp.ip_address;

			// 成功
			SuccessCurrentConnection = true;
		}
	}

	/// <summary>
	/// ロギン
	/// </summary>
	/// <returns>The login progress.</returns>
	private IEnumerator ProgressLogin ()
	{
		DisposeWWW();

		WWWTemplete.Login loginTemplate = new WWWTemplete.Login();

		string udid = UniqueIdentifier.GetUniqueIdentifier();
		// Sends the device identifier, the device ID and the IP address; the IP stage has already
		// filled the address, since the login stage runs only after the IP stage succeeds.
		www = loginTemplate.GetWWW(udid, DRGetDeviceCtrl.NowDeviceID, DRTemporaryGameData.Network.GlobalIpAddress);
		
		// 通信レスポンスチェック
		yield return StartCoroutine( ResponceCheckForTimeOutWWW(www, DisconnectTime) );
		
		// 通信正常
		if (www.isDone == false)
			yield break;
		
		// エラー文取得
		connectionErrorMessage = www.error;
		// エラー確認
		if (string.IsNullOrEmpty(connectionErrorMessage) == false)
			yield break;
		
		// 返答データのパース
		json = loginTemplate.DeserializeJSON(www);
		if (json != null && json.isOk<PostLogin> ())
		{
			PostLogin resp = json as PostLogin;
			// Keeps the secret code from the login response in temporary data.
			DRTemporaryGameData.Network.SecretCode = resp.secret_code;

			// 成功
			SuccessCurrentConnection = true;
		}
	}
}
