/*
 * Prefills a text input with a message and link from the shared SNS parameters, trimmed to a
 * 140-character budget, and shows a live character count. On the post button it sends the input
 * text to the SNS chosen earlier through DRSNSUtility.SelectSNSTypeID. IsClickedPostButton blocks
 * duplicate posts until a result callback or an app pause or resume clears it. Facebook posts
 * through DRSNSUtility with a wait popup and fade collision on. Twitter first runs a server
 * communication and, on success, opens the tweet intent. Line and Kakao hand the text to template
 * senders, and each result ends in a one-button popup.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

using Prime31;

///<summary>
/// SNS投稿処理使用クラス.
///</summary>
public class DRSNSPostManager : MonoBehaviour
{
	#region Constant or Readonly

	///<summary>Message最大入力数.</summary>
	const int MaxInputNum = 140;

	#endregion

	#region Inspector member
	
	///<summary>UIInput参照.</summary>
	public UIInput RefUIInput = null;

	///<summary>入力数表示ラベル.</summary>
	public UILabel RefInputNumLabel = null;

	///<summary>SNS名称表示ラベル.</summary>
	public UILabel RefTitleLabel = null;
	
	///<summary>Slide参照.</summary>
	public DRUIMoveSceneStart SlideMoveUI = null;

	#endregion

	#region Member

	///<summary> 投稿ボタンをクリックされたか(送信中はfalse). </summary>
	private bool IsClickedPostButton = false;

	#endregion

	#region Method

	///<summary>復帰時処理</summary>
	private void OnApplicationPause(bool pause)
	{
		// Cleared on both pause and resume so a post that left the app, such as the tweet intent
		// or a Facebook login, can be retried on return; the login and Line/Kakao paths set the
		// flag and rely on this reset.
		IsClickedPostButton = false;
		
		// Undoes the activity indicator and the fade collision that the Facebook post path turns
		// on, in case the app was left while they were active.
		Handheld.StopActivityIndicator();
		DRFadeUtility.SetEnableFadeCollision(false);

		// Only on resume, after a short delay.
		if(!pause) {
			StartCoroutine(WaitRestartBGM());
		}
	}
	
	///<summary>毎フレーム更新</summary>
	void Update()
	{
		// Runs every frame so the counter follows typing.
		CheckMessageTextNum();
	}

	///<summary>SceneStart時のイベント</summary>
	void OnStartScene()
	{
		string message = DRData.DRDataManager.Instance.ParameterManager.SNSParameters.Message;
		string link = DRData.DRDataManager.Instance.ParameterManager.SNSParameters.Link;

		switch(DRSNSUtility.SelectSNSTypeID) {
		case DRSNSUtility.SelectSNSType.Facebook:
			RefTitleLabel.text = Localization.Get("SNS_Facebook_Title");
			string messageLink = message + " " + link;
			// Trims only the message so the link survives: with a 130-character message and a
			// 20-character link, the total is 151, removeLength is 11, the message becomes 119,
			// and the result is exactly 140. If the link alone makes removeLength larger than the
			// message, the start index goes negative and Remove throws.
			if(messageLink.Length > MaxInputNum) {
				int removeLength = messageLink.Length - MaxInputNum;
				message = message.Remove(message.Length - removeLength);
			}
			RefUIInput.value = message + " " + link;
			break;
		case DRSNSUtility.SelectSNSType.Twitter:
			RefTitleLabel.text = Localization.Get("SNS_Twitter_Title");
			// The hashtag and both separating spaces count toward the 140 limit, so the message is
			// cut further than on Facebook.
			string twMessage = message + " " + DRData.DRDataManager.Instance.ParameterManager.SNSParameters.TwitterHashtag + " " + link;
			if(twMessage.Length > MaxInputNum) {
				int removeLength = twMessage.Length - MaxInputNum;
				message = message.Remove(message.Length - removeLength);
			}
			RefUIInput.value = message + " " + DRData.DRDataManager.Instance.ParameterManager.SNSParameters.TwitterHashtag + " " + link;
			break;
		// Line and Kakao leave the input value as it was and only set the title.
		case DRSNSUtility.SelectSNSType.Line:
			RefTitleLabel.text = Localization.Get("SNS_Line_Title");
			break;
		case DRSNSUtility.SelectSNSType.Kakao:
			RefTitleLabel.text = Localization.Get("SNS_Kakao_Title");
			break;
		}
		// Updates the counter right away for the prefilled text.
		CheckMessageTextNum();
	}

	///<summary>UIInput完了コールバック.</summary>
	public void OnPostMessageSubmit()
	{
	}

	///<summary>投稿ボタンクリックイベント通知.</summary>
	public void OnPostButtonClick()
	{
		// Ignores taps while a post is pending.
		if(IsClickedPostButton) {
			return;
		}

		// An empty input returns before the flag is set, so a later tap still works.
		if(RefUIInput.value == string.Empty) {
			return;
		}

		IsClickedPostButton = true;

		switch(DRSNSUtility.SelectSNSTypeID) {
		case DRSNSUtility.SelectSNSType.Facebook:
			// When not logged in, this tap only starts login and nothing is posted.
			if(!DRSNSUtility.Inst.IsLoggedInFacebook()) {
				DRSNSUtility.Inst.LoginFacebook(FacebookLoginCallback);
			} else {
				DRCommunicationPopUpUtility.Inst.CreateCommunicationWaitPopUp();
				// Blocks touches behind the fade until FacebookPostCallback or a pause turns it
				// off again.
				DRFadeUtility.SetEnableFadeCollision(true);
				DRSNSUtility.Inst.FacebookPostMessage(RefUIInput.value, FacebookPostCallback);
			}
			break;
		case DRSNSUtility.SelectSNSType.Twitter:
			// The post is gated on the server call; OnSuccessTwitterCooperation posts only if that
			// call succeeds.
			DRPostCooperationIncentiveNetworkCtrl net = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostCooperationIncentive, false, false) as DRPostCooperationIncentiveNetworkCtrl;
			DRNetworkEventDefault evt = new DRNetworkEventDefault();
			evt.OnSuccess = OnSuccessTwitterCooperation;
			net.Init(false, true, evt);
			break;
		case DRSNSUtility.SelectSNSType.Line:
			// Line and Kakao do not clear the flag here; it stays set until OnApplicationPause.
			WWWTemplete.LineTemplate lineTemplate = new WWWTemplete.LineTemplate();
			lineTemplate.Send(RefUIInput.value);
			break;
		case DRSNSUtility.SelectSNSType.Kakao:
			WWWTemplete.KakaoTalkTemplete kakaoTemplate = new WWWTemplete.KakaoTalkTemplete();
			kakaoTemplate.Send(RefUIInput.value, string.Empty);
			break;
		}
	}

	///<summary>Twitter投稿結果コールバック(通信成功時).</summary>
	private void CompletedPostTweet(object result)
	{
		DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();

		//Twitterのエラー対応
		if(result != null) {
			// Re-encodes the result to JSON text so the error checks can search it as a string.
			string jsonString = Json.jsonEncode(result);
			if(jsonString.Contains("errors")) {
				string errorCodeString = DRSNSUtility.Inst.CheckTwitterErrorMessage(jsonString);
				// If "errors" appears but no known phrase matches, the key is empty and the code
				// falls through to the success popup.
				if(errorCodeString != string.Empty) {
					IsClickedPostButton = false;
					CreatePopUpWindow(errorCodeString, false);
					return;
				}
			}
		}

		IsClickedPostButton = false;
		CreatePopUpWindow("Friend_SNS_Post_Complete", true);
	}

	///<summary>投稿処理結果コールバック(通信失敗時).</summary>
	private void FailPostTweet(string result)
	{
		DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
		IsClickedPostButton = false;

		string desriptionCode = string.Empty;

		// Connection loss is recognised only by these two substrings; any other failure text gets
		// the generic post error.
		if(result.Contains("The Internet connection appears to be offline.") || result.Contains("Check your network connection.")){
			desriptionCode = Localization.Get("Friend_SNS_Connection_Error");
		} else {
			desriptionCode = Localization.Get("Friend_SNS_Post_Error");
		}
		CreatePopUpWindow(desriptionCode, false);
	}

	///<summary>結果ポップアップ生成処理.</summary>
	private void CreatePopUpWindow(string message, bool isBackScene)
	{
		var CompletePopUp = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

		// The button only closes the popup; any scene change comes from the close delegate set
		// below.
		DRCommonPopUpFrameBase.OnClickDelegateType buttonFunc = ((DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType) =>
		                                                         {
			DRPopUpUtility.Close(CompletePopUp);
		});

		CompletePopUp.CenterPanel = false;
		CompletePopUp.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		CompletePopUp.Message = Localization.Get(message);
		CompletePopUp.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		CompletePopUp.Button1Text = Localization.Get("Common_Close");
		CompletePopUp.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		CompletePopUp.OnClickDelegate = buttonFunc;

		// Only on success: closing the popup clears the input and slides back to SNSLinkageScene.
		if(isBackScene) {
			DRCommonPopUpUIBase.OnCloseDelegateType closeFunc = (() =>
			                                                     {
				RefUIInput.value = string.Empty;
				DRCommonUIUtility.ChangeScene("SNSLinkageScene", SlideMoveUI);
			});
			CompletePopUp.OnCloseDelegate = closeFunc;
		}

		DRPopUpUtility.Add(CompletePopUp);
	}

	///<summary>入力文字数を確認する.</summary>
	private void CheckMessageTextNum()
	{
		// The count is only displayed, and nothing here stops input past 140 characters.
		int textLength = RefUIInput.value.Length;
		RefInputNumLabel.text = textLength.ToString() + "/" + MaxInputNum.ToString();
	}

	///<summary>BGM復帰.</summary>
	IEnumerator WaitRestartBGM()
	{
		// The BGM restarts after a one-second wait, and only on iPhone.
		yield return new WaitForSeconds(1.0f);
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			SysGame.Sound.PlayBGM("BGM_Home", 1.0f);
		}
	}

	#region Facebook Callback

	///<summary>Facebookログイン時コールバック.</summary>
	void FacebookLoginCallback(FBResult result)
	{
	}

	///<summary> Facebook投稿時のコールバック</summary>
	void FacebookPostCallback(FBResult result)
	{
		DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();

		if(!string.IsNullOrEmpty(result.Error)) {
			string desriptionCode = string.Empty;
			// Error text is sorted by substring: bad request or the feed URL, and anything
			// unmatched, give the post error; offline or host lookup failures give the connection
			// error.
			if(result.Error.ToString().Contains("400 bad request") || result.Error.ToString().Contains("http://graph.facebook.com/me/feed")) {
				desriptionCode = Localization.Get("Friend_SNS_Post_Error");
			} else if(result.Error.ToString().Contains("The Internet connection appears to be offline.") || result.Error.ToString().Contains("No address associated with hostname")) {
				desriptionCode = Localization.Get("Friend_SNS_Connection_Error");
			} else {
				desriptionCode = Localization.Get("Friend_SNS_Post_Error");
			}
			// Both branches release the tap guard and the fade collision before showing the popup.
			IsClickedPostButton = false;
			DRFadeUtility.SetEnableFadeCollision(false);
			CreatePopUpWindow(desriptionCode, false);
		} else {
			IsClickedPostButton = false;
			DRFadeUtility.SetEnableFadeCollision(false);
			CreatePopUpWindow("Friend_SNS_Post_Complete", true);
		}
	}

	#endregion

	#region Twitter Callback

	///<summary> Twitter宣伝処理実行コールバック. </summary>
	void OnSuccessTwitterCooperation()
	{
		// Opens the tweet intent and clears the flag at once, since no post result comes back to
		// this class.
		DRSNSUtility.Inst.TwitterPostMessage(RefUIInput.value);
		IsClickedPostButton = false;
	}

	#endregion

	#endregion
}
