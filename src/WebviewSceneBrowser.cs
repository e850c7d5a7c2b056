/*
 * Shows a native web view inside the area of a margin object and reacts to its page events. Open
 * stores the URL and either creates the plugin or, when offline, goes straight to an error popup.
 * Each load start broadcasts an event and arms a 90-second timeout, and a finish disarms it. An
 * error or the timeout destroys the view and shows a popup whose retry button rebuilds it with the
 * stored URL. Messages from the page go to the game command handler, and an executed command
 * closes the browser.
 */
using UnityEngine;
using System.Collections;

public class WebviewSceneBrowser : MonoBehaviour
{
	/// <summary>
	/// These are method names sent with BroadcastMessage to this object and its children, with no
	/// receiver required.
	/// </summary>
	public static class Event
	{
		public const string LoadWasStarted = "OnLoadWasStarted";
		public const string LoadWasFinished = "OnLoadWasFinished";
		public const string NetworkError = "OnNetworkError";
	}

	public enum WebViewTypeID
	{
		Scene,
		PopUp
	}
	public WebViewTypeID WebViewType;
	public GameObject RefViewMargin;
	public GameObject RefErrorPopUpObj;
	public GameObject RefLoadingIconObj;

	/// <summary>
	/// The URL is kept after an error so that a retry reloads the same page, and Close clears it.
	/// </summary>
	private string URL;
	private cc2WebViewPlugin webviewPlugin;
	/// <summary>
	/// Settings is only assigned by the two-argument Open and is only passed on for the PopUp type.
	/// </summary>
	private DRCommonPopUpUIBase.Settings Settings;

	public void Open(string url)
	{
		URL = url;
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			NotifyNetworkError();
			return;
		}
		CreateWebViewPlugin();
	}

	public void Open(string url, DRCommonPopUpUIBase.Settings settings)
	{
		Settings = settings;
		Open(url);
	}

	public void Close()
	{
		URL = null;
		StopTimeout();
		DestroyWebViewPlugin();
	}

	/// <summary>
	/// This returns false whenever no view currently exists.
	/// </summary>
	public bool CanGoBack
	{
		get
		{
			if (webviewPlugin == null)
			{
				return false;
			}
			return webviewPlugin.CanGoBack;
		}
	}

	public void GoBack()
	{
		if (webviewPlugin == null)
		{
			return;
		}
		webviewPlugin.GoBack();
	}

	private void NotifyNetworkError()
	{
		// The current view is destroyed first so that a retry creates one fresh view instead of a
		// second one.
		DestroyWebViewPlugin();
		GameObject popupObj = DRUtility.Instantiate(RefErrorPopUpObj, this.gameObject.transform);
		DRPopUpAttachmentBox.Settings CommunicationErrorPopupSettings = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();
		DRCommonPopUpFrameBase.OnClickDelegateType callback = ((popupBox, buttonType) =>
		                                          {
		    bool isRetry = false;

		    switch (buttonType)
		    {
		        case DRCommonPopUpUIBase.EButtonType.Button1:
		            isRetry = true;
		            break;
		        case DRCommonPopUpUIBase.EButtonType.Button2:
		        case DRCommonPopUpUIBase.EButtonType.ButtonClose:
		        default:
		            isRetry = false;
		            break;
		    }

		    // Any button other than Button1 returns here without closing the popup or recreating
		    // the view.
		    if (isRetry == false)
		    {
		        return;
		    }

		    DRPopUpUtility.Close(CommunicationErrorPopupSettings);
		    CreateWebViewPlugin();
		});

		CommunicationErrorPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		CommunicationErrorPopupSettings.Panel = popupObj.GetComponent<UIPanel>();
		CommunicationErrorPopupSettings.CenterPanel = false;
		CommunicationErrorPopupSettings.CenterX = true;
		CommunicationErrorPopupSettings.SizeOverride = new Vector2(588f, 300f);
		CommunicationErrorPopupSettings.PanelPadding = new Vector4(30f, 70f, 30f, 0f);
		// Only Button1 is shown, and the back key is mapped to it, so pressing back also retries.
		CommunicationErrorPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		CommunicationErrorPopupSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		CommunicationErrorPopupSettings.Button1Text = Localization.Get("Communication_Error_Retry");
		CommunicationErrorPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		CommunicationErrorPopupSettings.OnClickDelegate = callback;
		DRPopUpUtility.Add(CommunicationErrorPopupSettings);
	}

	private IEnumerator NotifyTimeout()
	{
		// If no finish or error arrives within 90 seconds of a load start, the load is treated as
		// a network error.
		yield return new WaitForSeconds(90.0f);
		NotifyNetworkError();
	}

	private void SetTimeout()
	{
		// The coroutine is started by name so that StopTimeout can stop it by the same name.
		StartCoroutine("NotifyTimeout");
	}

	private void StopTimeout()
	{
		StopCoroutine("NotifyTimeout");
	}

	private void CreateWebViewPlugin()
	{
		GameObject webViewObj = new GameObject("__webview__");
		webViewObj.tag = "WebView";
		this.webviewPlugin = cc2WebViewPlugin.Create(
			webViewObj,
			(message) =>
			{
		        bool commandExecuted = false;
		        switch (WebViewType)
		        {
		            case WebViewTypeID.Scene:
		                commandExecuted = DRCommonUIUtility.GameCommandExecuted(message);
		                break;
		            case WebViewTypeID.PopUp:
		                commandExecuted = DRCommonUIUtility.GameCommandExecuted(message, Settings);
		                break;
		            default:
		                commandExecuted = DRCommonUIUtility.GameCommandExecuted(message);
		                break;
		        }

		        // When the page's message ran a game command, the web view is torn down and the
		        // loading icon is hidden.
		        if (commandExecuted == true)
		        {
		            Close();
		            RefLoadingIconObj.SetActive(false);
		        }
				return;
			},
			(url) =>
			{
				BroadcastMessage(Event.LoadWasStarted, SendMessageOptions.DontRequireReceiver);
				SetTimeout();
				return;
			},
			(url) =>
			{
				StopTimeout();
				BroadcastMessage(Event.LoadWasFinished, SendMessageOptions.DontRequireReceiver);
				return;
			},
			(url, error) =>
			{
				StopTimeout();
				NotifyNetworkError();
				return;
			});

		webviewPlugin.ClearCache();
		// The margin object's scale gives the visible size and its position gives an offset, both
		// on a 640 by 960 base. For example, a width of 600 with x at 0 gives left and right
		// margins of 20, and a height of 800 with y at 40 gives a top margin of 120 and a bottom
		// margin of 40.
		int baseWidth = 640;
		int baseHeight = 960;
		int marginWidth = (int)RefViewMargin.transform.localScale.x;
		int marginHeight = (int)RefViewMargin.transform.localScale.y;
		int marginX = (int)RefViewMargin.transform.localPosition.x;
		int marginY = (int)RefViewMargin.transform.localPosition.y;
		int leftMargin = ((baseWidth - marginWidth) / 2) + marginX;
		int rightMargin = baseWidth - marginWidth - leftMargin;
		int topMargin = ((baseHeight - marginHeight) / 2) + marginY;
		int bottomMargin = baseHeight - marginHeight - topMargin;

		RectOffset cliprect = WebViewMargin.Calculate(leftMargin, bottomMargin, rightMargin, topMargin);
		webviewPlugin.Margin = cliprect;
		webviewPlugin.Visibility = true;
		BroadcastMessage(Event.LoadWasStarted, SendMessageOptions.DontRequireReceiver);
		// A player with a non-empty secret code loads the URL together with that code, and all
		// other cases set the plain URL.
		if (DRData.DRDataManager.Instance.UserManager.Player != null && string.IsNullOrEmpty(DRData.DRDataManager.Instance.UserManager.Player.SecretCode) == false)
		{
		    webviewPlugin.LoadUrlWithUserId(URL, DRData.DRDataManager.Instance.UserManager.Player.SecretCode);
		}
		else
		{
		    webviewPlugin.Url = URL;
		}
	}

	private void DestroyWebViewPlugin()
	{
		if (webviewPlugin == null)
		{
			return;
		}
		// The reference is nulled after destroying the plugin's object, so CanGoBack, GoBack and
		// any later destroy call become no-ops.
		Destroy(webviewPlugin.gameObject);
		webviewPlugin = null;
	}
}
