/*
 * Builds pop-up settings and shows or closes them through the DRPopUpUIManager found on a named
 * scene object. Each factory starts from a fresh default settings object and fills in title,
 * message, buttons, priority and back-key behaviour. It then either passes the object to Add at
 * once or returns it for the caller to add later. The returned object is also the handle Close
 * takes. The manager is looked up on first use and cached in a static field, so that scene object
 * must exist before Add, Close or CloseAll runs.
 */
using UnityEngine;

/// <summary>
/// ポップアップユーティリティ。
/// </summary>
public static class DRPopUpUtility {

    /// <summary>
    /// Name of the scene object that must carry the DRPopUpUIManager component; GameObject.Find
    /// only sees it while it is active.
    /// </summary>
    private const string GameObjectName = "02_CommonPopUpRoot";

    /// <summary>
    /// Gate for IsShowingWebViewPopUp: while false, that method returns false without searching the
    /// scene.
    /// </summary>
    public static bool IsCreatedPopUp = false;

    /// <summary>
    /// Cached manager; stays null until the lookup succeeds, so the search repeats on every access
    /// until then.
    /// </summary>
    private static DRPopUpUIManager UIManager = null;


    public enum ButtonClickType {
        None,
        Button1Click,
        Button2Click,
    }

    #region プロパティ

    private static DRPopUpUIManager PopUpUIManager {
        get {
            //初回時のみ
            if (UIManager == null) {
                // The lookup runs whenever the cache is null. Unity's overloaded == also treats a
                // destroyed component as null, so a manager lost with its scene is searched for
                // again.
                GameObject Go = GameObject.Find(GameObjectName);
                if (Go != null) {
                    UIManager = Go.GetComponent<DRPopUpUIManager>();
                }
            }

            // When the object is missing, null is returned after the warning, and the member calls
            // in Add, Close and CloseAll then throw NullReferenceException.
            if (UIManager == null) {
                Debug.LogWarning("02_CommonPopUpRootが見つかれませんでした。");
            }

            return UIManager;
        }
    }

    #endregion

    #region Settings Preset

    //--------------------------------------
    // 基本プリセット
    //--------------------------------------
    // Font Sizeはデフォルトはすでに数値を入れているので不要。

    /// <summary>
    /// デフォルトメッセージボックス設定取得用。
    /// 設定をコピーすればもとのデフォルト値が壊れることはない。
    /// </summary>
    public static DRCommonPopUpMessageBox.Settings GetDefaultPopupMessageBoxSettings() {
        // Each call returns a new instance, so callers can change it without touching any other
        // pop-up's settings.
        return new DRCommonPopUpMessageBox.Settings();
    }

    public static DRPopUpAttachmentBox.Settings GetDefaultPopupAttachmentBoxSettings() {
        return new DRPopUpAttachmentBox.Settings();
    }

    /// <summary>
    /// オリジナル用ポップアップの設定を取得。
    /// </summary>
    /// <returns></returns>
    public static DRPopUpOriginalBox.Settings GetDefaultOriginalPopupSettings() {
        return new DRPopUpOriginalBox.Settings();
    }

    #endregion

    #region 操作(便利関数）

    /// <summary>
    /// 最前面にポップアップを追加。
    /// </summary>
    /// <param name="PopUpSettings"></param>
    public static void Add(DRCommonPopUpUIBase.Settings PopUpSettings) {
        PopUpUIManager.Add(PopUpSettings);
    }

    /// <summary>
    /// 指定したポップアップを閉じる。
    /// <param name="PopUpSettings">ポップアップ設定。</param>
    /// </summary>
    public static void Close(DRCommonPopUpUIBase.Settings PopUpSettings) {
        PopUpUIManager.Close(PopUpSettings);
    }

    /// <summary>
    /// 全てのポップアップを閉じる。
    /// </summary>
    public static void CloseAll() {
        PopUpUIManager.CloseAll();
    }

    #region メッセージボックス作成リソース

    /// <summary>
    /// アラートメッセージボックス生成
    /// </summary>
    /// <param name="title">タイトル名</param>
    /// <param name="message">メッセージ</param>
    /// <param name="button">決定ボタン</param>
    /// <param name="style">ボタンの見た目</param>
    /// <param name="priorityLevel">優先順位</param>
    /// <returns></returns>
    public static DRCommonPopUpMessageBox.Settings CreateAlertPopup(string title, string message, string button, DRCommonPopUpFrameBase.EButtonStyle style, DRCommonPopUpUIBase.EPriorityLevel priorityLevel, DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate = null) {
        // Applies title size 30 and message size 26, then forwards to the full overload, which
        // also shows the box.
        return CreateAlertPopup(title, 30, message, 26, button, style, priorityLevel, closeDelegate);
    }

    /// <summary>
    /// アラートメッセージボックス生成
    /// </summary>
    /// <param name="title">タイトル名</param>
    /// <param name="message">メッセージ</param>
    /// <param name="button">決定ボタン</param>
    /// <param name="style">ボタンの見た目</param>
    /// <param name="priorityLevel">優先順位</param>
    /// <returns></returns>
    public static DRCommonPopUpMessageBox.Settings CreateAlertPopup(string title, int titleSize, string message, int messageSize, string button, DRCommonPopUpFrameBase.EButtonStyle style, DRCommonPopUpUIBase.EPriorityLevel priorityLevel, DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate = null) {
        DRCommonPopUpMessageBox.Settings MessageBoxSetting = GetDefaultPopupMessageBoxSettings();

        // A null or empty title leaves both the default title and the default title size in place,
        // so titleSize only matters when a title is given.
        if (string.IsNullOrEmpty(title) == false) {
            MessageBoxSetting.Title = title;
            MessageBoxSetting.TitleSize = titleSize;
        }

        MessageBoxSetting.Message = message;
        MessageBoxSetting.MessageSize = messageSize;
        // Alert boxes always have exactly one button, and the back key triggers that button.
        MessageBoxSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
        MessageBoxSetting.Button1Text = button;
        MessageBoxSetting.Button1Style = style;
        MessageBoxSetting.PriorityLevel = priorityLevel;
        MessageBoxSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
        MessageBoxSetting.OnCloseDelegate = closeDelegate;

        // The box is shown before the settings are returned, so the caller can later pass the same
        // object to Close.
        Add(MessageBoxSetting);

        return MessageBoxSetting;
    }

    /// <summary>
    /// Same setup as CreateAlertPopup but with the default font sizes and no Add call; nothing
    /// appears until the caller adds the returned settings.
    /// </summary>
    public static DRCommonPopUpMessageBox.Settings CreateAlertPopupNotAdd(string title, string message, string button, DRCommonPopUpFrameBase.EButtonStyle style, DRCommonPopUpUIBase.EPriorityLevel priorityLevel, DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate = null) {
        DRCommonPopUpMessageBox.Settings MessageBoxSetting = GetDefaultPopupMessageBoxSettings();

        if (string.IsNullOrEmpty(title) == false) {
            MessageBoxSetting.Title = title;
        }

        MessageBoxSetting.Message = message;
        MessageBoxSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
        MessageBoxSetting.Button1Text = button;
        MessageBoxSetting.Button1Style = style;
        MessageBoxSetting.PriorityLevel = priorityLevel;
        MessageBoxSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
        MessageBoxSetting.OnCloseDelegate = closeDelegate;

        return MessageBoxSetting;
    }

    /// <summary>
    /// 確認メッセージボックス生成
    /// </summary>
    /// <returns></returns>
    public static DRCommonPopUpMessageBox.Settings CreateYesNoPopup(string title,
                                                                    string message,
                                                                    DRCommonPopUpFrameBase.OnClickDelegateType onClickDelegate,
                                                                    DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate,
                                                                    DRCommonPopUpUIBase.EBackKeyButtonType backButtonType) {
        // Builds the box through the NotAdd variant and shows it; the priority level keeps its
        // default.
        DRCommonPopUpMessageBox.Settings MessageBoxSetting = CreateYesNoPopupNotAdd(title, message, onClickDelegate, onCloseDelegate, backButtonType);

        Add(MessageBoxSetting);

        return MessageBoxSetting;
    }

    /// <summary>
    /// 確認メッセージボックス生成
    /// </summary>
    /// <returns></returns>
    public static DRCommonPopUpMessageBox.Settings CreateYesNoPopupNotAdd(string title,
                                                                          string message,
                                                                          DRCommonPopUpFrameBase.OnClickDelegateType onClickDelegate,
                                                                          DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate,
                                                                          DRCommonPopUpUIBase.EBackKeyButtonType backButtonType) {
        DRCommonPopUpMessageBox.Settings MessageBoxSetting = GetDefaultPopupMessageBoxSettings();

        MessageBoxSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
        if (string.IsNullOrEmpty(title) == false) {
            MessageBoxSetting.Title = title;
        }
        MessageBoxSetting.Message = message;
        // Button labels come from localization keys. Button 1 is the green Yes and button 2 the
        // blue No, so onClickDelegate must tell them apart by the button type it receives.
        MessageBoxSetting.Button1Text = Localization.Get("Common_Yes");
        MessageBoxSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
        MessageBoxSetting.Button2Text = Localization.Get("Common_No");
        MessageBoxSetting.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        MessageBoxSetting.OnClickDelegate = onClickDelegate;
        MessageBoxSetting.OnCloseDelegate = onCloseDelegate;
        MessageBoxSetting.BackButtonType = backButtonType;

        return MessageBoxSetting;
    }


    /// <summary>
    /// ボタン2つのメッセージボックス生成
    /// </summary>
    /// <returns></returns>
    public static DRCommonPopUpMessageBox.Settings CreateTowButtonMessageBoxPopup(string title,
        string message,
        string button1Text,
        string button2text,
        DRCommonPopUpUIBase.EBackKeyButtonType backButtonType,
        DRCommonPopUpUIBase.EPriorityLevel priorityLevel,
        DRCommonPopUpFrameBase.OnClickDelegateType clickDelegate,
        DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate) {
        // Unlike the other factories, the title is assigned even when null or empty, and the
        // settings are returned without being added.
        DRCommonPopUpMessageBox.Settings MessageBoxSetting = GetDefaultPopupMessageBoxSettings();

        MessageBoxSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
        MessageBoxSetting.Title = title;
        MessageBoxSetting.Message = message;
        MessageBoxSetting.Button1Text = button1Text;
        MessageBoxSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
        MessageBoxSetting.Button2Text = button2text;
        MessageBoxSetting.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        MessageBoxSetting.BackButtonType = backButtonType;
        MessageBoxSetting.OnClickDelegate = clickDelegate;
        MessageBoxSetting.OnCloseDelegate = closeDelegate;
        MessageBoxSetting.PriorityLevel = priorityLevel;

        return MessageBoxSetting;
    }

    #endregion

    #endregion

    #region その他

    /// <summary>
    /// WebView表示中のポップアップが表示されているかどうか
    /// </summary>
    /// <returns></returns>
    public static bool IsShowingWebViewPopUp() {
        // The tag search only runs while the flag is set; otherwise any WebView-tagged object is
        // ignored.
        if (IsCreatedPopUp == false) {
            return false;
        }

        // FindGameObjectsWithTag returns only active objects, so an inactive web view does not
        // count.
        GameObject[] webViewObjects = GameObject.FindGameObjectsWithTag("WebView");
        return webViewObjects.Length > 0;
    }

    #endregion

}
