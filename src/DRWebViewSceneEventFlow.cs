/**
 * @file  DRWebViewSceneEventFlow.cs
 * @brief WebViewシーンのイベントフロー
 * @date  2014/11/14
 */
using UnityEngine;

/// <summary>
/// WebViewシーンのイベントフロー 
/// </summary>
public class DRWebViewSceneEventFlow : MonoBehaviour
{
	/// <summary>
	/// WebView
	/// </summary>
	public WebviewSceneBrowser RefBrowser;

	/// <summary>
	/// ロード中ウェイトアイコンオブジェクト
	/// </summary>
	public GameObject RefLoadIcon;

	/// <summary>
	/// WebViewの背景画像
	/// </summary>
	public TweenAlpha RefBrowserBG;

	/// <summary>
	/// タイトルラベル
	/// </summary>
	public UILabel RefTitleLabel;
	
	/// <summary>
	/// WebView消去フラグ
	/// </summary>
	private bool IsClosed = false;

	/// <summary>
	/// シーン開始イベントフロー
	/// </summary>
	void OnStartScene ()
	{
		IsClosed = false;

		// The browser is opened at once here, unlike the popup's 0.2 s delay.
		OnSceneWasActivated();

		RefTitleLabel.text = DRWebViewSceneController.TitleMessage;
		RefLoadIcon.SetActive(true);

		RefBrowserBG.ResetToBeginning();
		RefBrowserBG.Play(false);
	}

	/// <summary>
	/// シーン終了イベントフロー
	/// </summary>
	void OnFinishScene()
	{
		Close();
		IsClosed = true;
	}

	/// <summary>
	/// 戻るボタンを押した
	/// </summary>
	void OnPressedAndroidBackButton ()
	{
		// WebView内は各画面閉じるようにする
		if (RefBrowser.CanGoBack)
		{
			RefBrowser.GoBack();
		}
		else
		{
			// The scene change is requested first; Close still runs because IsClosed is set
			// afterwards.
			DRWebViewSceneController.CloseWebViewScene();
			
			Close();
			IsClosed = true;
		}
	}
	
	/// <summary>
	/// WebViewを閉じる
	/// </summary>
	public void Close ()
	{
		// The guard stops the browser from being closed twice and the background fade from playing
		// in reverse twice.
		if (!IsClosed)
		{
			RefLoadIcon.SetActive(false);
			RefBrowser.Close();
			RefBrowserBG.Play(true);
		}
	}
	
	/// <summary>
	/// 戻るボタンを押した
	/// </summary>
	public void OnPressedBackButton ()
	{
		DRWebViewSceneController.CloseWebViewScene();
		
		Close();
		IsClosed = true;
	}

	/// <summary>
	/// WebViewを開く
	/// </summary>
	void OnSceneWasActivated()
	{
		RefBrowser.Open(DRWebViewSceneController.Url);
	}
}
