/*
 * Backs the certification popup used by the device change button. It exposes the typed mail
 * address and password, plus two flags that its opener reads after the window closes. Send sets
 * IsDataSend; Close and the device back key clear it. The support link fetches an available
 * server, then the secret questions, and only after both succeed sets IsSupportOpen and closes the
 * window.
 */
using static DRConstant;
using WebApi;


/// <summary>
/// タイトルシーンの機種変更ポップアップ処理
/// ※※データ移行情報の登録ポップアップも含まれる！
/// </summary>
public class DRBootTitleModelChangePopUp : DRPopUpWindowBase
{
	public UIInput RefUserMailAddressInput;         //プレイヤーメールアドレス入力
	public UIInput RefPasswordInput;                //パスワード入力

	public bool IsDataSend { get; protected set; }
	public bool IsSupportOpen { get; protected set; }

	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Start()
	{
		// 各ポップアップの背景を黒に書き換える
		BackgroundColorToBlack(this.transform);

		IsDataSend = false;
		IsSupportOpen = false;
	}

	/// <summary>
	/// フレーム更新処理
	/// </summary>
	private void Update()
	{
		// 端末戻りボタン入力チェック
		if (this.IsPushingAndroidBackButton() == true) {
			this.OnCloseButtonClick();
		}
	}

	/// <summary>
	/// メールアドレス取得
	/// </summary>
	public string GetUserMailAddress()
	{
		// The mail address is taken from the input's label text, while the password is taken from
		// the input's value.
		return RefUserMailAddressInput.label.text;
	}

	/// <summary>
	/// パスワード取得
	/// </summary>
	public string GetPassword()
	{
		return RefPasswordInput.value;
	}

	/// <summary>
	/// ボタンイベント：送信ボタン
	/// </summary>
	public void OnMailSendButtonClick()
	{
		this.IsDataSend = true;
		this.ClosePopUpWindow();
	}

	/// <summary>
	/// ボタンイベント：閉じるボタン
	/// </summary>
	public void OnCloseButtonClick()
	{
		this.IsDataSend = false;
		this.ClosePopUpWindow();
	}

	/// <summary>
	/// ボタンイベント：！セキュリティのためについて詳しく！
	/// </summary>
	public void OnSupportLinkButtonClick()
	{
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

	private void OnSuccessGetServerURL()
	{
		// 秘密の質問通信開始
		DRGetSecretQuestionsNetworkCtrl networkCtrl =
			DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetSecretQuestions, true, false)
			as DRGetSecretQuestionsNetworkCtrl;

		// 受信データがあるかチェック
		DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
		networkEvent.OnSuccess = this.OnSuccessSecretQuestions;

		networkCtrl.Init(networkEvent);
	}

	private void OnSuccessSecretQuestions()
	{
		// The flag must be set before closing, because the opener's close handler checks it to
		// decide whether to open the support popup.
		this.IsSupportOpen = true;
		this.ClosePopUpWindow();
	}
}
