/*
 * Runs the title-scene device change flow. A click opens the user certification popup; on close,
 * the entered mail address and password are JSON-encoded into temporary fields. If the player
 * chose to send, an available server is fetched and a migration request is sent with those values.
 * If the popup instead closed after loading secret questions, a support popup opens: choosing send
 * opens a prefilled mail, and any other choice restarts the certification popup. The certification
 * settings are kept in a field so the migration success handler can close through them.
 */
using UnityEngine;
using WebApi;

public class DRBootTitleModelChangeButton : MonoBehaviour
{
	// ユーザー認証ポップアップの設定
	private DRPopUpOriginalBox.Settings UserCertificationPopupSettings;
	public GameObject RefUserCertificationPopUpObj;
	public GameObject RefDataMigrationSupportPopUpObj;

	// データ移行に使う値の一時置き場所
	private string TempAddressInputText = string.Empty;
	private string TempPasswordInputText = string.Empty;


	public void OnClickModelChangeButton()
	{
		// ユーザー認証ポップアップ生成
		GameObject PopUpObj = DRUtility.Instantiate(RefUserCertificationPopUpObj, this.gameObject.transform);

		// ポップアップ生成設定
		UserCertificationPopupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();

		// ポップアップを閉じた時の処理
		DRCommonPopUpUIBase.OnCloseDelegateType OnClose = delegate () { 
			DRBootTitleModelChangePopUp UserCertificationPopup = PopUpObj.GetComponent<DRBootTitleModelChangePopUp>();
			// Both values are read on every close, even when nothing is sent. They stay in the
			// fields until the next close overwrites them, and the migration request reads them
			// later from the server callback.
			this.TempAddressInputText = DRUtility.EncodeJsonString(UserCertificationPopup.GetUserMailAddress());
			this.TempPasswordInputText = DRUtility.EncodeJsonString(UserCertificationPopup.GetPassword());

			if (UserCertificationPopup.IsDataSend == true) {
				// サーバーを取得
				DRGetAvailableServerNetworkCtrl networkCtrl =
					DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetAvailableServer, false, true)
					as DRGetAvailableServerNetworkCtrl;

				// 受信データがあるかチェック
				DRNetworkEventFailed networkEvent = new DRNetworkEventFailed();
				networkEvent.OnSuccess = this.OnSuccessGetServerURL;

				// オーバーレイを表示して通信
				networkCtrl.Init(false, networkEvent, 30);
			}
			else if (UserCertificationPopup.IsSupportOpen) {
				// データ移行サポート問い合わせポップアップ
				CreateDataMigrationSupportPopUp();
			}
		};

		// 設定を作る
		UserCertificationPopupSettings.Panel = PopUpObj.GetComponent<UIPanel>();
		UserCertificationPopupSettings.CenterPanel = false;
		UserCertificationPopupSettings.Location = new Vector2(0, 5);
		UserCertificationPopupSettings.OnCloseDelegate = OnClose;

		// The popup component receives the same settings object that is registered, so it and this
		// class's OnSuccess refer to one popup entry.
		PopUpObj.GetComponent<DRBootTitleModelChangePopUp>().Settings = UserCertificationPopupSettings;
		// ポップアップ表示
		DRPopUpUtility.Add(UserCertificationPopupSettings);
	}

	/// <summary>
	/// サーバー接続成功通知
	/// </summary>
	private void OnSuccessGetServerURL()
	{
		// サーバー接続成功
		DRPutMigrateExecuteNetworkCtrl networkCtrl =
			DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutMigrateExecute, false, false)
			as DRPutMigrateExecuteNetworkCtrl;

		// 受信データがあるかチェック
		DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
		networkEvent.OnSuccess = this.OnSuccess;

		// This runs only after the server fetch succeeds, and sends the encoded address and
		// password stored when the certification popup closed.
		networkCtrl.Init(this.TempAddressInputText, this.TempPasswordInputText, networkEvent);
	}

	/// <summary>
	/// JSON通信成功通知
	/// </summary>
	private void OnSuccess()
	{
		DRPopUpUtility.Close(UserCertificationPopupSettings);
	}

	/// <summary>
	/// データ移行サポート問い合わせポップアップ
	/// </summary>
	private void CreateDataMigrationSupportPopUp()
	{
		GameObject PopUpObj = DRUtility.Instantiate(RefDataMigrationSupportPopUpObj, this.gameObject.transform);
		DRPopUpOriginalBox.Settings SupportPopupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();

		DRDataMigrationSupportPopUpWindow PopUpWindow = PopUpObj.GetComponent<DRDataMigrationSupportPopUpWindow>();
		DRCommonPopUpUIBase.OnCloseDelegateType OnClose = delegate () {
			// ポップアップが閉じた時に送信するか？
			if (PopUpWindow.IsMailSend) {
				string TempAddress = PopUpWindow.RefAddressInput.value;             // 連絡先メールアドレス
				string TempSecretQuestion = PopUpWindow.RefSecretQuestionPopUpList.value;       // 秘密の質問
				string TempSecretAnswer = PopUpWindow.RefSecretAnswerInput.value;           // 秘密の質問の答え
				string SupportAddress = "support@studio.example";

				// メール通信
				string Subject = "【フルボッコ ヒーローズX】お問い合わせ";
				string Body = "■メールアドレス " + TempAddress +
					"\n\n" + "■秘密の質問 " + TempSecretQuestion +
					"\n\n" + "■質問の答え " + TempSecretAnswer +
					"\n\n\n\n" + "--以下の情報はシステムで利用するのでそのまま送信してください--" +
					"\n" + UserAgent.GetUserAgent() +
					"\n" + GetDeviceName();

				// Subject and body are percent-escaped so the Japanese text, spaces and line
				// breaks survive inside the mailto query string.
				Subject = System.Uri.EscapeDataString(Subject);
				Body = System.Uri.EscapeDataString(Body);

				// The body carries the contact address, secret question and answer typed into the
				// support popup, followed by the user agent and device model.
				Application.OpenURL("mailto:" + SupportAddress + "?subject=" + Subject + "&body=" + Body);
			} else {
				// ユーザー認証クリックからやり直し
				OnClickModelChangeButton();
			}
		};

		SupportPopupSettings.Panel = PopUpObj.GetComponent<UIPanel>();
		// System priority is set here and not on the certification popup.
		SupportPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		SupportPopupSettings.CenterPanel = false;
		SupportPopupSettings.Location = new Vector2(0, 5);
		SupportPopupSettings.OnCloseDelegate = OnClose;

		PopUpWindow.Settings = SupportPopupSettings;
		// The question list is filled from temporary data, which the certification popup loads
		// before it reports IsSupportOpen.
		PopUpWindow.SettingSecretQuestionList(DRDataMigrationSupportPopUpWindow.UseDataType.Temporary);
		DRPopUpUtility.Add(SupportPopupSettings);
	}

	private string GetDeviceName()
	{
		return SystemInfo.deviceModel;
	}
}
