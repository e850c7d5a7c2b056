/*
 * Handles a scene's share buttons. Facebook posts go through DRSNSUtility, Twitter moves to a
 * post-form scene, and LINE and KakaoTalk send the configured message and link through their
 * template classes when the app is installed. The Facebook path logs in first if needed and then
 * opens the feed dialog. Its callback closes the communication pop-up, maps errors to localized
 * messages and filters out cancellations. On success it calls the incentive communication before
 * showing a completion pop-up. On resume from pause, the BGM restarts after one second on Android.
 */
using System.Collections;
using UnityEngine;
using DRData;
using static WWWTemplete;

/// <summary>
/// SNSへの投稿を管理するクラス
/// </summary>
public class DRSNSManager : MonoBehaviour {

	public DRUIMoveSceneStart SlideMoveUIController;

	public enum CheckTypeID{
		LINE,
		Kakao
	}      

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
       }
        else
        {
       // Only resuming does anything: it starts the delayed BGM restart.
       StartCoroutine(WaitRestartBGM());
        }
    }

    /// <summary>
    /// シーン開始時
    /// </summary>
    private void OnStartScene()
    {
        //// facebook初期化
        DRSNSUtility.Inst.Initialize();

    }

    /// <summary>
    /// Facebookボタンが押されたら
    /// </summary>
    public void OnFacebookButtonClick()
    {
        DRSNSUtility.Inst.SetSelectSNSType(DRSNSUtility.SelectSNSType.Facebook);

        // When already logged in, the dialog opens directly; otherwise it opens from the login
        // callback.
        if (DRSNSUtility.Inst.IsLoggedInFacebook())
        {
            FacebookFeedDialog();
            return;
        }

        DRSNSUtility.Inst.LoginFacebook(FacebookLoginCallback);
    }

    /// <summary>
    /// Twitterボタンが押されたら
    /// </summary>
    public void OnTwitterButtonClick()
    {
        // The chosen type is recorded before the scene change, so it is already set when
        // SNSPostFormScene loads.
        DRSNSUtility.Inst.SetSelectSNSType(DRSNSUtility.SelectSNSType.Twitter);

        DRCommonUIUtility.ChangeScene("SNSPostFormScene", SlideMoveUIController);
    }

    /// <summary>
    /// Lineボタンが押されたら
    /// </summary>
    public void OnLineButtonClick() {
		// When the package is not installed, a one-button not-found pop-up is shown instead of
		// posting.
		if (DRAppInstalledChecker.IsAppInstalled_Android ("jp.naver.line.android")) {
			PostMessageLine ();
		} else {
			// not found install app
			CreateNotFoundAppInstallPopUp();
		}
    }

	public void OnKakaoButtonClick()
	{
		if (DRAppInstalledChecker.IsAppInstalled_Android ("com.kakao.talk")) {
			PostMessageKakao ();
		} else {
			// not found install app
			CreateNotFoundAppInstallPopUp();
		}
	}


    #region プライベートメソッド

    /// <summary>
    /// Lineに共有する
    /// </summary>
    private void PostMessageLine() {

        // メッセージとリンクの取得
        string message = DRDataManager.Instance.ParameterManager.SNSParameters.Message + " " + DRDataManager.Instance.ParameterManager.SNSParameters.Link;

        // lineポストを行うクラスを呼び出す
        LineTemplate lineTemplate = new LineTemplate();
        // The message and link are joined with one space into a single text.
        lineTemplate.Send(message);
    }

    private void PostMessageKakao() {
        KakaoTalkTemplete kakaoTemplate = new KakaoTalkTemplete();
        // KakaoTalk receives the message and link as separate arguments rather than one joined
        // string.
        kakaoTemplate.Send(DRDataManager.Instance.ParameterManager.SNSParameters.Message, DRDataManager.Instance.ParameterManager.SNSParameters.Link);
    }

    /// <summary>
    /// アプリがインストールされていなかった場合のポップアップウィンドウ
    /// </summary>
    private void CreateNotFoundAppInstallPopUp() {
        // One-button box with the localized SNS_Not_Found_App text; the back key acts as its close
        // button.
        DRCommonPopUpMessageBox.Settings LineNotFoundAppPopUp = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        LineNotFoundAppPopUp.CenterPanel = false;
        LineNotFoundAppPopUp.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
        LineNotFoundAppPopUp.Message = Localization.Get("SNS_Not_Found_App");
        LineNotFoundAppPopUp.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        LineNotFoundAppPopUp.Button1Text = Localization.Get("Common_Close");
        LineNotFoundAppPopUp.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
        DRPopUpUtility.Add(LineNotFoundAppPopUp);
    }


    /// <summary>
    /// アプリを切り替えた際に、数秒経ってからBGMを再生
    /// </summary>
    private IEnumerator WaitRestartBGM()
    {
        // WaitForSeconds counts scaled game time, so the restart comes one second after resuming
        // at normal time scale.
        yield return new WaitForSeconds(1.0f);
            if (Application.platform == RuntimePlatform.Android)
            {
                SysGame.Sound.PlayBGM("BGM_Home",1.0f);
            }
    }

    /// <summary>
    /// Facebookのログインコールバック
    /// </summary>
    /// <param name="result"></param>
	private void FacebookLoginCallback(FBResult result)
	{
		// Any login error ends the flow with no pop-up. Otherwise the feed dialog opens only if
		// the login state is now true.
		if (!string.IsNullOrEmpty(result.Error)) {
			return;
		}

        // ログイン成功時
        if (DRSNSUtility.Inst.IsLoggedInFacebook()) {
            FacebookFeedDialog();
        }
    }

    /// <summary>
    /// Facebookに投稿
    /// </summary>
    private void FacebookFeedDialog() {
        // メッセージ本文
		string Message = DRDataManager.Instance.ParameterManager.SNSParameters.Message;
		string Link    = DRDataManager.Instance.ParameterManager.SNSParameters.Link;
		string Text    = Message + " " + Link;
        DRSNSUtility.Inst.FacebookFeedDialog(
			Text,
			FacebookPostCallback
		);
    }

    /// <summary>
    /// Facebookコールバック
    /// </summary>
    private void FacebookPostCallback(FBResult result) {

		// The communication pop-up is closed first, on every outcome, including errors and
		// cancellation.
		DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();

        if (!string.IsNullOrEmpty(result.Error)) {
            string errorMessage = string.Empty;
            // #1 投稿が頻繁な場合(Request parameters failed validation.)
            if (result.Error.ToString().Contains("400 bad request")) {
                errorMessage = Localization.Get("Friend_SNS_Post_Error");
            }
            // #2 メッセージが長すぎる場合(Container parameter is invalid: message)
            else if (result.Error.ToString().Contains("http://graph.facebook.com/me/feed")) {
                errorMessage = Localization.Get("Friend_SNS_Post_Error");
            }
            // SNSの通信エラー(The Internet connection appears to be offline.)
            else if (result.Error.ToString().Contains("The Internet connection appears to be offline.")) { 
                errorMessage = Localization.Get("Friend_SNS_Connection_Error");
            }
            // SNSの通信エラー(No address associated with hostname)
            else if (result.Error.ToString().Contains("No address associated with hostname")) {
                errorMessage = Localization.Get("Friend_SNS_Connection_Error");
            }
            else {
                errorMessage = Localization.Get("Friend_SNS_Post_Error");
            }

            CreatePopUpWindow(errorMessage);
            return;
        }


        // Unparseable text or a non-object JSON value yields null through the as-cast, and an
        // empty object also ends the flow here.
        System.Collections.Generic.Dictionary<string, object> jsonResponse = ParseCallbackMessage(result.Text);
        if (jsonResponse == null || jsonResponse.Count <= 0) {
            return;
        }
        // MiniJSON turns JSON booleans into bool, whose ToString gives "True", so this catches
        // "cancelled": true.
        if (jsonResponse.ContainsKey("cancelled") && jsonResponse["cancelled"].ToString() == "True") {
            return;
        }

        // "lastResponse":{"result":null,"post_id":null,"request_id":null,"to":[],"error_code":null,"error_msg":null,"canceled":true,"cancelled":false},"wasHandled":false,"didCancel":true,"result":null,"post_id":null,"request_id":null,"to":[],"error_code":null,"error_msg":null,"canceled":true,"cancelled":false,"message":""

        // 上記文字列が返ってくる場合はキャンセル
        if (result.Text.Contains("canceled")) {
            return;
        }



		// The controller's handler has OnSuccess set, so the completion pop-up appears only after
		// the incentive communication succeeds.
		DRPostCooperationIncentiveNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostCooperationIncentive, false, false) as DRPostCooperationIncentiveNetworkCtrl;
        DRNetworkEventDefault networkEventDefault = new DRNetworkEventDefault();
        networkEventDefault.OnSuccess = OnSuccessFacebookCooperation;
        networkCtrl.Init(true, false, networkEventDefault);
    }

    private void OnSuccessFacebookCooperation() {
        // A localization key is passed; CreatePopUpWindow runs it through Localization.Get.
        CreatePopUpWindow("Friend_SNS_Post_Complete");
    }






    /// <summary>
    /// ポップアップウィンドウの作成
    /// </summary>
    /// <param name="message"></param>
    private void CreatePopUpWindow(string message) {
        DRCommonPopUpMessageBox.Settings CompletePopUp = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        
        // The handler captures this settings object, so the button closes exactly this pop-up.
        DRCommonPopUpFrameBase.OnClickDelegateType onClickDelegate = delegate (DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType){
            DRPopUpUtility.Close(CompletePopUp);
        };
        CompletePopUp.CenterPanel = false;
        CompletePopUp.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
        // The argument goes through Localization.Get, so the caller's string is used as a
        // localization key.
        CompletePopUp.Message = Localization.Get(message);
        CompletePopUp.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        CompletePopUp.Button1Text = Localization.Get("Common_Close");
        CompletePopUp.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
        CompletePopUp.OnClickDelegate = onClickDelegate;
        DRPopUpUtility.Add(CompletePopUp);
    }


    /// <summary>
    /// コールバックのJSONをパースする
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    private System.Collections.Generic.Dictionary<string, object> ParseCallbackMessage(string message) {
        // The as-cast returns null when the JSON root is an array or a scalar instead of an
        // object.
        return MiniJSON.Json.Deserialize(message) as System.Collections.Generic.Dictionary<string, object>;
    }

    #endregion
}
