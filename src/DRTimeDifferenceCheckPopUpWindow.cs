/*
 * Controls a popup window. Show activates it with the inner visible object and the retry button
 * hidden, and WarnRetry reveals both. OnRetryButtonClick hides the button, then invokes the
 * callback stored by Init, if one was set.
 */
using UnityEngine;
using System;

/// <summary>
/// 起動時に行われる端末の日時と、サーバーの日時と比較する事前処理の
/// エラー時に表示されるポップアップを操作します
/// </summary>
public class DRTimeDifferenceCheckPopUpWindow : MonoBehaviour
{
	// ===========================================
	// variables : serializable
	// ===========================================
	//
    [SerializeField]
    private GameObject _visibleObj;
    
    [SerializeField]
    private UILabel _descriptionLabel;
    
    [SerializeField]
    private GameObject _retryBtn;
    
	// ===========================================
	// variables : private
	// ===========================================
	//
	private Action _retryCallback;
	
	// ===========================================
	// public methods
	// ===========================================
	//
	public void Init(Action callback)
	{
		_retryCallback = callback;
	}
	
	/// <summary>
	/// リセット
	/// </summary>
	private void Reset()
	{
		// Both Show and Hide call this, so each Show starts with the contents hidden.
		_visibleObj.SetActive(false);
		_retryBtn.SetActive(false);
	}
	
	/// <summary>
	/// 起動
	/// </summary>
	public void Show()
	{
		Reset();
		gameObject.SetActive(true);
	}
		
	/// <summary>
	/// 終了
	/// </summary>
	public void Hide()
	{
		Reset();
		gameObject.SetActive(false);
	}
		
	/// <summary>
	/// リトライ催促
	/// </summary>
	public void WarnRetry()
	{
		_visibleObj.SetActive(true);
		_retryBtn.SetActive(true);
	}
	
	/// <summary>
	/// OnRetryButtonClick
	/// </summary>
	public void OnRetryButtonClick()
	{
		// The button is hidden before the callback runs, and stays hidden until WarnRetry is
		// called again.
		_retryBtn.SetActive(false);
		if (_retryCallback != null)
		{
			_retryCallback();
		}
	}
}
