/*
 * Holds the URL and title that the web view scene and popup read, and opens them either as a
 * pushed scene or as a popup. A non-null Url makes IsOpen true, and CloseWebViewScene clears it
 * before returning to the previous scene. Url and TitleMessage must be set before the scene or
 * popup initializes, because both flows read them from here.
 */
using UnityEngine;
using DRData;

/// <summary>
/// WebViewシーン制御クラス
/// </summary>
public static class DRWebViewSceneController
{
	/// <summary>
	/// WebViewシーン名
	/// </summary>
	public const string SceneName = "WebViewScene";
	
	/// <summary>
	/// フェードモード
	/// </summary>
	public const DRFadeManager.FadeType FadeType = DRFadeManager.FadeType.DarkFade;

	/// <summary>URLのゲッター、セッター</summary>
	public static string Url { get; private set; }
	
	/// <summary>ポップアップ</summary>
	static DRWebViewPopUpEventFlow WebViewPopUpEventFlow;

	/// <summary>タイトルメッセージ</summary>
	public static string TitleMessage { get; private set; }

	/// <summary>URLが設定されていればオープン判定</summary>
	public static bool IsOpen { get { return (DRWebViewSceneController.Url != null) ? true : false ; }}
	
	/// <summary>
	/// WebViewシーンのオープン
	/// </summary>
	/// <param name='url'>URL</param>
	/// <param name='titleMessage'>表示するタイトルメッセージ</param>
	/// <param name='isTransition'>シーン遷移を行うかどうか</param>
	public static void OpenWebViewScene (string url, string titleMessage, bool isTransition = true)
	{
		// Set before the push so the new scene reads the new values.
		Url				= url;
		TitleMessage	= titleMessage;
		if (isTransition)
		{
			DRSceneTransCtrl.Inst.PushScene(SceneName, DRFadeManager.FadeType.DarkFade, true);
		} else
		{
			// 遷移を行わない場合フェードモードを無効にする
			DRSceneTransCtrl.Inst.PushScene(SceneName, DRFadeManager.FadeType.None, true);
		}
	}
	
	/// <summary>
	/// WebViewシーンのクローズ
	/// </summary>
	public static void CloseWebViewScene ()
	{
		// Cleared first, so IsOpen already reports false during the transition back.
		Url = null;

		// Returns to the scene the history records as previous, always with a dark fade.
		DRSceneTransCtrl.Inst.PushScene(DRTemporaryGameData.DRSceneNameHistory.PrevSceneName, DRFadeManager.FadeType.DarkFade, true);
	}

	/// <summary>
	/// WebViewシーンのポップアップ出現
	/// </summary>
	public static void CreateWebViewPopUp( string url,
	                                      string titleMessage,
	                                      GameObject popUpObj,
	                                      Transform parentTransform,
	                                      bool isUseDarkFade = true,
	                                      DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate = null,
	                                      DRCommonPopUpUIBase.EPriorityLevel priority = DRCommonPopUpUIBase.EPriorityLevel.Game
	                                      )	
	{	
		Url			= url;
		TitleMessage	= titleMessage;

		GameObject newObj;
		
		newObj = DRUtility.Instantiate(popUpObj, parentTransform);
		
		DRPopUpOriginalBox.Settings wkSetting = DRPopUpUtility.GetDefaultOriginalPopupSettings();

		// ポップアップの設定を反映
		WebViewPopUpEventFlow = newObj.GetComponent<DRWebViewPopUpEventFlow>();
		WebViewPopUpEventFlow.Settings	= wkSetting;
		// Initialize reads TitleMessage, so the title must be assigned before this call.
		WebViewPopUpEventFlow.Initialize();
		
		// ポップアップが閉じるときに呼ぶイベントを作成
		DRCommonPopUpUIBase.OnCloseDelegateType closeEvent = delegate
		{
			// The closure reads the static field at close time, so it acts on whichever popup was
			// created last.
			WebViewPopUpEventFlow.CloseWebView();
		};
		
		// ポップアップの設定を変更
		wkSetting.Panel	= newObj.GetComponent<UIPanel>();
		wkSetting.CenterPanel = false;
		wkSetting.Location = new Vector2(0f, 0f);
		wkSetting.UseDarkFade = isUseDarkFade;
		wkSetting.PriorityLevel = priority;
		// The delegate is reset first, then the caller's handler and this close event are added in
		// order, so the caller's handler runs before the web view closes.
		wkSetting.OnCloseDelegate = null;
		wkSetting.OnCloseDelegate += closeDelegate;
		wkSetting.OnCloseDelegate += closeEvent;

		// ポップアップ画面を表示
		DRPopUpUtility
			.Add(wkSetting);
	}
}
