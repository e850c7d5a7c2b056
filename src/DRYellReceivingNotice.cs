/*
 * After a battle, shows a two-button popup reporting how many yells arrived during the last
 * battle. The popup is built in a coroutine started at scene start. The click callback only
 * records the pressed button and closes the popup, and the close callback acts on that choice. Yes
 * requests the user's presents and, on success, changes to the present box scene. No returns to
 * the quest's stored back scene, or to the main quest category scene when none is stored, unless a
 * unit or equipment over-limit check already changes scene.
 */
using UnityEngine;
using System.Collections;

public class DRYellReceivingNotice : MonoBehaviour
{
	// エール受信通知ポップアップ設定
	DRCommonPopUpMessageBox.Settings ReceivingNoticePopupSettings = null;
	/// <summary>
	/// Carries the pressed button from the click callback to the close callback; it starts as
	/// Button1.
	/// </summary>
	DRCommonPopUpUIBase.EButtonType NowClickButtonType = DRCommonPopUpUIBase.EButtonType.Button1;

	// Use this for initialization
	void OnStartScene()
	{
		// 1フレーム待ってPopUpを生成（ウインドウのアニメーションを見えやすくするため）
		StartCoroutine(WaitPopUpCreate(0f));
	}

	/// <summary>
	/// PopUpボタンが押された時のコールバック関数
	/// </summary>
	/// <param name="popupFrame">PopUpFrame</param>
	/// <param name="buttonType">押されたボタン</param>
	public void OnClickStaminaRecoveryPopUp(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		NowClickButtonType = buttonType;
		// こちらのPopUpを閉じます
		DRPopUpUtility.Close(ReceivingNoticePopupSettings);
	}

	/// <summary>
	/// PopUpを閉じきった後に呼ばれるコールバック関数
	/// </summary>
	public void OnCloseStaminaRecoveryPopUp()
	{
		if (NowClickButtonType == DRCommonPopUpUIBase.EButtonType.Button1)
		{
			// Only OnSuccess is set on this event; no fatal-popup handler is registered here.
			DRGetUserPresentsNetworkCtrl GiftBoxctrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetUserPresents, false, false) as DRGetUserPresentsNetworkCtrl;
			DRNetworkEventDefault Event = new DRNetworkEventDefault();
			Event.OnSuccess = this.OnSuccessGiftBox;
			GiftBoxctrl.Init(Event);	
		}
		else
		{
			string returnSceneName = !string.IsNullOrEmpty(DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName) ? DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName : DRConstant.Scene.MainQuestCategoryScene.ToString();
			// When either check returns true the method stops, so ChangeScene below is not called
			// as well.
			if (DRCommonUIUtility.ChangeSceneWithUnitOverCheck(returnSceneName)) return;
			if (DRCommonUIUtility.ChangeSceneWithEquipmentOverCheck(returnSceneName)) return;
			DRCommonUIUtility.ChangeScene(returnSceneName);
		}
	}

	/// <summary>
	/// The settings are stored in the field before Add so the click callback can close this same
	/// popup.
	/// </summary>
	IEnumerator WaitPopUpCreate(float waitTime)
	{
		// 指定時間だけ待ちます。
		yield return new WaitForSeconds(waitTime);

		// エール受信通知ポップアップに表示する内容を設定
		ReceivingNoticePopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		ReceivingNoticePopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
		// The yell count from the last battle is inserted into the localized message by
		// string.Format.
		ReceivingNoticePopupSettings.Message = string.Format(Localization.Get("Yell_ReceivingNotice_Message"), DRTemporaryGameData.Network.ReceiveYellCountDuringLastBattle.ToString());
		ReceivingNoticePopupSettings.MessageSize = 24;
		ReceivingNoticePopupSettings.Button1Text = Localization.Get("Common_Yes");
		ReceivingNoticePopupSettings.Button2Text = Localization.Get("Common_No");
		ReceivingNoticePopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
		ReceivingNoticePopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		ReceivingNoticePopupSettings.OnClickDelegate= OnClickStaminaRecoveryPopUp;
		ReceivingNoticePopupSettings.OnCloseDelegate = OnCloseStaminaRecoveryPopUp;

		// エール受信数を表示するポップアップを作成
		DRPopUpUtility.Add(ReceivingNoticePopupSettings);
	}

    //------------------------------------------
    private void OnSuccessGiftBox()
    {
        DRCommonUIUtility.ChangeScene(DRConstant.Scene.PresentBoxScene.ToString());
    }

}
