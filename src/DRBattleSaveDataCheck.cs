/*
 * Drives the title-scene choice about an interrupted battle. On scene start, the temporary resume
 * state picks one of two popups: a resume question, or a one-button notice saying why resuming
 * failed. Yes to the resume question loads the saved battle and enters BattleScene. No opens a
 * delete confirmation: its No returns to the resume question, and its Yes deletes the quest
 * parameters and runs two server posts in sequence before HomeScene. Each click handler records
 * the choice in a field and then closes its popup, and the close handler acts on that field, so
 * the field must be set before Close is called.
 */
using UnityEngine;
using static DRConstant;

/// <summary>
/// タイトルシーン用バトル中断データ確認
/// </summary>
public class DRBattleSaveDataCheck : MonoBehaviour
{
	/// <summary>
	/// Set by the resume popup's clicks. True means the player declined to resume, so closing the
	/// popup leads to the delete confirmation instead of loading the battle.
	/// </summary>
	private bool IsDeleteCheckPopUpCreate;
	/// <summary>
	/// Set by the delete confirmation's clicks and read by its close handler. True deletes the
	/// quest parameters and starts the server posts; false reopens the resume popup.
	/// </summary>
	private bool IsDeleteBattleSaveData;

	/// <summary>
	/// シーン開始時に呼ばれる
	/// </summary>
	private void OnStartScene()
	{
		// Both flags start false each time the scene starts, so no leftover choice can steer the
		// first popup.
		IsDeleteCheckPopUpCreate = false;
		IsDeleteBattleSaveData = false;

		// バトル再開を確認するポップアップを生成する
		if (DRTemporaryGameData.SceneSchedule.QuestResumeState == EQuestResumeState.Resumable) {
			CreateBattleSaveDataCheckPopUp();
		} else {
			CreateBattleResumeFailedPopUp();
		}
	}

	/// <summary>
	/// バトル再開を確認するポップアップの生成
	/// </summary>
	private void CreateBattleSaveDataCheckPopUp()
	{
		DRCommonPopUpMessageBox.Settings BattleSaveDataCheckSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

		// ボタンクリック時の処理
		DRCommonPopUpFrameBase.OnClickDelegateType onClick = delegate(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
		{
			switch (buttonType) {
				case DRCommonPopUpUIBase.EButtonType.Button1:
					IsDeleteCheckPopUpCreate = false;
					DRPopUpUtility.Close(BattleSaveDataCheckSettings);
					break;
				case DRCommonPopUpUIBase.EButtonType.Button2:
					IsDeleteCheckPopUpCreate = true;
					DRPopUpUtility.Close(BattleSaveDataCheckSettings);
					break;
			}
		};

		// 閉じた時の処理
		DRCommonPopUpUIBase.OnCloseDelegateType OnClose = delegate()
		{
			if (IsDeleteCheckPopUpCreate) {
				CreateBattleSaveDataDeleteCheckPopUp();
				// The flag is cleared after the delete confirmation is queued. A later close of a
				// recreated resume popup therefore starts from false unless Button2 is pressed
				// again.
				IsDeleteCheckPopUpCreate = false;
			} else {
				// Every close without a Button2 press takes this branch: the resume data is
				// loaded, then BattleScene is entered.
				DRBattleResumeManager.Load();
				DRCommonUIUtility.ChangeScene("BattleScene");
			}
		};

		BattleSaveDataCheckSettings.CenterPanel = false;
		BattleSaveDataCheckSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
		BattleSaveDataCheckSettings.Message = Localization.Get("Battle_SaveData_Check_Description");
		BattleSaveDataCheckSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
		BattleSaveDataCheckSettings.Button1Text = Localization.Get("Common_Yes");
		BattleSaveDataCheckSettings.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		BattleSaveDataCheckSettings.Button2Text = Localization.Get("Common_No");
		// The back key is bound to Button2, the No button, so it takes the same path as No.
		BattleSaveDataCheckSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
		BattleSaveDataCheckSettings.OnClickDelegate = onClick;
		BattleSaveDataCheckSettings.OnCloseDelegate = OnClose;

		DRPopUpUtility.Add(BattleSaveDataCheckSettings);
	}

	/// <summary>
	/// バトル再開を確認するポップアップの生成_削除
	/// </summary>
	private void CreateBattleSaveDataDeleteCheckPopUp()
	{
		DRCommonPopUpMessageBox.Settings BattleSaveDataDeleteCheckSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

		// ボタンクリック時の処理
		DRCommonPopUpFrameBase.OnClickDelegateType onClick = delegate(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
		{
			switch (buttonType) {
				case DRCommonPopUpUIBase.EButtonType.Button1:
					IsDeleteBattleSaveData = true;
					DRPopUpUtility.Close(BattleSaveDataDeleteCheckSettings);
					break;
				case DRCommonPopUpUIBase.EButtonType.Button2:
					IsDeleteBattleSaveData = false;
					DRPopUpUtility.Close(BattleSaveDataDeleteCheckSettings);
					break;
			}
		};

		// 閉じた時の処理
		DRCommonPopUpUIBase.OnCloseDelegateType OnClose = delegate()
		{
			if (IsDeleteBattleSaveData) {
				DRNetworkUtility.Quest.DeleteQuestParams();
				// The local quest parameters are deleted first. The server posts then run as a
				// chain, each started from the previous one's success callback: party feedback,
				// then battle item disposal, then the move to HomeScene.
				StartPartyFeedback();
			} else {
				// バトル再開を確認するポップアップの生成
				CreateBattleSaveDataCheckPopUp();
			}
		};

		BattleSaveDataDeleteCheckSettings.CenterPanel = false;
		BattleSaveDataDeleteCheckSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
		BattleSaveDataDeleteCheckSettings.Message = Localization.Get("Battle_SaveData_Delete_Check_Description");
		BattleSaveDataDeleteCheckSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
		BattleSaveDataDeleteCheckSettings.Button1Text = Localization.Get("Common_Yes");
		BattleSaveDataDeleteCheckSettings.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		BattleSaveDataDeleteCheckSettings.Button2Text = Localization.Get("Common_No");
		BattleSaveDataDeleteCheckSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
		BattleSaveDataDeleteCheckSettings.OnClickDelegate = onClick;
		BattleSaveDataDeleteCheckSettings.OnCloseDelegate = OnClose;

		DRPopUpUtility.Add(BattleSaveDataDeleteCheckSettings);
	}

	/// <summary>
	/// バトル再開失敗ポップアップの生成
	/// </summary>
	private void CreateBattleResumeFailedPopUp()
	{
		DRCommonPopUpMessageBox.Settings BattleResumeFailedSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

		// ボタンクリック時の処理
		DRCommonPopUpFrameBase.OnClickDelegateType onClick = delegate(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
		{
			switch (buttonType) {
				case DRCommonPopUpUIBase.EButtonType.Button1:
					IsDeleteBattleSaveData = true;
					DRPopUpUtility.Close(BattleResumeFailedSettings);
					break;
			}
		};

		// 閉じた時の処理
		DRCommonPopUpUIBase.OnCloseDelegateType OnClose = delegate()
		{
			// Every close of the failure notice deletes the quest parameters and ends in
			// HomeScene. Only the VersionUp state also deletes the stored last version.
			DRNetworkUtility.Quest.DeleteQuestParams();
			if (DRTemporaryGameData.SceneSchedule.QuestResumeState == EQuestResumeState.VersionUp) {
				DRBattleResumeManager.DeleteLastVersion();
			}

			DRCommonUIUtility.ChangeScene("HomeScene");
		};

		string BattleSaveDataFailedMessageKey = null;
		// Each listed failure state has its own message key; any state not listed falls back to
		// the broken-battle message.
		switch (DRTemporaryGameData.SceneSchedule.QuestResumeState) {
			case EQuestResumeState.BrokenBattleData:
				BattleSaveDataFailedMessageKey = "Battle_SaveData_Broke_Battle_Description";
				break;
			case EQuestResumeState.BrokenNetworkData:
				BattleSaveDataFailedMessageKey = "Battle_SaveData_Broke_Network_Description";
				break;
			case EQuestResumeState.ServerError:
				BattleSaveDataFailedMessageKey = "Battle_SaveData_Server_Error_Description";
				break;
			case EQuestResumeState.Cleared:
				BattleSaveDataFailedMessageKey = "Battle_SaveData_Cleared_Description";
				break;
			case EQuestResumeState.TimeLimit:
				BattleSaveDataFailedMessageKey = "Battle_SaveData_Timeout_Description";
				break;
			case EQuestResumeState.VersionUp:
				BattleSaveDataFailedMessageKey = "Battle_SaveData_VersionUp_Description";
				break;
			default:
				BattleSaveDataFailedMessageKey = "Battle_SaveData_Broke_Battle_Description";
				break;
		}

		BattleResumeFailedSettings.CenterPanel = false;
		// There is one Close button, also bound to the back key, so the notice can only be
		// dismissed and never leads back into a battle.
		BattleResumeFailedSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		BattleResumeFailedSettings.Message = Localization.Get(BattleSaveDataFailedMessageKey);
		BattleResumeFailedSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		BattleResumeFailedSettings.Button1Text = Localization.Get("Common_Close");
		BattleResumeFailedSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		BattleResumeFailedSettings.OnClickDelegate = onClick;
		BattleResumeFailedSettings.OnCloseDelegate = OnClose;

		DRPopUpUtility.Add(BattleResumeFailedSettings);
	}

	/// <summary>
	/// パーティフィードバック通信の開始
	/// </summary>
	private void StartPartyFeedback()
	{
		DRPostUserPartyFeedbackNetworkCtrl networkCtrl =
			DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostUserPartyFeedback, false, false)
			as DRPostUserPartyFeedbackNetworkCtrl;

		// 受信データがあるかチェック
		DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
		// Only a success callback is set here. In this code the item disposal and the scene change
		// therefore run only after the feedback post succeeds.
		networkEvent.OnSuccess = StartBattleItemDisposal;

		networkCtrl.Init(networkEvent);
	}

	/// <summary>
	/// バトルアイテム破棄処理
	/// </summary>
	private void StartBattleItemDisposal()
	{
		DRPostUserBattleItemDisposalNetworkCtrl networkCtrl =
			DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostUserBattleItemDisposal, false, false)
			as DRPostUserBattleItemDisposalNetworkCtrl;

		// 受信データがあるかチェック
		DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
		networkEvent.OnSuccess = ChangeHomeScene;

		networkCtrl.Init(networkEvent);
	}

	/// <summary>
	/// シーンを遷移
	/// </summary>
	private void ChangeHomeScene()
	{
		DRCommonUIUtility.ChangeScene("HomeScene");
	}
}
