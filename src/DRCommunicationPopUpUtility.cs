/*
 * Builds and shows the network-related pop-ups: a waiting indicator, a retry indicator, five error
 * dialog variants, and maintenance, service-closed and app-update notices. Each Create method
 * instantiates a prefab as a child of this object and fills a settings object with layout, buttons
 * and callbacks. It gives the same settings to the window script and only then registers them with
 * DRPopUpUtility.Add. Click handlers are closures over that settings object, so a click runs the
 * caller's callback and then closes exactly that pop-up. The wait and retry indicators are closed
 * later by finding their window script among this object's children.
 */
using UnityEngine;

public class DRCommunicationPopUpUtility : MonoBehaviour {

    #region PROPERTIES

    /// <summary>
    /// Assigned in Start, so it stays null until the first instance's Start has run, and code
    /// reading it earlier, for example from another object's Awake, gets nothing usable. If several
    /// instances exist, the one whose Start runs last is the one kept.
    /// </summary>
    public static DRCommunicationPopUpUtility Inst { get; protected set; }

    #endregion PROPERTIES

    #region UNITY_METHODS

    private void Start()
    {
        Inst = this;
    }

    #endregion UNITY_METHODS

    #region PUBLIC_METHODS

    /// <summary>
    /// GetComponentInChildren searches this object and its active children, which is where
    /// CreateCommunicationWaitPopUp places its instances. It returns only the first match, so with
    /// two wait pop-ups open one call closes one of them. If none is found the call does nothing.
    /// </summary>
    public void OnNowPopUpClose()
    {
        DRCommunicationWaitPopUpWindow script = base.gameObject.GetComponentInChildren<DRCommunicationWaitPopUpWindow>();
        if (script != null)
        {
            DRPopUpUtility.Close(script.Settings);
        }
    }

    /// <summary>
    /// Overload that fills in the localized default title and then takes the same path as the
    /// titled version.
    /// </summary>
    public void CreateCommunicationWaitPopUp()
    {
        CreateCommunicationWaitPopUp(Localization.Get("Communication_Wait_Title"));
    }

    /// <summary>
    /// The result is a button-less waiting indicator with no click handler, so it stays up until
    /// OnNowPopUpClose or other code closes it.
    /// </summary>
    public void CreateCommunicationWaitPopUp(string titleName)
    {
        // Create the pop up object.
        GameObject popUpObject = DRUtility.Instantiate(RefCommunicationWaitPopUpObj, this.gameObject.transform);

        // Settings pop up attachmentbox properties.
        DRPopUpAttachmentBox.Settings popUpSetting = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();
        popUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;     // Priority level
        // The prefab root must carry both a UIPanel and a DRCommunicationWaitPopUpWindow, because
        // GetComponent looks only at the root object, not its children.
        popUpSetting.Panel = popUpObject.GetComponent<UIPanel>();  // Panel
        popUpSetting.CenterPanel = false;                          // Center panel.
        popUpSetting.CenterX = true;
        popUpSetting.PanelPadding = new Vector4(30, 30, 30, 30);
        popUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.None;           // no button

        // Custom script.
        DRCommunicationWaitPopUpWindow script = popUpObject.GetComponent<DRCommunicationWaitPopUpWindow>();
        // The window keeps the settings so that OnNowPopUpClose can later close it with the same
        // settings it was registered with.
        script.Settings = popUpSetting;
        script.Initialize(titleName);

        // Once the settings have been configured, call the function below.
        DRPopUpUtility.Add(popUpSetting);
    }

    /// <summary>
    /// Shows an error message with a single Close button. No close callback is set, so the caller
    /// is not notified when the pop-up goes away.
    /// </summary>
    public void CreateCommonErrorPopUp(string errorMessage)
    {
        // Create the pop up object.
        GameObject popUpObject = DRUtility.Instantiate(RefCommonErrorPopUpObj, this.gameObject.transform);

        // Settings pop up attachmentbox properties.
        DRPopUpAttachmentBox.Settings ErrorPopupSettings = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();

        // The closure captures ErrorPopupSettings, so a click closes this particular pop-up. Any
        // button type other than Button1 is ignored and leaves the pop-up open.
        DRCommonPopUpFrameBase.OnClickDelegateType OnClickDelegate = delegate (DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
        {
            if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
            {
                DRPopUpUtility.Close(ErrorPopupSettings);
            }
        };

        ErrorPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;     // Priority level
        ErrorPopupSettings.Panel = popUpObject.GetComponent<UIPanel>();  // Panel
        ErrorPopupSettings.PanelPadding = new Vector4(30, 30, 30, 30);
        ErrorPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;           // one button
        ErrorPopupSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        ErrorPopupSettings.Button1Text = Localization.Get("Common_Close");
        // The back key is assigned to Button1, the same close path as clicking the button.
        ErrorPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;     // Hot key
        ErrorPopupSettings.ButtonPadding = new Vector4(30,0, 30, 30);
        ErrorPopupSettings.OnClickDelegate = OnClickDelegate;

        // Custom script.
        DRCommonErrorPopUpWindow script = popUpObject.GetComponent<DRCommonErrorPopUpWindow>();
        script.Settings = ErrorPopupSettings;
        script.SettingErrorData(errorMessage);

        // Once the settings have been configured, call the function below.
        DRPopUpUtility.Add(ErrorPopupSettings);
    }

    // 재시도의 경우 :: 1번 버튼은 재시도, 2번 버튼은 창 닫기
    // 아닌 경우 : 원하는 액션 하면 됨
    public void CreateRetryErrorPopUp(string errorMessage, OnClickEvent onClickDelegateNoRetry, OnClickEvent onClickDelegateRetry, DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate)
    {
        // Create the pop up object.
        GameObject popUpObject = DRUtility.Instantiate(RefCommonErrorPopUpObj, this.gameObject.transform);

        // Settings pop up attachmentbox properties.
        DRPopUpAttachmentBox.Settings ErrorPopupSettings = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();

        // Button1 runs the retry callback and Button2 runs the no-retry callback. In both cases
        // the callback runs before Close, so if it throws, the pop-up is not closed. Both
        // delegates are invoked without a null check, so callers must pass non-null callbacks.
        DRCommonPopUpFrameBase.OnClickDelegateType OnClickDelegate = delegate (DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
        {
            switch (buttonType)
            {
                case DRCommonPopUpUIBase.EButtonType.Button1:   // retry error
                    onClickDelegateRetry();
                    DRPopUpUtility.Close(ErrorPopupSettings);
                    break;

                case DRCommonPopUpUIBase.EButtonType.Button2:   // 아닌 경우
                    onClickDelegateNoRetry();
                    DRPopUpUtility.Close(ErrorPopupSettings);
                    break;
                default:
                    break;
            }
        };

        ErrorPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;     // Priority level
        ErrorPopupSettings.Panel = popUpObject.GetComponent<UIPanel>();                      // Panel
        ErrorPopupSettings.PanelPadding = new Vector4(30, 30, 30, 30);
        ErrorPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;               // two button
        ErrorPopupSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
        ErrorPopupSettings.Button1Text = Localization.Get("Common_Retry");

        ErrorPopupSettings.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        ErrorPopupSettings.Button2Text = Localization.Get("Common_Close");
        // The back key is assigned to Button2, so backing out takes the no-retry path rather than
        // retrying.
        ErrorPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;     // Hot key
        ErrorPopupSettings.ButtonPadding = new Vector4(30, 0, 30, 30);
        ErrorPopupSettings.OnClickDelegate = OnClickDelegate;
        // Passed through unchanged. This class never invokes it itself; it only hands it to the
        // pop-up system with the settings.
        ErrorPopupSettings.OnCloseDelegate = onCloseDelegate;

        // Custom script.
        DRCommonErrorPopUpWindow script = popUpObject.GetComponent<DRCommonErrorPopUpWindow>();
        script.Settings = ErrorPopupSettings;
        script.SettingErrorData(errorMessage);

        // Once the settings have been configured, call the function below.
        DRPopUpUtility.Add(ErrorPopupSettings);
    }

    /// <summary>
    /// Same single-button layout as CreateCommonErrorPopUp. The difference is that clicking Close
    /// first runs the caller's onClickDelegate, and the caller can also supply a close callback.
    /// </summary>
    public void CreateValidationErrorPopUp(string errorMessage, OnClickEvent onClickDelegate, DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate)
    {
        // Create the pop up object.
        GameObject popUpObject = DRUtility.Instantiate(RefCommonErrorPopUpObj, this.gameObject.transform);

        // Settings pop up attachmentbox properties.
        DRPopUpAttachmentBox.Settings ErrorPopupSettings = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();

        DRCommonPopUpFrameBase.OnClickDelegateType OnClickDelegate = delegate (DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
        {
            switch (buttonType)
            {
                case DRCommonPopUpUIBase.EButtonType.Button1:   // close
				    // Invoked before Close and without a null check, so onClickDelegate must not
				    // be null.
				    onClickDelegate();
                    DRPopUpUtility.Close(ErrorPopupSettings);
                    break;
                default:
                    break;
            }
        };

        ErrorPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;     // Priority level
        ErrorPopupSettings.Panel = popUpObject.GetComponent<UIPanel>();                      // Panel
        ErrorPopupSettings.PanelPadding = new Vector4(30, 30, 30, 30);
        ErrorPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;               // one button
        ErrorPopupSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        ErrorPopupSettings.Button1Text = Localization.Get("Common_Close");
        ErrorPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;     // Hot key
        ErrorPopupSettings.ButtonPadding = new Vector4(30, 0, 30, 30);
        ErrorPopupSettings.OnClickDelegate = OnClickDelegate;
        ErrorPopupSettings.OnCloseDelegate = onCloseDelegate;

        // Custom script.
        DRCommonErrorPopUpWindow script = popUpObject.GetComponent<DRCommonErrorPopUpWindow>();
        script.Settings = ErrorPopupSettings;
        script.SettingErrorData(errorMessage);

        // Once the settings have been configured, call the function below.
        DRPopUpUtility.Add(ErrorPopupSettings);
    }

    /// <summary>
    /// A single-button error whose button is labelled for relogging in. What relogging actually
    /// does is left entirely to onClickDelegate.
    /// </summary>
    public void CreateFatalErrorPopUp(string errorMessage, OnClickEvent onClickDelegate, DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate)
    {
        // Create the pop up object.
        GameObject popUpObject = DRUtility.Instantiate(RefCommonErrorPopUpObj, this.gameObject.transform);

        // Settings pop up attachmentbox properties.
        DRPopUpAttachmentBox.Settings ErrorPopupSettings = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();

        DRCommonPopUpFrameBase.OnClickDelegateType OnClickDelegate = delegate (DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
        {
            switch (buttonType)
            {
                case DRCommonPopUpUIBase.EButtonType.Button1:   // relogin
                    onClickDelegate();
                    DRPopUpUtility.Close(ErrorPopupSettings);
                    break;
                default:
                    break;
            }
        };

        ErrorPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;     // Priority level
        ErrorPopupSettings.Panel = popUpObject.GetComponent<UIPanel>();                      // Panel
        ErrorPopupSettings.PanelPadding = new Vector4(30, 30, 30, 30);
        ErrorPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;               // one button
        ErrorPopupSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        ErrorPopupSettings.Button1Text = Localization.Get("Communication_Error_Button_Relogin");
        ErrorPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;     // Hot key
        ErrorPopupSettings.ButtonPadding = new Vector4(30, 0, 30, 30);
        // This is the only variant in this class that overrides the box size and the button width.
        // The other error dialogs use the defaults from GetDefaultPopupAttachmentBoxSettings.
        ErrorPopupSettings.SizeOverride = new Vector2(564, 392);
        ErrorPopupSettings.Button1WidthScale = 200;
        ErrorPopupSettings.OnClickDelegate = OnClickDelegate;
        ErrorPopupSettings.OnCloseDelegate = onCloseDelegate;

        // Custom script.
        DRCommonErrorPopUpWindow script = popUpObject.GetComponent<DRCommonErrorPopUpWindow>();
        script.Settings = ErrorPopupSettings;
        script.SettingErrorData(errorMessage);

        // Once the settings have been configured, call the function below.
        DRPopUpUtility.Add(ErrorPopupSettings);
    }

    /// <summary>
    /// Matches CreateValidationErrorPopUp line for line except for the button label, which offers a
    /// retry. The retry itself is whatever onClickDelegate does before the pop-up closes.
    /// </summary>
    public void CreateConnectionErrorPopUp(string errorMessage, OnClickEvent onClickDelegate, DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate)
    {
        // Create the pop up object.
        GameObject popUpObject = DRUtility.Instantiate(RefCommonErrorPopUpObj, this.gameObject.transform);

        // Settings pop up attachmentbox properties.
        DRPopUpAttachmentBox.Settings ErrorPopupSettings = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();

        DRCommonPopUpFrameBase.OnClickDelegateType OnClickDelegate = delegate (DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
        {
            switch (buttonType)
            {
                case DRCommonPopUpUIBase.EButtonType.Button1:   // retry error
                    onClickDelegate();
                    DRPopUpUtility.Close(ErrorPopupSettings);
                    break;
                default:
                    break;
            }
        };

        ErrorPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;     // Priority level
        ErrorPopupSettings.Panel = popUpObject.GetComponent<UIPanel>();                      // Panel
        ErrorPopupSettings.PanelPadding = new Vector4(30, 30, 30, 30);
        ErrorPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;               // one button
        ErrorPopupSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        ErrorPopupSettings.Button1Text = Localization.Get("Communication_Error_Retry");
        ErrorPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;     // Hot key
        ErrorPopupSettings.ButtonPadding = new Vector4(30, 0, 30, 30);
        ErrorPopupSettings.OnClickDelegate = OnClickDelegate;
        ErrorPopupSettings.OnCloseDelegate = onCloseDelegate;

        // Custom script.
        DRCommonErrorPopUpWindow script = popUpObject.GetComponent<DRCommonErrorPopUpWindow>();
        script.Settings = ErrorPopupSettings;
        script.SettingErrorData(errorMessage);

        // Once the settings have been configured, call the function below.
        DRPopUpUtility.Add(ErrorPopupSettings);
    }

    /// <summary>
    /// Uses the plain box settings type instead of the attachment-box type. The box is not centered
    /// and is placed at Location (0,0). No buttons or click handler are configured here, so onClose
    /// is the caller's only hook.
    /// </summary>
    public void CreateMaintenancePopUp(System.DateTime startTime, System.DateTime endTime, string Message, DRCommonPopUpUIBase.OnCloseDelegateType onClose)
    {
        GameObject popUpObject = DRUtility.Instantiate(RefMaintenancePopUpObj, this.gameObject.transform);

        DRPopUpOriginalBox.Settings popUpSetting = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        popUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;     // Priority level
        popUpSetting.Panel = popUpObject.GetComponent<UIPanel>();  // Panel
        popUpSetting.CenterPanel = false;
        popUpSetting.Location = new Vector2(0, 0);
        popUpSetting.OnCloseDelegate = onClose;

        DRCommunicationMaintenancePopUpWindow script = popUpObject.GetComponent<DRCommunicationMaintenancePopUpWindow>();
        script.Settings = popUpSetting;
        // The maintenance window and its message are filled in only after the window script has
        // received the settings.
        script.SettingMaintenanceData(startTime, endTime, Message);
        
        DRPopUpUtility.Add(popUpSetting);
    }

    /// <summary>
    /// Uses the same placement as the maintenance notice. No data is passed in, because the window
    /// script reads the stored invite code itself during Init.
    /// </summary>
    public void CreateServiceClosedPopUp(DRCommonPopUpUIBase.OnCloseDelegateType onClose)
    {
        GameObject popUpObject = DRUtility.Instantiate(RefServiceClosedPopUpObj, this.gameObject.transform);

        DRPopUpOriginalBox.Settings popUpSetting = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        popUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;     // Priority level
        popUpSetting.Panel = popUpObject.GetComponent<UIPanel>();  // Panel
        popUpSetting.CenterPanel = false;
        popUpSetting.Location = new Vector2(0, 0);
        popUpSetting.OnCloseDelegate = onClose;

        DRCommunicationServiceClosePopUpWindow script = popUpObject.GetComponent<DRCommunicationServiceClosePopUpWindow>();
        script.Init();

        DRPopUpUtility.Add(popUpSetting);
    }

    /// <summary>
    /// Uses the same placement as the maintenance notice. The store URL is kept on the window
    /// script, which opens it from its button or the Android back key.
    /// </summary>
    public void CreateAppVersionUpPopUp(string appUrl, DRCommonPopUpUIBase.OnCloseDelegateType onClose)
    {
        GameObject popUpObject = DRUtility.Instantiate(RefAppVersionUpPopUpObj, this.gameObject.transform);

        DRPopUpOriginalBox.Settings popUpSetting = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        popUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;     // Priority level
        popUpSetting.Panel = popUpObject.GetComponent<UIPanel>();  // Panel
        popUpSetting.CenterPanel = false;
        popUpSetting.Location = new Vector2(0, 0);
        popUpSetting.OnCloseDelegate = onClose;

        DRCommunicationVersionUpPopUpWindow script = popUpObject.GetComponent<DRCommunicationVersionUpPopUpWindow>();
        script.Settings = popUpSetting;
        script.SettingURL(appUrl);

        DRPopUpUtility.Add(popUpSetting);
    }

    /// <summary>
    /// Shows a button-less retry indicator with no callbacks. CloseConnectionRetryPopUp is the
    /// matching call that removes it.
    /// </summary>
    public void CreateConnectionRetryPopUp()
    {
        GameObject popUpObject = DRUtility.Instantiate(RefCommunicationRetryPopUpObj, this.gameObject.transform);

        DRPopUpAttachmentBox.Settings popUpSetting = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();
        popUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;     
        popUpSetting.Panel = popUpObject.GetComponent<UIPanel>();                           // Panel
        popUpSetting.PanelPadding = new Vector4(30, 30, 30, 30);
        popUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.None;              // zero button
        DRCommunicationRetryPopUpWindow script = popUpObject.GetComponent<DRCommunicationRetryPopUpWindow>();
        // Stored on the window so that CloseConnectionRetryPopUp can close the pop-up with the
        // settings it was registered with.
        script.Settings = popUpSetting;

        DRPopUpUtility.Add(popUpSetting);
    }

    /// <summary>
    /// Works like OnNowPopUpClose, but for the retry indicator. It closes the first active
    /// DRCommunicationRetryPopUpWindow found under this object, or does nothing if none is open.
    /// </summary>
    public void CloseConnectionRetryPopUp()
    {
        DRCommunicationRetryPopUpWindow script = base.gameObject.GetComponentInChildren<DRCommunicationRetryPopUpWindow>();
        if (script != null)
        {
            DRPopUpUtility.Close(script.Settings);
        }
    }
    #endregion PUBLIC_METHODS

    /// <summary>
    /// Parameterless callback that the error variants run on a button click, just before the pop-up
    /// is closed.
    /// </summary>
    public delegate void OnClickEvent();

    // Prefab

    public GameObject RefCommunicationWaitPopUpObj;
    public GameObject RefCommunicationErrorPopUpObj;
    public GameObject RefCommunicationRetryPopUpObj;

    /// <summary>
    /// Shared prefab for all five error dialog variants. Its root must carry a UIPanel and a
    /// DRCommonErrorPopUpWindow.
    /// </summary>
    public GameObject RefCommonErrorPopUpObj;
    public GameObject RefMaintenancePopUpObj;
    public GameObject RefAppVersionUpPopUpObj;
    public GameObject RefServiceClosedPopUpObj;
}
