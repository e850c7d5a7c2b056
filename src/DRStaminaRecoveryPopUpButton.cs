/*
 * Runs the popup flow shown when the player taps the stamina display. If stamina is below maximum
 * and `YellCount` is positive, it first asks whether to use an item. Yes requests the user's
 * presents and, on success, moves to the present box scene; No falls through to the magic-stone
 * recovery popup. On that popup, Yes with at least one stone sends the stamina-recovery request on
 * close, then shows a completion popup and registers a local notification. With no stones, a
 * shortage popup offers the purchase scene instead. Each click handler records the choice in
 * `PushButtonYesNo` and closes its popup, and the matching close handler acts on that recorded
 * choice.
 */
using UnityEngine;
using DRData;

/// <summary>
/// 体力リカバリーポップアップ用のクラス
/// </summary>
public class DRStaminaRecoveryPopUpButton : MonoBehaviour
{
	/// <summary>ポップアップ押されたボタンの種類のEnum</summary>
	public enum EMSPopUpPushButtonYesNo
	{
		/// <summary>
		/// Initial value before any popup button has been pressed.
		/// </summary>
		None,
		Yes,
		No
	}
	
	/// <summary>石消費で体力回復するかの表示設定</summary>
	private DRCommonPopUpMessageBox.Settings StaminaShortPopupSettings;
	/// <summary>アイテムをリカバリーするかの表示設定</summary>
	private DRCommonPopUpMessageBox.Settings StaminaRecoveryItemPopupSettings;
	/// <summary>石が不足している時の表示設定</summary>
	private DRCommonPopUpMessageBox.Settings MagicStoneShortPopupSettings;
	/// <summary>ポップアップ画面で押されたボタンの種類</summary>
	private EMSPopUpPushButtonYesNo PushButtonYesNo = EMSPopUpPushButtonYesNo.None;
	
	#region アイテムをリカバリーするかどうかのポップアップメッセージ
	/// <summary>
	/// アイテムで回復するかのポップアップのどのボタンを押したか
	/// </summary>
	/// <param name="popupFrame">親のシーンプレファブの画面</param>
	/// <param name="buttonType">ボタンの種類</param>
	public void OnClickStaminaRecoveryPopUp(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// Button1 is Yes and Button2 is No. Any other button type leaves the earlier recorded
		// choice in place.
		switch (buttonType)
		{
		case DRCommonPopUpUIBase.EButtonType.Button1 :
			PushButtonYesNo = EMSPopUpPushButtonYesNo.Yes;
			break;
		case DRCommonPopUpUIBase.EButtonType.Button2 :
			PushButtonYesNo = EMSPopUpPushButtonYesNo.No;
			break;
		}
		
		DRPopUpUtility.Close(StaminaRecoveryItemPopupSettings);
	}
	
	/// <summary>
	/// 体力回復のポップアップ画面が閉じた
	/// </summary>
	public void OnCloseStaminaRecoveryPopUp()
	{
		// Only an explicit Yes goes to the presents request; No and None both lead to the
		// stone-recovery popup.
		if (PushButtonYesNo == EMSPopUpPushButtonYesNo.Yes)
		{
			DRGetUserPresentsNetworkCtrl getUserPresentsNetwork = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetUserPresents) as DRGetUserPresentsNetworkCtrl;
			DRNetworkEventDefault getUserPresentsNetworkEvent = new DRNetworkEventDefault();
			getUserPresentsNetworkEvent.OnSuccess = OnSuccessGiftBox;
			
			// The success callback is attached to the event object before `Init`, so it is in
			// place when the request starts.
			getUserPresentsNetwork.Init(getUserPresentsNetworkEvent);
		}
		else
		{
			CreateUseMagicStoneRecoveryStaminaPopUp();
		}
	}
	#endregion アイテムをリカバリーするかどうかのポップアップメッセージ
	
	#region 体力回復の石消費のポップアップメッセージ
	/// <summary>
	/// 石消費で体力回復するかのポップアップのどのボタンを押したか
	/// </summary>
	/// <param name="popupFrame">親のシーンプレファブの画面</param>
	/// <param name="buttonType">ボタンの種類</param>
	public void OnClickStaminaPopUp(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
		{
			PushButtonYesNo = EMSPopUpPushButtonYesNo.Yes;
			
			// The shortage popup is shown only with zero stones and when the player is not already
			// on the purchase scene, so the purchase screen does not offer to open itself.
			if (DRDataManager.Instance.EconomyManager.MagicStones < 1 && !DRTemporaryGameData.DRSceneNameHistory.NowSceneName.Equals("PurchaseMagicStoneScene"))
			{
				MagicStoneShortPopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
				MagicStoneShortPopupSettings.Title = Localization.Get("Quest_MagicStoneShortTitle");
				// With payments enabled, the popup offers Yes/No and routes clicks to
				// `OnClickMagicStonePopUp`. With payments disabled, it shows a single close button
				// and sets no click delegate.
				if (DRDataManager.Instance.ParameterManager.UserParameters.DisablePayment == false)
				{
					MagicStoneShortPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
					MagicStoneShortPopupSettings.Message = Localization.Get("Quest_MagicStoneShortText");
					MagicStoneShortPopupSettings.Button1Text = Localization.Get("Common_Yes");
					MagicStoneShortPopupSettings.Button2Text = Localization.Get("Common_No");
					MagicStoneShortPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
					MagicStoneShortPopupSettings.OnClickDelegate = OnClickMagicStonePopUp;
				}
				else
				{
					MagicStoneShortPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
					MagicStoneShortPopupSettings.Message = Localization.Get("Quest_MagicStoneShortNotifyText");
					MagicStoneShortPopupSettings.Button1Text = Localization.Get("Common_Close");
					MagicStoneShortPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
				}
				MagicStoneShortPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
				DRPopUpUtility.Add(MagicStoneShortPopupSettings);
			}
		}
		else
		{
			PushButtonYesNo = EMSPopUpPushButtonYesNo.No;
		}

		// The stone popup is closed in every case, whether or not a shortage popup was added
		// above.
		DRPopUpUtility.Close(StaminaShortPopupSettings);
	}
	
	/// <summary>
	/// 体力回復の石消費のポップアップ画面が閉じた
	/// </summary>
	public void OnCloseStaminaPopUp()
	{
		// The stone count is checked again, so a Yes with no stones sends no request; the shortage
		// popup from the click handler covers that case.
		if (PushButtonYesNo == EMSPopUpPushButtonYesNo.Yes && DRDataManager.Instance.EconomyManager.MagicStones >= 1)
		{
			DRPutUserStaminaRecoverNetworkCtrl putUserStaminaRecoverNetwork = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserStaminaRecover) as DRPutUserStaminaRecoverNetworkCtrl;
			DRNetworkEventDefault putUserStaminaRecoverNetworkEvent = new DRNetworkEventDefault();
			putUserStaminaRecoverNetworkEvent.OnSuccess = OnStaminaRecoverSuccess;
			
			putUserStaminaRecoverNetwork.Init(putUserStaminaRecoverNetworkEvent);
		}
	}
	
	/// <summary>
	/// 体力回復の通信に成功した
	/// </summary>
	public void OnStaminaRecoverSuccess()
	{
		SysGame.Sound.PlaySE("SE_Cmn_Recover_Stamina");
		DRCommonPopUpMessageBox.Settings popUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		popUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		popUpSetting.Title = Localization.Get("Quest_StaminaFullTitle");
		popUpSetting.Message = Localization.Get("Quest_StaminaFullText");
		popUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		popUpSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
		popUpSetting.Button1Text = Localization.Get("Common_Ok");
		popUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		DRPopUpUtility.Add(popUpSetting);
		
		// Registered after the success popup is queued.
		DRCommonUIUtility.RegisterLocalNotification();
	}
	#endregion 体力回復の石消費のポップアップメッセージ
	
	#region 買う画面の石不足のため表示
	/// <summary>
	/// 石不足のポップアップのボタンが押された時に石購入画面へ移動する
	/// </summary>
	/// <param name="popupFrame"></param>
	/// <param name="buttonType"></param>
	public void OnClickMagicStonePopUp(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
		{
			// Only Button1 opens the purchase scene; the popup is closed for either button.
			DRSceneTransCtrl.Inst.PushScene("PurchaseMagicStoneScene", DRFadeManager.FadeType.DarkFade, true, false);
		}
		DRPopUpUtility.Close(MagicStoneShortPopupSettings);
	}
	#endregion 買う画面の石不足のため表示
	
	#region 体力回復の画面押下確認用
	/// <summary>
	/// 現在の体力を表示しているUIを押した時に選択肢を表示するようにする
	/// </summary>
	public void OnStaminaRecoverysWindowButtonClick()
	{
		// `GetNowUserStamina` clamps recovery at the maximum, so this is false only when stored
		// stamina already exceeds `StaminaMax`. Example: at exactly 50 of 50 the first branch
		// runs, but the item offer needs stamina below maximum, so the stone popup is shown.
		if (DRSharedUIUtility.GetNowUserStamina() <= DRDataManager.Instance.UserManager.Player.StaminaMax)
		{
			if (DRTemporaryGameData.Network.YellCount > 0 && DRSharedUIUtility.GetNowUserStamina() < DRDataManager.Instance.UserManager.Player.StaminaMax)
			{
				// The item offer appears only when `YellCount` is above zero and stamina is below
				// maximum.
				StaminaRecoveryItemPopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
				StaminaRecoveryItemPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
				StaminaRecoveryItemPopupSettings.Title = Localization.Get("Quest_StaminaFullTitle");
				StaminaRecoveryItemPopupSettings.Message = Localization.Get("Quest_StaminaRecoveryItem");
				StaminaRecoveryItemPopupSettings.MessageSize = 24;
				StaminaRecoveryItemPopupSettings.Button1Text = Localization.Get("Common_Yes");
				StaminaRecoveryItemPopupSettings.Button2Text = Localization.Get("Common_No");
				StaminaRecoveryItemPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
				StaminaRecoveryItemPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
				StaminaRecoveryItemPopupSettings.OnClickDelegate = OnClickStaminaRecoveryPopUp;
				StaminaRecoveryItemPopupSettings.OnCloseDelegate = OnCloseStaminaRecoveryPopUp;
				DRPopUpUtility.Add(StaminaRecoveryItemPopupSettings);
				
			}
			else
			{
				CreateUseMagicStoneRecoveryStaminaPopUp();
			}
		}
		else
		{
			// For stamina above maximum there is no recovery choice, only a one-button notice.
			DRCommonPopUpMessageBox.Settings popUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
			popUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
			popUpSetting.Title = Localization.Get("Quest_StaminaFullTitle");
			popUpSetting.Message = Localization.Get("Quest_StaminaFull_RecoveryText");
			popUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
			popUpSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
			popUpSetting.Button1Text = Localization.Get("Common_Close");
			popUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
			DRPopUpUtility.Add(popUpSetting);
		}
	}

	/// <summary>
	/// 体力回復の画面押下の宝石消費ポップアップを作成する処理
	/// </summary>
	private void CreateUseMagicStoneRecoveryStaminaPopUp()
	{
		// The current stone cost is read when the popup is built and inserted into the message
		// through `string.Format`.
		int costStaminaRecovery = DRDataManager.Instance.EconomyManager.CostStaminaRecover;
		StaminaShortPopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		StaminaShortPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
		StaminaShortPopupSettings.Title = Localization.Get("Quest_StaminaFullTitle");
		StaminaShortPopupSettings.Message = string.Format(Localization.Get("Quest_StaminaShortText"), costStaminaRecovery.ToString());
		StaminaShortPopupSettings.Button1Text = Localization.Get("Quest_StaminaShortYes");
		StaminaShortPopupSettings.Button2Text = Localization.Get("Common_No");
		StaminaShortPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
		StaminaShortPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		StaminaShortPopupSettings.OnClickDelegate = OnClickStaminaPopUp;
		StaminaShortPopupSettings.OnCloseDelegate = OnCloseStaminaPopUp;
		DRPopUpUtility.Add(StaminaShortPopupSettings);
	}
	
	/// <summary>
	/// Called only after the presents request succeeds; it changes the scene rather than opening a
	/// popup.
	/// </summary>
	private void OnSuccessGiftBox()
	{
		DRCommonUIUtility.ChangeScene("PresentBoxScene");
	}
#endregion 体力回復の画面押下確認用
}
