using UnityEngine;

/// <summary>
/// データ移行サポート問い合わせポップアップ
/// The player enters a contact address, picks a secret question and answers it; the owner sends
/// the mail from its close callback when IsMailSend is set.
/// </summary>
public class DRDataMigrationSupportPopUpWindow : DRPopUpWindowBase
{
	/// <summary>
	/// Where the secret questions for the list come from.
	/// </summary>
	public enum UseDataType
	{
		/// <summary>The questions the secret-questions request left in DRTemporaryGameData.</summary>
		Temporary,
	}

	public UIInput RefAddressInput;                 // 連絡先メールアドレス入力
	public UIPopupList RefSecretQuestionPopUpList;  // 秘密の質問リスト
	public UIInput RefSecretAnswerInput;            // 秘密の質問の答え入力

	public bool IsMailSend { get; protected set; }

	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Start()
	{
		// 各ポップアップの背景を黒に書き換える
		BackgroundColorToBlack(this.transform);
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
	/// 秘密の質問リストを設定する
	/// The questions go into the list in the order of their IDs, and the first one is selected.
	/// </summary>
	public void SettingSecretQuestionList(UseDataType type)
	{
		RefSecretQuestionPopUpList.Clear();

		switch (type) {
		case UseDataType.Temporary:
			{
				var questionIds = new System.Collections.Generic.List<int>(DRTemporaryGameData.AccountTransfer.SecretQuestionDict.Keys);
				questionIds.Sort();
				foreach (int id in questionIds) {
					RefSecretQuestionPopUpList.AddItem(DRTemporaryGameData.AccountTransfer.SecretQuestionDict[id]);
				}
			}
			break;
		}

		if (RefSecretQuestionPopUpList.items.Count > 0) {
			RefSecretQuestionPopUpList.value = RefSecretQuestionPopUpList.items[0];
		}
	}

	/// <summary>
	/// ボタンイベント：送信ボタン
	/// </summary>
	public void OnMailSendButtonClick()
	{
		// The flag must be set before closing, because the owner's close callback reads it.
		this.IsMailSend = true;
		this.ClosePopUpWindow();
	}

	/// <summary>
	/// ボタンイベント：閉じるボタン
	/// </summary>
	public void OnCloseButtonClick()
	{
		this.IsMailSend = false;
		this.ClosePopUpWindow();
	}
}
