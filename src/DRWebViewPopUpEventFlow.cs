/**
 * @file  DRWebViewPopUpEventFlow.cs
 * @brief ポップアップでWebView出すイベントフロー
 * @date  2014/11/26
 */
using UnityEngine;

/// <summary>
/// ポップアップでWebView出すイベントフロー 
/// </summary>
public class DRWebViewPopUpEventFlow : DRPopUpWindowBase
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
	/// タイトルラベル
	/// </summary>
	public UILabel RefTitleLabel;
	
	/// <summary>
	/// WebView消去フラグ
	/// </summary>
	private bool IsClosed = false;

	// Use this for initialization
	void Start()
	{
		IsClosed = false;
	}
	
	// Update is called once per frame
	void Update()
	{
		// The Android back key takes the same path as the close button.
		if(IsPushingAndroidBackButton())
		{
			OnCloseButtonClick();

		}
	}
	
	/// <summary>
	/// 強制シーン切り替え待ち受け
	/// </summary>
	void OnFinishScene()
	{
		// Skipped if already closed, so Close is not called twice on the browser.
		if(IsClosed)
		{
			return;
		}

		RefBrowser.Close();

		IsClosed = true;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
		IsClosed = false;

		// Opening is delayed 0.2 s; if the popup is closed before then, OnSceneWasActivated sees
		// IsClosed and does not open.
		Invoke("OnSceneWasActivated", 0.2f);

		RefTitleLabel.text = DRWebViewSceneController.TitleMessage;
		RefLoadIcon.SetActive(true);
	}
	
	/// <summary>
	/// 閉じるボタンを押した
	/// </summary>
	public void OnCloseButtonClick()
	{
		CloseWebView();

		IsClosed = true;
		
		// The popup's close delegate also calls CloseWebView, so the browser can be closed a
		// second time here.
		DRPopUpUtility.Close
			( 
			 Settings 
			 );
	}
	
	/// <summary>
	/// WebViewを閉じる
	/// </summary>
	public void CloseWebView()
	{
		RefLoadIcon.SetActive(false);
		RefBrowser.Close();
		
		IsClosed = true;
	}
	
	/// <summary>
	/// WebViewを開く
	/// </summary>
	void OnSceneWasActivated ()
	{	
		if(IsClosed)
		{
			return;			
		}

		RefBrowser.Open(DRWebViewSceneController.Url);
	}
}
