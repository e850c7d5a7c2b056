// -----------------------------------------------
// シーン：ソロバトルリザルトシーン
// 機能　：フレンドリクエストポップアップ画面
// -----------------------------------------------
using UnityEngine;
using static DRConstant;

/// <summary>
/// Popup on the solo battle result screen that asks whether to send a friend request to the player
/// used as helper. It changes scene itself only on a fatal error. Otherwise it records the outcome
/// in two flags, exposed through IsFriendLimit and IsNextScene, and closes through the Settings
/// object.
/// </summary>
public class DRSoloBattleResultFriendRequestPopUp : DRUserDataWindowBase {
	//================================================================
	// メンバー変数：プロパティ
	//================================================================
	public DRCommonPopUpUIBase.Settings Settings { get; set; }

	//================================================================
	// メンバー変数
	//================================================================
	DRData.DRDataPlayer SoloUserData;          // ソロプレイヤーデータ

	// フレンド承諾・上限オーバー・次の画面に遷移　管理フラグ
	bool IsGoToFriendLimit;       // フレンド承諾（上限オーバー）
	/// <summary>
	/// Set true by a successful request, the No button and the device back key. The unit detail
	/// button closes the popup with both flags still false.
	/// </summary>
	bool IsGoToNextScene;        // フレンド承諾・拒否・中止　限定

	//================================================================
	// プロパティ
	//================================================================
	public bool IsFriendLimit {
		get { return IsGoToFriendLimit; }
	}
	public bool IsNextScene {
		get { return IsGoToNextScene; }
	}

	//================================================================
	// プロセス
	//================================================================
	//----------------------------------------------------------------
	// 初期化処理
	//----------------------------------------------------------------
	void Start() {
		// フレンド条件管理フラグ初期化
		IsGoToFriendLimit = false;
		// Both flags start false each time the component starts.
		IsGoToNextScene = false;
	}

	//----------------------------------------------------------------
	// フレーム処理更新
	//----------------------------------------------------------------
	void Update() {
		// 端末戻りボタン入力チェック
		if (IsPushingAndroidBackButton() == true) {
			// Backing out counts as declining, so the popup closes with IsNextScene set, just as
			// with the No button.
			IsGoToNextScene = true;
			ClosePopUpWindow();
		}
	}

	//----------------------------------------------------------------
	// ソロプレイヤーデータ設定
	//----------------------------------------------------------------
	public void SettingSoloUserData() {
		// パートナーデータ取得
		SoloUserData = DRTemporaryGameData.DRHelperSelectData.SelectPlayerData;

		// プレイヤーユニット情報取得
		SetUpUnitData(null, SoloUserData, SoloUserData.LeaderUnits);
	}

	//----------------------------------------------------------------
	// ポップアップ閉じる
	//----------------------------------------------------------------
	public void ClosePopUpWindow() {

		// ポップアップを閉じる
		DRPopUpUtility.Close(Settings);
	}

	//----------------------------------------------------------------
	// ボタンイベント：はいボタン
	// フレンド申請を行う
	//----------------------------------------------------------------
	public void OnYesButtonClick() {
		// The friend event type gives each of three outcomes its own handler: success, own friend
		// list full, and a fatal error popup being closed.
		DRPostFriendRequestNetworkCtrl networkCtrl =
			DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostFriendRequest, false, false) as DRPostFriendRequestNetworkCtrl;

		DRNetworkEventFriend networkEvent = new DRNetworkEventFriend();
		networkEvent.OnSuccess = OnSuccessFriendRequest;				// フレンド申請成功
		networkEvent.OnFailedOwnFriendMax = OnFailedOwnFriendMax;       // フレンド申請失敗（自分のフレンド数上限オーバー）
		networkEvent.OnCloseFatalPopUp = OnCloseFatalErrorPopUp;

		// SoloUserData is filled only by SettingSoloUserData, so that method must run before a Yes
		// click.
		networkCtrl.Init(SoloUserData.ID, networkEvent);
	}

	//----------------------------------------------------------------
	// ボタンイベント：しないボタン
	// フレンド申請しないで終了
	//----------------------------------------------------------------
	public void OnNoButtonClick() {
		IsGoToNextScene = true;
		ClosePopUpWindow();
	}

	//----------------------------------------------------------------
	// ボタンイベント：ユニット詳細ボタン
	// フレンド申請しないでユニット情報を閲覧する
	//----------------------------------------------------------------
	public override void OnUnitDetailButtonClick() {
		// The popup closes before the base detail handling runs, and neither flag is set, so both
		// result flags keep their start values.
		ClosePopUpWindow();

		base.OnUnitDetailButtonClick();
	}

	//================================================================
	// プライベートメソッド：イベント
	//================================================================
	//----------------------------------------------------------------
	// フレンド申請成功
	//----------------------------------------------------------------
	void OnSuccessFriendRequest() {
		IsGoToNextScene = true;
		ClosePopUpWindow();
	}

	//----------------------------------------------------------------
	// フレンド申請失敗（自分のフレンド数上限オーバー）
	//----------------------------------------------------------------
	void OnFailedOwnFriendMax() {
		// Only the own-limit failure sets this flag; IsGoToNextScene stays false in this case.
		IsGoToFriendLimit = true;
		ClosePopUpWindow();
	}

	//----------------------------------------------------------------
	// 致命的エラーポップアップを閉じた時
	//----------------------------------------------------------------
	void OnCloseFatalErrorPopUp() {
		ClosePopUpWindow();
		// After a fatal error, the popup closes and the game returns to TitleScene instead of
		// reporting through the flags.
		DRCommonUIUtility.ChangeScene("TitleScene");
	}

	//================================================================
	// プライベートメソッド：ヘルパー
	//================================================================
	//----------------------------------------------------------------
	// 端末戻りボタンを押されたのか
	//----------------------------------------------------------------
	protected bool IsPushingAndroidBackButton() {
		// Escボタンが押されていれば
		if (Input.GetKeyUp(KeyCode.Escape) == false) {
			// Only the frame in which Escape is released counts, so holding the key down does not
			// close the popup repeatedly.
			return false;
		}

		// システム用のポップアップが生成されている場合は何もしない
		if (Settings.PriorityLevel == DRCommonPopUpUIBase.EPriorityLevel.Game &&
			DRPopUpUIManager.Inst.IsCreatedSystemPopUp()) {
			// A Game-priority popup ignores the back key while a system popup exists; popups of
			// other priorities skip this check.
			return false;
		}
		return true;
	}
}
