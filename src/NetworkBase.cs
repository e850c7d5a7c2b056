/*
 * Base for one server communication: shows a wait popup on Start and Retry and funnels each result
 * into OnSuccess or OnFailed. OnSuccess closes the wait popup unless told not to and applies side
 * data carried by the response. It syncs server time and the master timestamp, fires SuccessEvent
 * once and stops the communication. OnFailed fires FailedEvent once, then treats a transport error
 * or missing json as a connection failure and maps a server error code to a FailMode, a re-login
 * or a notice. OnFailed(FailMode) opens the matching popup, whose callbacks retry, stop the
 * communication or return to the title scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class NetworkBase : MonoBehaviour
{
    #region Members

    /// <summary>
    /// Feeds the error-code calculation; GetMasterTable responses never overwrite the server time.
    /// </summary>
    public DRConstant.ECommunicationType Type;

    #region Dialog

    /// <summary>
    /// 再ログイン最大試行回数
    /// </summary>
    protected const int RE_LOGIN_MAX = 3;

    /// <summary>
    /// タイムアウトデフォルト時間
    /// </summary>
    protected const float TIMEOUT_INTERVAL = 30f;

    /// <summary>
    /// 最後にセッション
    /// </summary>
    protected static DateTime LastSessionDate = DateTime.MinValue;

    /// <summary>
    /// マスターデータが更新が行われたか？
    /// </summary>
    protected bool IsMasterDataUpdate
    {
        get
        {
            // Reads DRNetworkUtility.Master, whose LastServerMasterUpdatedTime is written from
            // each response by CheckServerMasterData.
            return DRNetworkUtility.Master.IsUpdatedServerMaster();
        }
    }

    #endregion

    /// <summary>
    /// リトライ中？
    /// </summary>
    protected bool IsRetry { get; private set; }

    /// <summary>
    /// クリックしたボタンのタイプ
    /// </summary>
    private EClickButtonType ClickButtonType;

    /// <summary>
    /// エラーの理由を分割して報告するコードに使う
    /// </summary>
    protected int errorDetail;

    /// <summary>
    /// 通信の成功
    /// </summary>
    [HideInInspector]
    public WebApi.HttpResponse json;

    /// <summary>
    /// ネットワークイベントデータ
    /// </summary>
    protected DRNetworkEventBase EventData;


    /// <summary>
    /// Invoked at most once and then cleared, so a later success after Retry does not fire it again
    /// unless a subclass sets it anew.
    /// </summary>
    protected FinishEvent SuccessEvent;

    /// <summary>
    /// Fired and cleared before the failure is classified, so it runs even when the failure leads
    /// to a re-login or a retry popup.
    /// </summary>
    protected FinishEvent FailedEvent;

    /// <summary>
    /// 通信エラー時の挙動
    /// </summary>
    protected EConnectionErrorBehavior ConnectionErrorBefavior = EConnectionErrorBehavior.RetryOrClose;

    /// <summary>
    /// 通信エラーメッセージ
    /// </summary>
    protected string connectionErrorMessage = string.Empty;

    /// <summary>
    /// [通信処理中] の重複表示を防ぐ
    /// </summary>
    [HideInInspector]
    public bool IgnoreCommunincationWaitPopUp { get; set; }

    /// <summary>
    /// 正常終了メッセージの強制終了を防ぐ
    /// </summary>
    [HideInInspector]
    public bool IgnoreCloseSuccessCommunincationPopUp { get; set; }
    #endregion

    #region Methods

    /// <summary>
    /// 起動
    /// </summary>
    protected virtual void Start()
    {
        // A subclass overriding Start must call this base method to keep the wait popup.
        if (!IgnoreCommunincationWaitPopUp)
        {
            OpenPopup();
        }
    }

    /// <summary>
    /// リトライ
    /// </summary>
    public virtual void Retry()
    {
        // Only this method sets IsRetry, so once any retry happens it stays true for the rest of
        // this object's life.
        IsRetry = true;

        if (!IgnoreCommunincationWaitPopUp)
        {
            OpenPopup();
        }

    }

    /// <summary>
    /// 再ログイン処理
    /// </summary>
    private void ReLogin()
    {
        // Runs as a coroutine on this MonoBehaviour, so it stops if the object is disabled or
        // destroyed mid-login.
        StartCoroutine(ReLoginProcess());
    }

    /// <summary>
    /// 再ログイン
    /// </summary>
    private IEnumerator ReLoginProcess()
    {
        // ログイン情報を送る
        var failCount = 0;
        // Up to RE_LOGIN_MAX attempts. Example: attempt one fails and attempt two succeeds,
        // leaving failCount 1 and leading to Retry; three failures leave 3 and lead to OnFailed.
        while (failCount < RE_LOGIN_MAX)
        {
            var template = new WWWTemplete.Login();

            // A new login request is built each attempt from the device's unique identifier,
            // device id and stored global IP address.
            using (var www = template.GetWWW(UniqueIdentifier.GetUniqueIdentifier(), DRGetDeviceCtrl.NowDeviceID, DRTemporaryGameData.Network.GlobalIpAddress))
            {
                yield return www;

                if (www.isDone)
                {
                    // Overwritten each attempt, so after three failures it holds the last
                    // attempt's transport error and steers OnFailed toward a connection popup.
                    connectionErrorMessage = www.error;

                    if (string.IsNullOrEmpty(connectionErrorMessage))
                    {
                        // Replaces json with the login response, so the failed request's own
                        // response is no longer available to later steps.
                        json = template.DeserializeJSON(www);

                        if (json.isOk<WebApi.PostLogin>())
                        {
                            // Leaving before failCount++ keeps the count below RE_LOGIN_MAX, which
                            // is how the code below tells success apart.
                            break;
                        }
                    }
                }
            }

            //失敗
            failCount++;
        }



        //ログインの結果によってリトライするのかFinishするのかが変わる
        if (failCount < RE_LOGIN_MAX)
        {
            Retry();
        }
        else
        {
            OnFailed();
        }
    }

    /// <summary>
    /// タイムアウト処理
    /// </summary>
    protected IEnumerator ResponceCheckForTimeOutWWW(WWW www, float duration = TIMEOUT_INTERVAL)
    {
        float elapsed = 0f;
        while (!www.isDone && elapsed < duration)
        {
            elapsed += Time.deltaTime;
            yield return 0;
        }
    }

    #region Dialog Methods

    /// <summary>
    /// 通信中ダイアログを開く
    /// </summary>
    protected virtual void OpenPopup()
    {
        // Opens only when no Communication-priority popup is already showing, so overlapping
        // communications share one wait popup.
        if (DRCommunicationPopUpUtility.Inst != null && DRPopUpUIManager.Inst.Count(DRCommonPopUpUIBase.EPriorityLevel.Communication) == 0)
        {
            DRCommunicationPopUpUtility.Inst.CreateCommunicationWaitPopUp();
        }
    }

    /// <summary>
    /// 通信中ダイアログを閉じる
    /// </summary>
    protected void ClosePopup()
    {
        if (DRCommunicationPopUpUtility.Inst != null)
        {
            // Skipped when no popup utility exists yet, so this can be called freely before the UI
            // is ready.
            DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
        }
    }

    /// <summary>
    /// エラーコードが一致しているか
    /// </summary>
    protected bool ErrorEquals(WebApi.ErrorCode errorCode)
    {
        // The error code is compared only when json is an ErrorResponse; null json or any other
        // response gives false.
        if (json != null && json.isOk<WebApi.HttpResponse.ErrorResponse>())
        {
            var error = (WebApi.HttpResponse.ErrorResponse)json;

            return error.error_code == errorCode;
        }

        return false;
    }

    #endregion

    /// <summary>
    /// 通信成功
    /// </summary>
    protected void OnSuccess(bool syncServerTime, bool updateFriend, bool updateGachaWinners)
    {
        // Callers that set IgnoreCloseSuccessCommunincationPopUp keep the wait popup open and must
        // close it themselves.
        if (!IgnoreCloseSuccessCommunincationPopUp)
        {
            ClosePopup();
        }

        // Friend and gacha data are refreshed only when both the caller asks and the response
        // carries them; missions and magic stones are applied whenever a response exists.
        if (json != null)
        {
            if (updateFriend && json.hasFriend)
            {
                UpdateFriendData();
            }

            if (updateGachaWinners && json.hasWinner)
            {
                UpdateGachaWinnerData();
            }

            UpdateAchievedMission();

            UpdateMagicStones();
        }

        if (syncServerTime)
        {
            SyncTimeWithServer();
        }

        // Static, so every communication shares the time of the latest success; it is taken after
        // the sync above so it reflects server time.
        LastSessionDate = DRServerTime.Time;

        CheckServerMasterData();

        if (SuccessEvent != null)
        {
            SuccessEvent();
            SuccessEvent = null;
        }

        // Stopping comes last so that SuccessEvent and the data updates run while this
        // communication is still registered.
        DRCommunicationManager.StopCommunication(this);
    }

    /// <summary>
    /// 通信失敗
    /// </summary>
    protected void OnFailed()
    {
        // Time and master timestamp are taken from the response on failure too, since error
        // responses can carry current_time and last_master_update.
        SyncTimeWithServer();

        CheckServerMasterData();

        if (FailedEvent != null)
        {
            FailedEvent.Invoke();
            FailedEvent = null;
        }

        // WWW Errorがセットされている場合を優先
        if (!string.IsNullOrEmpty(connectionErrorMessage) || json == null)
        {
            // A transport error wins even if a response was parsed; no json at all is treated the
            // same way.
            ClosePopup();

            OnFailed(FailMode.Connection);
            return;
        }
        else
        {
            // A response that is not an error reaches here only when a subclass calls OnFailed
            // itself; it ends the communication with no popup.
            if (json.isError())
            {
                var error = (WebApi.HttpResponse.ErrorResponse)json;

                switch (error.error_code)
                {
                    // アプリケーションエラー

                    case WebApi.ErrorCode.UNTRAPPED:
                    // Every code in this group ends in the fatal popup, whose close returns to the
                    // title scene.
                    case WebApi.ErrorCode.SAE:
                    case WebApi.ErrorCode.AE_R_MNF:
                    case WebApi.ErrorCode.AE_R_MI:
                    case WebApi.ErrorCode.AE_R_MFI:
                    case WebApi.ErrorCode.AE_ISE:
                    case WebApi.ErrorCode.AE_IUA:
                    case WebApi.ErrorCode.AE_IS:
                    case WebApi.ErrorCode.AE_DF:
                    case WebApi.ErrorCode.AE_UI_III:
                    case WebApi.ErrorCode.AE_C:
                    case WebApi.ErrorCode.AE_B:
                    case WebApi.ErrorCode.AE_F:
                    case WebApi.ErrorCode.AE_NF_OOP:
                    case WebApi.ErrorCode.AE_NF_E:
                    case WebApi.ErrorCode.AE_RNF:
                    case WebApi.ErrorCode.AE_U:
                    case WebApi.ErrorCode.AE_NF_B:
                    case WebApi.ErrorCode.AE_OL:
                    case WebApi.ErrorCode.AE_UF_FPAU:
                    case WebApi.ErrorCode.AE_OOR:
                    case WebApi.ErrorCode.AE_Q_NC:
                    case WebApi.ErrorCode.AE_I:
                    case WebApi.ErrorCode.AE_UF_US:
                    case WebApi.ErrorCode.AE_UF_UR:
                    case WebApi.ErrorCode.AE_MM:
                    case WebApi.ErrorCode.AE_ADT:
                    case WebApi.ErrorCode.AE_NE:
                    case WebApi.ErrorCode.AE_IE_B:
                        // 致命的なアプリケーションエラー
                        // サーバサイドで把握できていない不正な操作による、明らかに整合性の取れないデータ保持の検出 / 致命的なアプリケーションエラー
                        OnFailed(FailMode.Fatal);
                        break;
                    // 共通エラー

                    case WebApi.ErrorCode.CAE_SM:
                        // メンテナンス
                        OnFailed(FailMode.Maintenance);
                        break;

                    case WebApi.ErrorCode.CAE_IAV:
                        // 利用しているバージョンが最新ではない
                        OnFailed(FailMode.AppVer);
                        break;

                    // Neither a popup nor StopCommunication here: the object stays alive while
                    // ReLoginProcess runs and then calls Retry or OnFailed.
                    case WebApi.ErrorCode.AE_LS:
                        ReLogin();
                        break;
                    // A server-side timeout is handled like a transport failure, so the user is
                    // offered a retry.
                    case WebApi.ErrorCode.SAE_TO:
                        OnFailed(FailMode.Connection);
                        break;
                    case WebApi.ErrorCode.AE_SC:
                        OnFailed(FailMode.ServiceClosed);
                        break;

                    // AE_S and any code not listed show the server's message in a notice popup;
                    // closing it stops the communication.
                    case WebApi.ErrorCode.AE_S:
                    default:
                        // 接続に問題がある場合
                        OnFailed(FailMode.Notice);
                        break;
                }
            }
            else
            {
                DRCommunicationManager.StopCommunication(this);
            }
        }

        // Logging runs after the popup is chosen and only when WWWTemplete.isLog is on.
        if (WWWTemplete.isLog)
        {
            if (!string.IsNullOrEmpty(connectionErrorMessage))
            {
                Debug.Log("[WWWLog] www.error = " + connectionErrorMessage);
            }

            if (json != null)
            {
                Debug.Log( "[WWWLog] { \"code\" : \"" + json.code + "\"  ,  \"message\" : \"" + json.message + "\" }"
                        );
            }
        }
    }

    /// <summary>
    /// Fatalエラー発生時
    /// </summary>
    protected virtual void OnFailedFatal(string message)
    {
        // Both the close button and the popup's close path lead to OnCloseFatalPopUp, which
        // returns to the title scene.
        DRCommunicationPopUpUtility.Inst.CreateFatalErrorPopUp(
            message, () => OnClickCloseButton(),
            () => OnCloseFatalPopUp());
    }

    /// <summary>
    /// メンテナンス発生時
    /// </summary>
    protected virtual void OnFailedMaintenance()
    {
        // Assumes a CAE_SM response was deserialized as Maintenance; any other type makes this
        // cast throw InvalidCastException.
        var maintenaceData = (WebApi.HttpResponse.Maintenance)json;

        // Closing the maintenance popup calls OnCloseRetryPopUp, so the request is sent again.
        DRCommunicationPopUpUtility.Inst.CreateMaintenancePopUp(maintenaceData.start_time, maintenaceData.end_time, maintenaceData.message,
        () => OnCloseRetryPopUp());
    }

    /// <summary>
    /// サービス停止時
    /// </summary>
    protected virtual void OnFailedServiceClosed()
    {
        DRCommunicationPopUpUtility.Inst.CreateServiceClosedPopUp(() => OnCloseRetryPopUp());
    }

    /// <summary>
    /// アップデートが必要
    /// </summary>
    protected virtual void OnFailedAppVersion()
    {
        // Same cast rule as maintenance: a CAE_IAV response must be an AppUpdate.
        var appUpdate = (WebApi.HttpResponse.AppUpdate)json;

        // Closing the update popup stops the communication through OnCloseNoticePopUp.
        DRCommunicationPopUpUtility.Inst.CreateAppVersionUpPopUp(appUpdate.app_url,
        () => OnCloseNoticePopUp());
    }

    /// <summary>
    /// マスターデータを更新する必要がある
    /// </summary>
    protected virtual void OnFailedMasterUpdate()
    {
        // Uses the fatal popup, so its close also leads back to the title scene.
        DRCommunicationPopUpUtility.Inst.CreateFatalErrorPopUp(Localization.Get("Communication_UpdateResource_ToTitle"),
        () => OnClickCloseButton(), () => OnCloseFatalPopUp());
    }

    /// <summary>
    /// 通信エラー
    /// </summary>
    protected virtual void OnFailedConnection()
    {
        // The shown code combines the communication type, transport error, response and
        // errorDetail into one number appended to the message.
        int errorCodeNum = DRNetworkUtility.Error.GetErrorCode(Type, connectionErrorMessage, json, errorDetail);
        string errorStr = DRNetworkUtility.Error.GetErrorMessageWithErrorCode(Localization.Get("Communication_Error_Retry_Description"), errorCodeNum);

        // Retry retries on close, RetryOrClose follows the clicked button, Close stops on close
        // and Finish stops at once; ForceRetry matches no case, so no popup opens and the
        // communication keeps running.
        switch (ConnectionErrorBefavior)
        {
            case EConnectionErrorBehavior.Retry:
                DRCommunicationPopUpUtility.Inst.CreateConnectionErrorPopUp(
                    errorStr,
                    () => OnClickRetryButton(),
                    () => OnCloseRetryPopUp());
                break;
            case EConnectionErrorBehavior.RetryOrClose:
                DRCommunicationPopUpUtility.Inst.CreateRetryErrorPopUp(
                    errorStr,
                    () => OnClickCloseButton(),
                    () => OnClickRetryButton(),
                    () => OnCloseRetryOrClosePopup());
                break;
            case EConnectionErrorBehavior.Close:
                DRCommunicationPopUpUtility.Inst.CreateValidationErrorPopUp(
                    errorStr,
                    () => OnClickCloseButton(),
                    () => OnCloseNoticePopUp());
                break;
            case EConnectionErrorBehavior.Finish:
                DRCommunicationManager.StopCommunication(this);
                break;
        }
    }

    /// <summary>
    /// 通知を出す必要がある
    /// </summary>
    protected virtual void OnFailedNotice()
    {
        int errorCodeNum = DRNetworkUtility.Error.GetErrorCode(Type, connectionErrorMessage, json, errorDetail);
        // Uses json.message directly; the Notice path from OnFailed is reached only with a
        // non-null json.
        string errorStr = DRNetworkUtility.Error.GetErrorMessageWithErrorCode(json.message, errorCodeNum);

        DRCommunicationPopUpUtility.Inst.CreateValidationErrorPopUp(
            errorStr,
            () => OnClickCloseButton(),
            () => OnCloseNoticePopUp());
    }

    /// <summary>
    /// 通信失敗
    /// </summary>
    /// <param name="mode">通信失敗の理由</param>
    protected void OnFailed(FailMode mode)
    {
        // Time is synced before the popup so that messages such as maintenance times read against
        // server time.
        SyncTimeWithServer();

        // 通信中ダイアログを閉じる
        ClosePopup();

        // おそらくダイアログも閉じた後でないと開くのは難しいので、ダイアログを閉じてから開く処理を書く
        switch (mode)
        {
            case FailMode.Fatal:
                {
                    int errorCodeNum = DRNetworkUtility.Error.GetErrorCode(Type, connectionErrorMessage, json, errorDetail);
                    // Falls back to a localized fatal text when there is no response or it carries
                    // no message.
                    string fatalMessage = json == null || string.IsNullOrEmpty(json.message) ? Localization.Get("Communication_Error_Fatal") : json.message;
                    string errorStr = DRNetworkUtility.Error.GetErrorMessageWithErrorCode(fatalMessage, errorCodeNum);

                    // 教えた上で強制終了なので、押せるのは[おわる]のみ
                    OnFailedFatal(errorStr);
                }
                break;

            case FailMode.Maintenance:
                OnFailedMaintenance();
                break;

            case FailMode.AppVer:
                OnFailedAppVersion();
                break;

            case FailMode.MasterUpdate:
                OnFailedMasterUpdate();
                break;

            case FailMode.Connection:
                OnFailedConnection();
                break;

            case FailMode.Notice:
                OnFailedNotice();
                break;

            case FailMode.ServiceClosed:
                OnFailedServiceClosed();
                break;
        }
    }


    /// <summary>
    /// Lets subclasses show a custom error with the error code appended; closing it stops the
    /// communication.
    /// </summary>
    protected void StartErrorPopUp(string errorMessage)
    {
        // 通信中ダイアログを閉じる
        ClosePopup();

        int errorCodeNum = DRNetworkUtility.Error.GetErrorCode(Type, connectionErrorMessage, json, errorDetail);
        string errorStr = DRNetworkUtility.Error.GetErrorMessageWithErrorCode(errorMessage, errorCodeNum);

        DRCommunicationPopUpUtility.Inst.CreateValidationErrorPopUp(
            errorStr,
            () => OnClickCloseButton(),
            () => OnCloseNoticePopUp());
    }

    protected void OnClickCloseButton()
    {
        // EventData is dereferenced without a null check, so it must be assigned before any popup
        // button can be pressed.
        if (EventData.OnClickNoticePopUpButton != null)
        {
            EventData.OnClickNoticePopUpButton();
        }

        // Stored for OnCloseRetryOrClosePopup, which runs later when the popup finishes closing.
        ClickButtonType = EClickButtonType.Close;
    }

    protected void OnCloseNoticePopUp()
    {
        if (EventData.OnCloseNoticePopUp != null)
        {
            EventData.OnCloseNoticePopUp();
        }
        // Runs after the caller's hook so the hook still sees this communication as active.
        DRCommunicationManager.StopCommunication(this);
    }

    protected void OnClickRetryButton()
    {
        if (EventData.OnClickRetryButton != null)
        {
            EventData.OnClickRetryButton();
        }

        ClickButtonType = EClickButtonType.Retry;
    }

    protected void OnCloseRetryPopUp()
    {
        if (EventData.OnCloseRetryPopUp != null)
        {
            EventData.OnCloseRetryPopUp();
        }
        // The user's hook runs first, then the request is sent again with the wait popup reopened.
        Retry();
    }

    protected void OnCloseRetryOrClosePopup()
    {
        // With None, meaning the popup closed without either button, nothing happens and the
        // communication is not stopped.
        switch (ClickButtonType)
        {
            case EClickButtonType.Close:
                OnCloseNoticePopUp();
                break;
            case EClickButtonType.Retry:
                OnCloseRetryPopUp();
                break;
        }
    }

    protected void OnCloseFatalPopUp()
    {
        if (EventData.OnCloseFatalPopUp != null)
        {
            EventData.OnCloseFatalPopUp();
        }
        // The common background and shared UI are turned back on before the title scene is pushed
        // with a dark fade.
        DRIntegrationUISystemUtility.SetActiveCommonSystemUI(DRIntegrationUISystemUtility.CommonSystemUIType.BackgroundUI, true);
        DRIntegrationUISystemUtility.SetActiveCommonSystemUI(DRIntegrationUISystemUtility.CommonSystemUIType.SharedUI, true);
        DRSceneTransCtrl.Inst.PushScene("BootTitleScene", DRFadeManager.FadeType.DarkFade, true, false);

        DRCommunicationManager.StopCommunication(this);

    }

    /// <summary>
    /// マスターデータが更新されているかを確認する
    /// </summary>
    protected void CheckServerMasterData()
    {
        // Only responses that carry a master timestamp update it; otherwise the previous value
        // stays.
        if (json != null && json.last_master_update != null)
        {
            DRNetworkUtility.Master.LastServerMasterUpdatedTime = json.last_master_update.Value;
        }
    }

    /// <summary>
    /// サーバーの時間を同期する
    /// </summary>
    protected void SyncTimeWithServer()
    {
        // Skipped with no response or no server time, and for GetMasterTable responses.
        if (json == null || json.current_time == null || Type == DRConstant.ECommunicationType.GetMasterTable)
        {
            return;
        }

        DRServerTime.Time = json.current_time.Value;
        
    }

    /// <summary>
    /// フレンドの情報を更新する
    /// </summary>
    protected void UpdateFriendData()
    {
        var dataUserManager = DRData.DRDataManager.Instance.UserManager;
        var dataUnitManager = DRData.DRDataManager.Instance.UnitManager;

        // The user_friends table is emptied first, so its rows afterwards come only from this
        // response.
        DRDatabaseManager.Instance.ExecuteNonQuery("DELETE FROM user_friends");

        List<long> receivedIDList = new List<long>();
        foreach (var v in json.friends.user_friends)
        {
            long userID = DRUtility.Data.GetIDFromCsv(v.user);

            // マイページのとき、現在開いている人が一覧に入っているかもしれず、プレイヤー情報を削除してはいけない
            if (DRTemporaryGameData.DRHelperSelectData.SelectPlayerData == null||
                DRTemporaryGameData.DRHelperSelectData.SelectPlayerData.ID != userID)
            {
                // Units are refreshed only for players other than the one currently selected:
                // their stored leader units are deleted and replaced with the received ones.
                var player = dataUserManager.GetPlayer(userID, true);

                if (player != null)
                {
                    foreach (var leaderUnit in player.LeaderUnits)
                    {
                        dataUnitManager.DeleteOtherPlayerUnits(leaderUnit.ID);
                    }
                }

                foreach (var pair in v.leader_units)
                {
                    dataUnitManager.ReplaceOtherPlayerUnitRecord(pair);
                }
            }

            // The friend record itself is replaced for every received user, including the selected
            // one.
            dataUserManager.ReplaceFriendRecord(v.user, v.user_friend);
            receivedIDList.Add(userID);
        }

        // Friends held in memory but absent from this response are collected and deleted below.
        List<long> removeIDList = new List<long>();
        foreach (var pair in dataUserManager.FriendDict)
        {
            if (!receivedIDList.Contains(pair.Key))
            {
                removeIDList.Add(pair.Key);
            }
        }

        // foreachの中では値の削除や変更が出来ない
        foreach (var removeID in removeIDList)
        {
            dataUserManager.DeleteFriendRecord(removeID);
        }

        // Ids of pending friend requests received; the loop also stores each requester's leader
        // units.
        List<string> pendingReceivedIDs = new List<string>();

        foreach (var receiveRequest in json.friends.pending_user_friend_requests)
        {
            pendingReceivedIDs.Add(receiveRequest.user_friend_request);

            for (int i = 0; i < receiveRequest.leader_units.Length; ++i)
            {
                // リーダーユニットの0番目（パートナー）のときは、装備情報を渡す
                string equipment = i == 0 ? receiveRequest.leader_unit_equipment : string.Empty;

                DRNetworkUtility.User.ReplaceOtherPlayerData(receiveRequest.user, receiveRequest.leader_units[i], equipment, true);
            }
        }

        // 次に届いた人のラストログインの確認が取れたのでレコードに情報をリセットする
        dataUserManager.ResetFriendRequestsRecv(pendingReceivedIDs);
    }

    /// <summary>
    /// ガチャ当選者の情報を更新する
    /// </summary>
    protected void UpdateGachaWinnerData()
    {
        // When the data manager or economy manager is not ready, the raw list is parked in
        // DRTemporaryGameData instead.
        if (DRData.DRDataManager.Instance != null && DRData.DRDataManager.Instance.EconomyManager != null)
        {
            // Clears the list before adding, so the winners always match this response.
            DRData.DRDataManager.Instance.EconomyManager.ResetGachaWinners();

            foreach (var record in json.gacha_winners)
            {
                DRData.DRDataManager.Instance.EconomyManager.AddGachaWinner(record.user_name, record.base_unit_id);
            }
        }
        else
        {
            DRTemporaryGameData.DataSystem.gacha_winners = json.gacha_winners;
        }
    }

    /// <summary>
    /// 達成済みミッション情報を更新する
    /// </summary>
    protected void UpdateAchievedMission()
    {
        if (json != null && json.achieve_mission_ids != null)
        {
            // Each achieved id is added in order; a response without the array changes nothing.
            for (int i = 0; i < json.achieve_mission_ids.Length; ++i)
            {
                DRData.DRDataEconomyManager.AddLatestCompleteMissionID(json.achieve_mission_ids[i]);
            }
        }
    }

    /// <summary>
    /// 保有している魔法石をレコードに反映する
    /// </summary>
    private void UpdateMagicStones()
    {
        if (json != null && DRData.DRDataManager.Instance != null && DRData.DRDataManager.Instance.EconomyManager != null)
        {
            // Free and paid stone counts are both taken from the response, and the update is
            // skipped when the managers are not ready.
            DRData.DRDataManager.Instance.EconomyManager.SetMagicStonesDetail(json.freeMagicStones, json.paidMagicStones);
        }
    }

    /// <summary>
    /// Wraps text in a Unity rich-text color tag; ColorStringRed("x") returns
    /// "&lt;color=red&gt;x&lt;/color&gt;", and the others differ only in color.
    /// </summary>
    public static string ColorStringGreen(string str)
    {
        return "<color=lime>" + str + "</color>";
    }

    public static string ColorStringYellow(string str)
    {
        return "<color=yellow>" + str + "</color>";
    }

    public static string ColorStringRed(string str)
    {
        return "<color=red>" + str + "</color>";
    }

    public static string ColorStringPink(string str)
    {
        return "<color=magenta>" + str + "</color>";
    }

    public static string ColorStringOrange(string str)
    {
        return "<color=orange>" + str + "</color>";
    }

    public static string ColorStringCyan(string str)
    {
        return "<color=cyan>" + str + "</color>";
    }

    public static string SizeStringLarge(string str)
    {
        // SizeStringLarge("x") returns "<size=20>x</size>".
        return "<size=20>" + str + "</size>";
    }

    #endregion

    #region Enum

    protected enum EConnectionErrorBehavior
    {
        Retry,
        RetryOrClose,
        Close,
        ForceRetry,
        Finish,
    }

    private enum EClickButtonType
    {
        /// <summary>
        /// Stays None until a button on a RetryOrClose popup is clicked.
        /// </summary>
        None,
        Close,
        Retry,
    }

    /// <summary>
    /// Each value except MasterUpdate is produced by OnFailed(), and OnFailed(FailMode) routes
    /// every value to one OnFailedX handler.
    /// </summary>
    protected enum FailMode
    {
        Notice,
        Connection,
        Fatal,
        Maintenance,
        AppVer,
        MasterUpdate,
        ServiceClosed,
    }

    #endregion

    #region Delegate

    /// <summary>
    /// Signature shared by SuccessEvent and FailedEvent.
    /// </summary>
    protected delegate void FinishEvent();

    #endregion
}
