/*
 * Drives an options screen: on scene start it reads saved local preferences and server-held option
 * settings into checkbox sprites and sliders, then registers slider handlers that save and apply
 * each change. Local toggles flip an int in DRPlayerPrefs and redraw at once, while server-held
 * toggles start a PutOptionSettingRegist request and redraw only from a success callback. The
 * three push-notification toggles share one request helper that picks the enable or disable
 * callback from the value being sent; those callbacks write a text flag to prefs and repaint the
 * matching checkbox. OnStartScene and OnFinishScene add and remove the same three slider handlers,
 * so they run as a pair.
 */
using System;
using System.Collections.Generic;
using DRData;
using UnityEngine;

public class DROptionManager : MonoBehaviour
{
	/// <summary>
	/// Runs the checkbox setup first, then loads the slider values. The BGM and SE sliders keep
	/// their scene value when no volume has been saved, while press feedback time falls back to 0.
	/// </summary>
	private void OnStartScene()
	{
		this.InitializeEffectButton();
		this.InitializeExclusiveUseVoiceButton();
		this.InitializeDummyUserNameButton();
		this.InitializeTrustyEffectButton();
		this.InitializeVideoCapturingButton();
		this.InitializePushNotificationButton();
		if (DRPlayerPrefs.HasKey(DRCommonUIUtility.BGMSaveKey))
		{
			this.RefBGMSlider.value = DRPlayerPrefs.GetFloat(DRCommonUIUtility.BGMSaveKey);
		}
		if (DRPlayerPrefs.HasKey(DRCommonUIUtility.SESaveKey))
		{
			this.RefSESlider.value = DRPlayerPrefs.GetFloat(DRCommonUIUtility.SESaveKey);
		}
		this.RefPressFeedbackTimeSlider.value = ((!DRPlayerPrefs.HasKey(DRCommonUIUtility.PressFeedbackTimeSaveKey)) ? 0f : DRPlayerPrefs.GetFloat(DRCommonUIUtility.PressFeedbackTimeSaveKey));
		// Handlers are added only after the saved values are applied, so loading them doesn't call
		// the save methods or play the SE test sound.
		EventDelegate.Add(this.RefBGMSlider.onChange, new EventDelegate.Callback(this.SaveBGMData));
		EventDelegate.Add(this.RefSESlider.onChange, new EventDelegate.Callback(this.SaveSEData));
		EventDelegate.Add(this.RefPressFeedbackTimeSlider.onChange, new EventDelegate.Callback(this.SavePressFeedbackTime));
	}

	private void OnFinishScene()
	{
		// Removes the three slider handlers that OnStartScene added.
		EventDelegate.Remove(this.RefBGMSlider.onChange, new EventDelegate.Callback(this.SaveBGMData));
		EventDelegate.Remove(this.RefSESlider.onChange, new EventDelegate.Callback(this.SaveSEData));
		EventDelegate.Remove(this.RefPressFeedbackTimeSlider.onChange, new EventDelegate.Callback(this.SavePressFeedbackTime));
	}

	public void OnActivateEffectButtonClick()
	{
		// Flips the stored flag: 1 becomes 0 and any other value becomes 1.
		int value = (DRPlayerPrefs.GetInt(DRCommonUIUtility.IsCreateBattleEffectSaveKey) != 1) ? 1 : 0;
		DRPlayerPrefs.SetInt(DRCommonUIUtility.IsCreateBattleEffectSaveKey, value);
		// Redraws from the value prefs now return rather than from the local variable.
		this.RefEffectButtonSprite.spriteName = ((DRPlayerPrefs.GetInt(DRCommonUIUtility.IsCreateBattleEffectSaveKey) != 1) ? "Option_Checkbox_Off" : "Option_Checkbox_On");
	}

	public void OnActivateExclusiveUseVoiceButtonClick()
	{
		// Same flip as the effect toggle: 1 becomes 0, anything else becomes 1, and the sprite is
		// read back from prefs.
		int value = (DRPlayerPrefs.GetInt(DRCommonUIUtility.ExclusiveUseVoiceSaveKey) != 1) ? 1 : 0;
		DRPlayerPrefs.SetInt(DRCommonUIUtility.ExclusiveUseVoiceSaveKey, value);
		this.RefExclusiveUseVoiceButtonSprite.spriteName = ((DRPlayerPrefs.GetInt(DRCommonUIUtility.ExclusiveUseVoiceSaveKey) != 1) ? "Option_Checkbox_Off" : "Option_Checkbox_On");
	}

	private void InitializeEffectButton()
	{
		// A missing key is seeded with 1, so the effect checkbox starts checked the first time the
		// screen opens.
		if (!DRPlayerPrefs.HasKey(DRCommonUIUtility.IsCreateBattleEffectSaveKey))
		{
			DRPlayerPrefs.SetInt(DRCommonUIUtility.IsCreateBattleEffectSaveKey, 1);
		}
		this.RefEffectButtonSprite.spriteName = ((DRPlayerPrefs.GetInt(DRCommonUIUtility.IsCreateBattleEffectSaveKey) != 1) ? "Option_Checkbox_Off" : "Option_Checkbox_On");
	}

	private void InitializeExclusiveUseVoiceButton()
	{
		// Defaults to 1 (checked) when nothing has been saved yet.
		if (!DRPlayerPrefs.HasKey(DRCommonUIUtility.ExclusiveUseVoiceSaveKey))
		{
			DRPlayerPrefs.SetInt(DRCommonUIUtility.ExclusiveUseVoiceSaveKey, 1);
		}
		this.RefExclusiveUseVoiceButtonSprite.spriteName = ((DRPlayerPrefs.GetInt(DRCommonUIUtility.ExclusiveUseVoiceSaveKey) != 1) ? "Option_Checkbox_Off" : "Option_Checkbox_On");
	}

	public void OnDummyUserNameButtonClick()
	{
		// This is a server-held setting: the request carries the new value and the checkbox is not
		// touched here, because OnDummyUserNameSuccess redraws it from PlayerOptionSettingDict.
		DRPutOptionSettingRegistNetworkCtrl registCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutOptionSettingRegist, false, false) as DRPutOptionSettingRegistNetworkCtrl;
		DRNetworkEventFailed networkEvent = new DRNetworkEventFailed();
		networkEvent.OnSuccess = new DRNetworkEventDefault.SuccessEvent(this.OnDummyUserNameSuccess);
		// No failure handler is set; the sprite changes only in the success callback.
		networkEvent.OnFailed = null;
		// Counted as shown only when the entry exists and equals 1, so a missing entry counts as
		// hidden and the first click sends 1.
		bool isShown = DRDataManager.Instance.MiscManager.PlayerOptionSettingDict.ContainsKey(EOptionSettingType.GachaWinnerUserName) && DRDataManager.Instance.MiscManager.PlayerOptionSettingDict[EOptionSettingType.GachaWinnerUserName].Value == 1;
		// Convert.ToInt32 turns the negated flag into 1 or 0: currently shown sends 0, otherwise
		// 1.
		registCtrl.Init(EOptionSettingType.GachaWinnerUserName, Convert.ToInt32(!isShown), networkEvent);
	}

	public void InitializeDummyUserNameButton()
	{
		// Checked only when the entry exists and is exactly 1; a missing entry or any other value
		// shows the unchecked sprite.
		this.RefDummyUserNameButtonSprite.spriteName = ((!DRDataManager.Instance.MiscManager.PlayerOptionSettingDict.ContainsKey(EOptionSettingType.GachaWinnerUserName) || DRDataManager.Instance.MiscManager.PlayerOptionSettingDict[EOptionSettingType.GachaWinnerUserName].Value != 1) ? "Option_Checkbox_Off" : "Option_Checkbox_On");
	}

	public void OnTrustyEffectButtonClick()
	{
		DRPutOptionSettingRegistNetworkCtrl registCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutOptionSettingRegist, false, false) as DRPutOptionSettingRegistNetworkCtrl;
		DRNetworkEventFailed networkEvent = new DRNetworkEventFailed();
		networkEvent.OnSuccess = new DRNetworkEventDefault.SuccessEvent(this.OnTrustyEffectSuccess);
		networkEvent.OnFailed = null;
		// Same rule as the user-name option: missing or not 1 counts as off, so the request sends
		// 1, and an entry of 1 sends 0.
		bool isEnabled = DRDataManager.Instance.MiscManager.PlayerOptionSettingDict.ContainsKey(EOptionSettingType.TrustyEffect) && DRDataManager.Instance.MiscManager.PlayerOptionSettingDict[EOptionSettingType.TrustyEffect].Value == 1;
		registCtrl.Init(EOptionSettingType.TrustyEffect, Convert.ToInt32(!isEnabled), networkEvent);
	}

	private void InitializeTrustyEffectButton()
	{
		// Checked only for an existing entry equal to 1.
		this.RefTrustyEffectButtonSprite.spriteName = ((!DRDataManager.Instance.MiscManager.PlayerOptionSettingDict.ContainsKey(EOptionSettingType.TrustyEffect) || DRDataManager.Instance.MiscManager.PlayerOptionSettingDict[EOptionSettingType.TrustyEffect].Value != 1) ? "Option_Checkbox_Off" : "Option_Checkbox_On");
	}

	private void InitializeVideoCapturingButton()
	{
		// Hides this option object outright; nothing else in the class shows it again.
		this.RefLobiRecOptionObj.SetActive(false);
	}

	public void OnActivatePushNoticeButtonClick()
	{
		// Each push toggle passes its setting type and its pair of success callbacks, and the
		// helper picks one by the value it sends.
		this.StartPushNotificationCommunication(EOptionSettingType.PushNotification, new DRNetworkEventDefault.SuccessEvent(this.OnPushNoticeEnableSuccess), new DRNetworkEventDefault.SuccessEvent(this.OnPushNoticeDisableSuccess));
	}

	public void OnActivateYellPushNoticeButtonClick()
	{
		this.StartPushNotificationCommunication(EOptionSettingType.YellPushNotification, new DRNetworkEventDefault.SuccessEvent(this.OnYellPushNoticeEnableSuccess), new DRNetworkEventDefault.SuccessEvent(this.OnYellPushNoticeDisableSuccess));
	}

	public void OnActivateStaminaPushNoticeButtonClick()
	{
		this.StartPushNotificationCommunication(EOptionSettingType.StaminaPushNotification, new DRNetworkEventDefault.SuccessEvent(this.OnStaminaPushNoticeEnableSuccess), new DRNetworkEventDefault.SuccessEvent(this.OnStaminaPushNoticeDisableSuccess));
	}

	private void InitializePushNotificationButton()
	{
		// These reads index PlayerOptionSettingDict directly, so every push setting must already
		// be present or the lookup throws.
		this.SetPushNotificationButtonStatus(EOptionSettingType.PushNotification);
		this.SetPushNotificationButtonStatus(EOptionSettingType.YellPushNotification);
		this.SetPushNotificationButtonStatus(EOptionSettingType.StaminaPushNotification);
		bool isPushNoticeOn = (DRDataManager.Instance.MiscManager.PlayerOptionSettingDict[EOptionSettingType.PushNotification].Value != 0) ? true : false;
		// The settings shortcut button is always shown.
		this.RefOpenSettingsButtonObj.SetActive(true);
	}

	private void StartPushNotificationCommunication(EOptionSettingType type, DRNetworkEventDefault.SuccessEvent onEnabled, DRNetworkEventDefault.SuccessEvent onDisabled)
	{
		// The new value is 1 when the current one isn't 1, and 0 when it is; e.g. a stored 0 sends
		// 1 and wires onEnabled. Unlike the user-name toggle there is no ContainsKey guard, so the
		// entry must exist.
		int value = (DRDataManager.Instance.MiscManager.PlayerOptionSettingDict[type].Value != 1) ? 1 : 0;
		DRPutOptionSettingRegistNetworkCtrl registCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutOptionSettingRegist, false, false) as DRPutOptionSettingRegistNetworkCtrl;
		DRNetworkEventFailed networkEvent = new DRNetworkEventFailed();
		// The callback is fixed here from the value being sent, not from any server reply.
		networkEvent.OnSuccess = (value != 1) ? onDisabled : onEnabled;
		networkEvent.OnFailed = null;
		registCtrl.Init(type, value, networkEvent);
	}

	private void SetPushNotificationButtonStatus(EOptionSettingType type)
	{
		// Here any nonzero value counts as on, whereas the toggle helper treats only 1 as on.
		bool isOn = DRDataManager.Instance.MiscManager.PlayerOptionSettingDict[type].Value != 0;
		UISprite checkboxSprite;
		switch (type)
		{
		// Any type other than yell or stamina, including the general push type, uses the general
		// push checkbox.
		default:
			checkboxSprite = this.RefPushNoticeButtonSprite;
			break;
		case EOptionSettingType.YellPushNotification:
			checkboxSprite = this.RefYellPushNoticeButtonSprite;
			break;
		case EOptionSettingType.StaminaPushNotification:
			checkboxSprite = this.RefStaminaPushNoticeButtonSprite;
			break;
		}
		checkboxSprite.spriteName = ((!isOn) ? "Option_Checkbox_Off" : "Option_Checkbox_On");
	}

	private void SaveBGMData()
	{
		// Stores the slider value, flushes prefs to storage, then applies the volume immediately.
		DRPlayerPrefs.SetFloat(DRCommonUIUtility.BGMSaveKey, this.RefBGMSlider.value);
		DRPlayerPrefs.Save();
		SysGame.Sound.SetBGMVolume(this.RefBGMSlider.value);
	}

	private void SaveSEData()
	{
		DRPlayerPrefs.SetFloat(DRCommonUIUtility.SESaveKey, this.RefSESlider.value);
		DRPlayerPrefs.Save();
		SysGame.Sound.SetSEVolume(this.RefSESlider.value);
		// Plays a sample effect after the new SE volume is set, so the level can be heard.
		SysGame.Sound.PlaySE("SE_Cmn_Option_SETest", null, 0f);
	}

	private void SavePressFeedbackTime()
	{
		DRPlayerPrefs.SetFloat(DRCommonUIUtility.PressFeedbackTimeSaveKey, this.RefPressFeedbackTimeSlider.value);
		// Only saved; nothing here applies the press feedback time.
		DRPlayerPrefs.Save();
	}

	private void OnDummyUserNameSuccess()
	{
		// Re-reads the dictionary instead of using the sent value, so the sprite matches whatever
		// the dictionary holds after the request.
		this.RefDummyUserNameButtonSprite.spriteName = ((!DRDataManager.Instance.MiscManager.PlayerOptionSettingDict.ContainsKey(EOptionSettingType.GachaWinnerUserName) || DRDataManager.Instance.MiscManager.PlayerOptionSettingDict[EOptionSettingType.GachaWinnerUserName].Value != 1) ? "Option_Checkbox_Off" : "Option_Checkbox_On");
	}

	private void OnTrustyEffectSuccess()
	{
		this.RefTrustyEffectButtonSprite.spriteName = ((!DRDataManager.Instance.MiscManager.PlayerOptionSettingDict.ContainsKey(EOptionSettingType.TrustyEffect) || DRDataManager.Instance.MiscManager.PlayerOptionSettingDict[EOptionSettingType.TrustyEffect].Value != 1) ? "Option_Checkbox_Off" : "Option_Checkbox_On");
	}

	private void ReflectCommunicationResult(EOptionSettingType type, bool enabled)
	{
		// Looks up the prefs key and checkbox for the type, stores the flag as bool.ToString()
		// text ("True" or "False"), then sets the sprite to match.
		string playerPrefsKey = this.GetPlayerPrefsKey(type);
		UISprite checkButtonSprite = this.GetCheckButtonSprite(type);
		DRPlayerPrefs.SetString(playerPrefsKey, enabled.ToString());
		checkButtonSprite.spriteName = ((!enabled) ? "Option_Checkbox_Off" : "Option_Checkbox_On");
	}

	private UISprite GetCheckButtonSprite(EOptionSettingType type)
	{
		// Maps the three push types and the trusty-effect type to their checkboxes; any other type
		// falls back to the general push checkbox.
		UISprite result;
		switch (type)
		{
		case EOptionSettingType.PushNotification:
			result = this.RefPushNoticeButtonSprite;
			break;
		case EOptionSettingType.YellPushNotification:
			result = this.RefYellPushNoticeButtonSprite;
			break;
		case EOptionSettingType.StaminaPushNotification:
			result = this.RefStaminaPushNoticeButtonSprite;
			break;
		case EOptionSettingType.TrustyEffect:
			result = this.RefTrustyEffectButtonSprite;
			break;
		default:
			result = this.RefPushNoticeButtonSprite;
			break;
		}
		return result;
	}

	private string GetPlayerPrefsKey(EOptionSettingType type)
	{
		// Parallels GetCheckButtonSprite: the same four types get their own keys, and any other
		// type falls back to the general push key.
		string result;
		switch (type)
		{
		case EOptionSettingType.PushNotification:
			result = DRCommonUIUtility.PushNoticeSaveKey;
			break;
		case EOptionSettingType.YellPushNotification:
			result = DRCommonUIUtility.YellPushNoticeSaveKey;
			break;
		case EOptionSettingType.StaminaPushNotification:
			result = DRCommonUIUtility.StaminaPushNoticeSaveKey;
			break;
		case EOptionSettingType.TrustyEffect:
			result = DRCommonUIUtility.TrustyEffectSaveKey;
			break;
		default:
			result = DRCommonUIUtility.PushNoticeSaveKey;
			break;
		}
		return result;
	}

	private void OnPushNoticeEnableSuccess()
	{
		this.ReflectCommunicationResult(EOptionSettingType.PushNotification, true);
	}

	private void OnPushNoticeDisableSuccess()
	{
		this.ReflectCommunicationResult(EOptionSettingType.PushNotification, false);
	}

	private void OnYellPushNoticeEnableSuccess()
	{
		this.ReflectCommunicationResult(EOptionSettingType.YellPushNotification, true);
	}

	private void OnYellPushNoticeDisableSuccess()
	{
		this.ReflectCommunicationResult(EOptionSettingType.YellPushNotification, false);
	}

	private void OnStaminaPushNoticeEnableSuccess()
	{
		// Shows the result, then registers local notifications again whichever way stamina push
		// was switched.
		this.ReflectCommunicationResult(EOptionSettingType.StaminaPushNotification, true);
		DRCommonUIUtility.RegisterLocalNotification();
	}

	private void OnStaminaPushNoticeDisableSuccess()
	{
		this.ReflectCommunicationResult(EOptionSettingType.StaminaPushNotification, false);
		DRCommonUIUtility.RegisterLocalNotification();
	}

	private void OnTrustyEffectEnableSuccess()
	{
		this.ReflectCommunicationResult(EOptionSettingType.TrustyEffect, true);
	}

	private void OnTrustyEffectDisableSuccess()
	{
		this.ReflectCommunicationResult(EOptionSettingType.TrustyEffect, false);
	}

	public void OnOpenSettingsButtonClick()
	{
		// Opens the app's system details page on Android: it gets the current activity from
		// UnityPlayer, builds an APPLICATION_DETAILS_SETTINGS intent whose data is a package: URI,
		// and starts it. The using blocks dispose each Java proxy in reverse order.
		using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				using (AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri"))
				{
					using (AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", new object[]
					{
						"android.settings.APPLICATION_DETAILS_SETTINGS",
						uriClass.CallStatic<AndroidJavaObject>("parse", new object[]
						{
							"package:jp.co.dorvanix.drif"
						})
					}))
					{
						currentActivity.Call("startActivity", new object[]
						{
							intent
						});
					}
				}
			}
		}
	}

	private void MicEnableErrorCallback(string message)
	{
	}

	private void OnDismissingPostVideoView(bool isPostVideo, bool isShareYouTube, bool isShareNicoVideo, bool isShareTwitter, bool isShareFacebook)
	{
		// Nothing is sent when the video wasn't posted.
		if (!isPostVideo)
		{
			return;
		}
		// The quest ID is kept as text in prefs, and long.Parse throws a FormatException unless
		// that text is a whole number.
		string questIdText = DRPlayerPrefs.GetString(DRCommonUIUtility.LobiVideoQuestIDSaveKey);
		DRPostVideoUploadInfoNetworkCtrl uploadInfoCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostVideoUploadInfo, true, false) as DRPostVideoUploadInfoNetworkCtrl;
		// Sends the parsed ID with the four share flags; no network event is passed.
		uploadInfoCtrl.Init(long.Parse(questIdText), isShareYouTube, isShareNicoVideo, isShareTwitter, isShareFacebook, null);
	}

	public UISprite RefBackgroundSprite;

	public UISlider RefBGMSlider;

	public UISlider RefSESlider;

	public UISlider RefPressFeedbackTimeSlider;

	public UISprite RefEffectButtonSprite;

	public UISprite RefExclusiveUseVoiceButtonSprite;

	public UISprite RefDummyUserNameButtonSprite;

	public UISprite RefVideoCapturingButtonSprite;

	public UISprite RefPushNoticeButtonSprite;

	public UISprite RefYellPushNoticeButtonSprite;

	public UISprite RefStaminaPushNoticeButtonSprite;

	public UISprite RefTrustyEffectButtonSprite;

	public GameObject RefLobiTermsOfUsePopUpObj;

	public GameObject RefPreviousVideoButtonObj;

	public GameObject RefLobiRecOptionObj;

	public GameObject RefOpenSettingsButtonObj;
}
