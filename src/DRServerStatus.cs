/*
 * Compares the server's clock with the local game clock and moves the player to a time-change
 * scene when they differ by more than ALLOW_DIFFERENT_SECONDS. Checks run only after the tutorial
 * is finished, once a session ID exists and while the popup can be found. CheckTimeDifference
 * shows the popup, then StartConnection requests "server_status" and runs GetServerTime as a
 * coroutine. The coroutine's handle is kept in _connectCoroutine so Reset can stop it. On a
 * request error the popup offers a retry, which goes through OnRetry back into StartConnection.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Diagnostics;
using MiniJSON;
using WebApi;

public class DRServerStatus : MonoBehaviour
{
    static DRServerStatus _instance = null;

    public static DRServerStatus Instance
    {
        get
        {
            // Created on first access: an existing "_OtherObjects" GameObject is reused, otherwise
            // one is made, and this component is added to it.
            if (_instance == null)
            {
                GameObject otherObjects = GameObject.Find("_OtherObjects");
                if (otherObjects == null)
                    otherObjects = new GameObject("_OtherObjects");

                _instance = otherObjects.AddComponent<DRServerStatus>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Largest allowed gap in seconds; a gap of 601 s triggers the scene change, 600 s does not.
    /// </summary>
    static readonly int ALLOW_DIFFERENT_SECONDS = 600;

    /// <summary>
    /// Handle of the running GetServerTime coroutine, kept so Reset can stop it.
    /// </summary>
    IEnumerator _connectCoroutine = null;

    DRTimeDifferenceCheckPopUpWindow _popup;
    /// <summary>
    /// Caches the popup after the first successful lookup and returns null while no
    /// "IntegrationUISystem"-tagged object exists, which makes Reset and CheckTimeDifference return
    /// early. Init registers OnRetry as the popup's retry action.
    /// </summary>
    DRTimeDifferenceCheckPopUpWindow GetPopUp()
    {
        if (_popup != null)
            return _popup;

        GameObject nguiTutorialWindow = GameObject.FindWithTag("IntegrationUISystem");
        if (nguiTutorialWindow != null)
        {
            _popup = nguiTutorialWindow.transform.Find("PopUpTimeDifferenceCheck").GetComponent<DRTimeDifferenceCheckPopUpWindow>();
            _popup.Init(OnRetry);
        }

        return _popup;
    }

    public void Reset()
    {
        if (DRData.DRDataManager.Instance.MiscManager == null ||
            DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == false)
            return;

        if (string.IsNullOrEmpty(HttpRequest.SessionID) == true)
            return;

        if (GetPopUp() == null)
            return;

        if (_connectCoroutine != null)
            StopCoroutine(_connectCoroutine);

        GetPopUp().Hide();
    }

    public void CheckTimeDifference()
    {
        if (DRData.DRDataManager.Instance.MiscManager == null ||
            DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == false)
            return;

        if (string.IsNullOrEmpty(HttpRequest.SessionID) == true)
            return;

        if (GetPopUp() == null)
            return;

        // The popup is shown before the request, so it stays up until GetServerTime hides it or
        // ShowTimeChangeScene takes over.
        GetPopUp().Show();
        StartConnection();
    }

    void StartConnection()
    {
        WWW newWWW = new WWW(WWWTemplete.url + "server_status");
        _connectCoroutine = GetServerTime(newWWW);
        StartCoroutine(_connectCoroutine);
    }

    IEnumerator GetServerTime(WWW www)
    {
        // Waits for the request to finish before error or data is read.
        yield return www;

        // Cleared once the response arrives, so Reset has nothing left to stop.
        _connectCoroutine = null;

        Log("[Check Time Cheat] --- GetServerTime ---");

        if (www.error == null)
        {
            IDictionary serverStatus = (IDictionary)Json.Deserialize(www.data);

            long current_time = 0;

            Helper.Parse<long>(serverStatus, "current_time", out current_time);

            // current_time is treated as seconds from 1970-01-01; ToLocalTime treats this
            // Unspecified-kind value as UTC.
            DateTime krTime = new DateTime(1970, 1, 1).AddSeconds(current_time).ToLocalTime();

            TimeSpan span = krTime - DRServerTime.Time.AddHours(-9).ToLocalTime();

            Log("[Check Time Cheat] current_time: " + current_time.ToString() + ", today: " + krTime + ", span: " + span.ToString());

            // Math.Abs makes the check two-sided, so a clock that is too far ahead and one that is
            // too far behind both exceed the limit.
            if (Math.Abs(span.TotalSeconds) > ALLOW_DIFFERENT_SECONDS)
            {
                Log("[Check Time Cheat] cheating! " + Math.Abs(span.TotalSeconds).ToString());
                // Invoke needs a method name string, which the delegate supplies; the scene change
                // runs after 0.3 s.
                Invoke(new Action(ShowTimeChangeScene).Method.Name, 0.3f);
            }
            else
            {
                Log("[Check Time Cheat] no cheats");
                GetPopUp().Hide();
            }
        }
        else
        {
            Log("[Check Time Cheat] error: " + www.error.ToString());

            // No decision is made on an error. The popup shows a retry prompt instead.
            GetPopUp().WarnRetry();
        }
    }

    void ShowTimeChangeScene()
    {
        GetPopUp().Hide();
        DRSceneTransCtrl.Inst.PushScene("TimeChangeScene", DRFadeManager.FadeType.DarkFade, true);
    }

    void OnRetry()
    {
        StartConnection();
    }

    [Conditional("DR_INGAMECHEAT_DEBUG")]
    void Log(string txt)
    {
    }
}
