/*
 * Obtains the push notification device token and reports the outcome through two callbacks. Init
 * reads the last token from DRPlayerPrefs, asks PushController for a new one when remote
 * notifications are enabled, and starts a short timeout coroutine. The controller's _OnSuccess
 * event, subscribed while the component is enabled, delivers the token to OnSuccess. OnSuccess and
 * OnFailed each stop the pending timeout, store the result under DeviceID (an empty string on
 * failure) and invoke their callback; a token that arrives after the timeout still goes through
 * OnSuccess.
 */
using System;
using System.Collections;
using Unagi.Notification.Android;
using UnityEngine;

/// <summary>
/// デバイストークンを返すコンポーネント
/// </summary>
public class DRGetDeviceCtrl : MonoBehaviour
{
    //:: Private member

    /// <summary>
    /// チェック用コルーチン。Nullable
    /// </summary>
    private Coroutine _checkCoroutine;

    /// <summary>
    /// デバイストークン取得に成功した際のイベント
    /// </summary>
    public Action OnSuccessGetDeviceToken;

    /// <summary>
    /// デバイストークン取得に失敗した際のイベント
    /// </summary>
    public Action OnFailedGetDeviceToken;

    /// <summary>
    /// シングルトンオブジェクト
    /// </summary>
    private static DRGetDeviceCtrl _instance;

    /// <summary>
    /// 今使用しているデバイストークン
    /// </summary>
    private static String _nowDeviceID;

    //::

    /// <summary>
    /// シングルトンインスタンス取得用プロパティ
    /// </summary>
    public static DRGetDeviceCtrl Instance
    {
        get
        {
            if (_instance == null)
            {
                // Reuses the shared "_OtherObjects" object when it exists, otherwise creates it,
                // and attaches this component to it.
                GameObject partTimerCtrl = GameObject.Find("_OtherObjects") ?? new GameObject("_OtherObjects");
                _instance = partTimerCtrl.AddComponent<DRGetDeviceCtrl>();
            }
            return _instance;
        }
    }
    public static String NowDeviceID { get { return _nowDeviceID; } }
    //:: public method
    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        //channel作成
        NotificationServices.Instance.CreateNotificationChannel("フルボッコ", "フルボッコ", 4, true);
        
        //保存しているデバイストークン確認
        _nowDeviceID = DRPlayerPrefs.HasKey("DeviceID") ? DRPlayerPrefs.GetString("DeviceID") : String.Empty;

        // When remote notifications are disabled, no request is made: the ID is cleared and
        // OnFailed runs immediately.
        if (PushController.Instance.IsRemoteNotificationEnable())
        {
            PushController.Instance.GetDeviceToken();
            //前に呼び出したもが残っていたらストップ
            if(null != _checkCoroutine)
            {
                StopCoroutine(_checkCoroutine);
            }
            // Any earlier timeout is stopped first, so calling Init again gives one fresh timeout
            // rather than two competing ones.
            _checkCoroutine = StartCoroutine(TryGetDeviceToken());
        }
        else
        {
            _nowDeviceID = String.Empty;
            OnFailed();
        }
    }

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable pairs each handler addition with its
        // removal, so the handler fires only while the component is enabled.
        PushController.Instance._OnSuccess += OnSuccess;
    }

    private void OnDisable()
    {
        PushController.Instance._OnSuccess -= OnSuccess;
    }

    public void OnSuccess(String token)
    {
        if(null != _checkCoroutine)
        {
            StopCoroutine(_checkCoroutine);
            _checkCoroutine = null;
        }
        // Saving the token lets the next Init start with it in NowDeviceID before any new token
        // arrives.
        _nowDeviceID = token;
        DRPlayerPrefs.SetString("DeviceID", _nowDeviceID);
        if (null != OnSuccessGetDeviceToken)
            OnSuccessGetDeviceToken();
    }

    public void OnFailed()
    {
        if (null != _checkCoroutine)
        {
            StopCoroutine(_checkCoroutine);
            _checkCoroutine = null;
        }
        // A failure also overwrites the stored token with an empty string, so the next Init begins
        // with no ID.
        _nowDeviceID = String.Empty;
        DRPlayerPrefs.SetString("DeviceID", _nowDeviceID);
        if (null != OnFailedGetDeviceToken)
            OnFailedGetDeviceToken();
    }

    private IEnumerator TryGetDeviceToken()
    {
        float time = 0.0f;
        // The half-second is measured in scaled frame time. With Time.timeScale at 0, deltaTime is
        // 0 and the loop never ends.
        float timeout = 0.5f;

        while(time < timeout)
        {
            yield return 0;
            time += Time.deltaTime;
        }

        // Reached only if neither OnSuccess nor OnFailed has stopped this coroutine first.
        OnFailed();
    }
}
