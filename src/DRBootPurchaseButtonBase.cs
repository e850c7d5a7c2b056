/*
 * Supplies popup helpers for purchase buttons through DRPopUpUtility. One helper builds a
 * one-button system-priority confirm popup, and the other builds a green/blue two-button select
 * popup. OnPurchasePopUpButtonClick records which of the two select buttons was pressed in
 * PushButtonYesNo. Initialize picks a platform type. The click handler closes the popup stored in
 * YesNoPopUpSetting, so CreateSelectPopUp must have run first.
 */
using UnityEngine;
using static DRConstant;
using DRData;

public class DRBootPurchaseButtonBase : MonoBehaviour
{
	/// <summary>
	/// Answer of the two-button popup; None is the zero value that the field holds until a button
	/// is pressed.
	/// </summary>
	public enum EMSPopUpPushButtonYesNo: int 
	{
		None = 0,
		Yes,
		No,
	}

	//	ボタン
	public UIButton RefButton;
	//	アイコン
	public UISprite RefIconSprite;
	public UILabel RefLabel;

	/// <summary>
	/// Written only by OnPurchasePopUpButtonClick, so it stays at its default None until the first
	/// Button1 or Button2 press.
	/// </summary>
	protected EMSPopUpPushButtonYesNo PushButtonYesNo;
	protected DRCommonPopUpMessageBox.Settings SuccessPopUpSetting;
	protected DRCommonPopUpMessageBox.Settings YesNoPopUpSetting;
	protected DRData.EPlatformType TempPlatformType;


	/// <summary>
	/// Button1 maps to Yes and Button2 to No, and either one closes the popup saved by
	/// CreateSelectPopUp; any other button type changes nothing and leaves the popup open.
	/// </summary>
	public void OnPurchasePopUpButtonClick(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		switch (buttonType)
		{
		case DRCommonPopUpUIBase.EButtonType.Button1:
			DRPopUpUtility.Close(this.YesNoPopUpSetting);
			this.PushButtonYesNo = EMSPopUpPushButtonYesNo.Yes;
			break;
		case DRCommonPopUpUIBase.EButtonType.Button2:
			DRPopUpUtility.Close(this.YesNoPopUpSetting);
			this.PushButtonYesNo = EMSPopUpPushButtonYesNo.No;
			break;
		}
	}


	//	初期化
	protected void Initialize()
	{
		// Every platform other than Android, including the editor and desktop players, is treated
		// as iOS.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			TempPlatformType = EPlatformType.iOS;
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			TempPlatformType = EPlatformType.Android;
		}
		else
		{
			TempPlatformType = EPlatformType.iOS;
		}
	}

	/// <summary>
	/// Looks up a child transform by name and returns its label text, or an empty string when no
	/// such child exists.
	/// </summary>
	protected string GetUILabelText(string GameObjectName)
	{
		string _result_title = string.Empty;
		
		Transform _title_text_obj = this.transform.Find(GameObjectName);
		if ((bool)_title_text_obj)
		{
			UILabel _title_label = _title_text_obj.GetComponent<UILabel>();
			_result_title = _title_label.text;
		}
		
		return _result_title;
	}

	/// <summary>
	/// The back key acts as the single button; each call replaces the previous SuccessPopUpSetting.
	/// </summary>
	protected void CreateConfirmPopUp(string Message, string Button1Text, DRCommonPopUpFrameBase.EButtonStyle style)
	{
		this.SuccessPopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		this.SuccessPopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		this.SuccessPopUpSetting.Message = Message;
		this.SuccessPopUpSetting.Button1Text = Button1Text;
		this.SuccessPopUpSetting.Button1Style = style;
		this.SuccessPopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		this.SuccessPopUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		DRPopUpUtility.Add(this.SuccessPopUpSetting);
	}

	/// <summary>
	/// The settings are kept in YesNoPopUpSetting so the click handler can close this popup;
	/// passing OnPurchasePopUpButtonClick as ClickDelg is what makes PushButtonYesNo get set.
	/// </summary>
	protected void CreateSelectPopUp(string Message, string Button1Text, string Button2text, DRCommonPopUpUIBase.EBackKeyButtonType backButtonType, DRCommonPopUpFrameBase.OnClickDelegateType ClickDelg, DRCommonPopUpUIBase.OnCloseDelegateType CloseDelg)
	{
		DRCommonPopUpMessageBox.Settings _settings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		_settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
		_settings.Message = Message;
		_settings.Button1Text = Button1Text;
		_settings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
		_settings.Button2Text = Button2text;
		_settings.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		_settings.BackButtonType = backButtonType;
		_settings.OnClickDelegate = ClickDelg;
		_settings.OnCloseDelegate = CloseDelg;
		_settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		YesNoPopUpSetting = _settings;
		DRPopUpUtility.Add(_settings);
	}

}
