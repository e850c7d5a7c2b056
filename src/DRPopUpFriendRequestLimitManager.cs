/*
 * Runs the popup shown when the friend limit is reached. Awake picks a platform for product
 * lookup. It then checks whether the user's own friend maximum is below the server maximum and
 * sets the title, the message and the gray-out state of the expand button to match. The purchase
 * button opens a yes/no popup whose click handler only records the choice; the close handler then
 * acts on it. It either shows a magic-stone shortage popup or starts a shop exchange request, and
 * a successful request shows a confirmation popup.
 */
using UnityEngine;
using static DRConstant;
using DRData;

public class DRPopUpFriendRequestLimitManager : DRPopUpWindowBase
{
	#region メンバー変数の宣言
	public UILabel TitleLabel;
	public UILabel MessageLabel;
	public GameObject ExtensionFriendButtonObj;

	/// <summary>
	/// Key into ProductExpansionFriendsDict; every platform other than Android, including the
	/// editor, uses iOS.
	/// </summary>
	private DRData.EPlatformType TempPlatformType;


	/// <summary>
	/// Written by OnPurchasePopUpButtonClick and read by OnPurchasePopUpClose, so the close handler
	/// knows which button dismissed the yes/no popup; None, its initial value, makes the close
	/// handler do nothing.
	/// </summary>
	protected EMSPopUpPushButtonYesNo PushButtonYesNo;

	/// <summary>
	/// Settings are kept so popups can be closed by reference later: YesNoPopUpSetting by the click
	/// handler, MagicStoneShortPopupSettings by OnClickMagicStonePopUp.
	/// </summary>
	private DRCommonPopUpMessageBox.Settings SuccessPopUpSetting;
	private DRCommonPopUpMessageBox.Settings YesNoPopUpSetting;
	private DRCommonPopUpMessageBox.Settings MagicStoneShortPopupSettings;

	#endregion

	#region メンバー関数の定義

	private void Awake()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			TempPlatformType = EPlatformType.iOS;
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			TempPlatformType = EPlatformType.Android;
		}
		else
		{
			TempPlatformType = EPlatformType.iOS;
		}

		// The two branches choose different localization keys and pass opposite flag pairs to
		// ChangeButtonGrayOut for the expansion button.
		if (DRDataManager.Instance.UserManager.FriendCountMyMax < DRDataManager.Instance.ParameterManager.UserParameters.FriendCountServerMax)
		{
			TitleLabel.text = Localization.Get("Friend_RequestLimit_PopUpTitle");
			MessageLabel.text = Localization.Get("Friend_RequestLimit_PopUpMessage");
			DRCommonUIUtility.ChangeButtonGrayOut(false, true, ExtensionFriendButtonObj);
		}
		else
		{
			TitleLabel.text = Localization.Get("Friend_RequestLimit_PopUpTitle_Release");
			MessageLabel.text = Localization.Get("Friend_RequestLimit_PopUpMessage_Release");
			DRCommonUIUtility.ChangeButtonGrayOut(true, false, ExtensionFriendButtonObj);
		}
	}

	private void Update()
	{
		if (IsPushingAndroidBackButton())
		{
			OnBackButtonClick();
		}
	}

	public void OnFriendListButtonClick()
	{
		// The current scene is recorded as the friend list's previous scene before pushing it,
		// then this popup closes through its inherited Settings.
		DRTemporaryGameData.FriendMenuPropearty.FriendListPreviousSceneName = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;
		DRSceneTransCtrl.Inst.PushScene("FriendListScene", DRFadeManager.FadeType.DarkFade, true);
		DRPopUpUtility.Close(Settings);
	}

	/// <summary>
	/// 友好度枠購入ボタンを押下したときに呼び出される
	/// </summary>
	public void OnClickPurchaseButton()
	{
		// At or above the server maximum only a one-button notice appears, and no purchase prompt
		// opens.
		if (DRDataManager.Instance.UserManager.FriendCountMyMax >= DRDataManager.Instance.UserManager.FriendCountServerMax)
		{
			CreateConfirmPopUp(Localization.Get("MagicStoneShop_FriendExpansionOver"), Localization.Get("Common_Close"));
						return;
		}

		// Formatted with the item amount of the friend expansion product for the platform chosen
		// in Awake, and with the current own maximum.
		string message = string.Format(Localization.Get("MagicStoneShop_PopUpFriend"), DRDataManager.Instance.EconomyManager.ProductExpansionFriendsDict[TempPlatformType].Item.Amount, DRDataManager.Instance.UserManager.FriendCountMyMax);
		string yesButton = Localization.Get("MagicStoneShop_PopUpFriend_Btn_Yes");
		string noButton = Localization.Get("MagicStoneShop_PopUpFriend_Btn_No");
		DRCommonPopUpUIBase.OnCloseDelegateType closeDelg = new DRCommonPopUpUIBase.OnCloseDelegateType(OnPurchasePopUpClose);
		// The back key maps to Button2, the No choice, and the purchase itself runs only in the
		// close delegate.
		CreateSelectPopUp(message, yesButton, noButton, DRCommonPopUpUIBase.EBackKeyButtonType.Button2, OnPurchasePopUpButtonClick, closeDelg);
	}

	public void OnBackButtonClick()
	{
		// Returns to FriendMenuPropearty.PreviousSceneName, which DRPopUpRequestFriendUserManager
		// sets before creating this popup.
		DRSceneTransCtrl.Inst.PushScene(DRTemporaryGameData.FriendMenuPropearty.PreviousSceneName, DRFadeManager.FadeType.DarkFade, true);
		DRPopUpUtility.Close(Settings);
	}

	/// <summary>
	/// 購入確認POPUPボタンを押下したときに呼び出される
	/// </summary>
	/// <param name="popupBox"></param>
	/// <param name="buttonType"></param>
	public void OnPurchasePopUpButtonClick(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		switch (buttonType)
		{
			case DRCommonPopUpUIBase.EButtonType.Button1:
				DRPopUpUtility.Close(YesNoPopUpSetting);
				PushButtonYesNo = EMSPopUpPushButtonYesNo.Yes;
				break;
			case DRCommonPopUpUIBase.EButtonType.Button2:
				DRPopUpUtility.Close(YesNoPopUpSetting);
				PushButtonYesNo = EMSPopUpPushButtonYesNo.No;
				break;
		}
	}

	/// <summary>
	/// 購入確認POPUPを閉じるときに呼び出される
	/// </summary>
	public void OnPurchasePopUpClose()
	{
		switch (PushButtonYesNo)
		{
			case EMSPopUpPushButtonYesNo.Yes:
				// With zero or fewer magic stones no request is sent and a shortage popup appears
				// instead. When payment is enabled it offers Yes/No handled by
				// OnClickMagicStonePopUp; otherwise it has a single close button.
				if (DRDataManager.Instance.EconomyManager.MagicStones <= 0)
				{
					MagicStoneShortPopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
					MagicStoneShortPopupSettings.Title = Localization.Get("Quest_MagicStoneShortTitle");
					if (!DRDataManager.Instance.ParameterManager.UserParameters.DisablePayment)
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
				else
				{
					//購入可能
					DRPostShopExchangeNetworkCtrl network = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostShopExchange) as DRPostShopExchangeNetworkCtrl;
					DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
					networkEvent.OnSuccess = OnSuccessPutShopExchangeComplete;
					networkEvent.OnCloseFatalPopUp = OnCloseFatalErrorPopUp;
					// Requests one unit of the platform's friend expansion product; success shows
					// the confirmation popup, and a fatal error closes this popup.
					network.Init((int)DRDataManager.Instance.EconomyManager.ProductExpansionFriendsDict[TempPlatformType].ID, 1, networkEvent);
				}
				break;

			// No falls through to default and does nothing.
			case EMSPopUpPushButtonYesNo.No:
				//No押下時は何もしない
			default:
				break;
		}
	}

	public void OnClickMagicStonePopUp(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// Yes opens the magic stone purchase scene and also closes the limit popup; either button
		// closes the shortage popup.
		if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
		{
			DRSceneTransCtrl.Inst.PushScene("PurchaseMagicStoneScene", DRFadeManager.FadeType.DarkFade, true);
			DRPopUpUtility.Close(Settings);
		}

		DRPopUpUtility.Close(MagicStoneShortPopupSettings);
	}

	//成功時のPOPUPはYES押下時に格納している情報を破棄しない
	protected void CreateConfirmPopUp(string Message, string Button1Text)
	{
		// One green button with the back key mapped to it at system priority; no click or close
		// delegate is set.
		SuccessPopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		SuccessPopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		SuccessPopUpSetting.Message = Message;
		SuccessPopUpSetting.Button1Text = Button1Text;
		SuccessPopUpSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
		SuccessPopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		SuccessPopUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		DRPopUpUtility.Add(SuccessPopUpSetting);
	}

	protected void CreateSelectPopUp(string Message, string Button1Text, string Button2text, DRCommonPopUpUIBase.EBackKeyButtonType backButtonType, DRCommonPopUpFrameBase.OnClickDelegateType ClickDelg, DRCommonPopUpUIBase.OnCloseDelegateType CloseDelg)
	{
		DRCommonPopUpMessageBox.Settings settings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
		settings.Message = Message;
		settings.Button1Text = Button1Text;
		settings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
		settings.Button2Text = Button2text;
		settings.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		settings.BackButtonType = backButtonType;
		settings.OnClickDelegate = ClickDelg;
		settings.OnCloseDelegate = CloseDelg;
		settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		// Stored so OnPurchasePopUpButtonClick can close this exact popup.
		YesNoPopUpSetting = settings;
		DRPopUpUtility.Add(settings);
	}

	private void OnSuccessPutShopExchangeComplete()
	{
		string message = string.Empty;
		string button = string.Empty;

		// FriendCountMyMax is read after the exchange succeeds, so the message shows the value the
		// user manager holds at that point.
		message = string.Format(Localization.Get("MagicStoneShop_PopUpFriendSuccess"), DRDataManager.Instance.UserManager.FriendCountMyMax);
		button = Localization.Get("MagicStoneShop_PopUpFriendSuccess_OK");
		//Closeボタン押下では遷移しない
		CreateConfirmPopUp(message, button);
	}

	private void OnCloseFatalErrorPopUp()
	{
		DRPopUpUtility.Close(Settings);
	}
	#endregion

	/// <summary>
	/// None is the value before any yes/no button has been pressed.
	/// </summary>
	public enum EMSPopUpPushButtonYesNo
	{
		None,
		Yes,
		No,
	};
}
