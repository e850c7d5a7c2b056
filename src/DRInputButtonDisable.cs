/**
 * @file DRInputButtonDisable.cs
 * @brief DRInputButtonDisable
 */
using UnityEngine;

/**
 * @class DRInputButtonDisable
 */
public class DRInputButtonDisable : DRButtonLabelDisable
{
	/**********************************************************/
	/*  Member Variables                                      */
	/**********************************************************/
	/** inputオブジェクト */
	public UIInput RefInput;
	/** 最初にテキストを空にするかどうか */
	public bool IsInitTextReset = true;
	
	/**********************************************************/
	/*  Methods                                               */
	/**********************************************************/
	// DRUI
	/**
	 * @brief UIが開始したときに呼ばれる
	 */
	public override void OnStartScene ()
	{
		// 最初はテキストを消すか取得する
		if( IsInitTextReset )
		{
			// 文字を消す
			RefInput.label.text = string.Empty;
			// ボタンの有効化
			ButtonEnable( false );
		}
		else
		{
			// テキストが入っているかどうかを取得する
			bool isEnable = ( RefInput.value != string.Empty ) ? true : false;
			// ボタンを編集
			ButtonEnable( isEnable );
		}
	}
	
	/// <summary>
	/// Runs every frame and reads label.text, not value, so the button tracks what is shown even
	/// when value is set elsewhere.
	/// </summary>
	private void Update()
	{
		// テキストが入っていれば有効化
		if( RefInput.label.text != string.Empty )
		{
			ButtonEnable( true );
		}
		else
		{
			ButtonEnable( false );
		}
	}
	
	/**
	 * @brief inputの文字列が変更されたときに呼ばれる
	 * @param[in] inputString 入力の文字列
	 */
	public void OnSubmit( string inputString )
	{
	}
	
	/**
	 * @brief リセット処理
	 */
	public override void Reset ()
	{
		// The base reset runs first, then the input is cleared; the next Update sees empty text
		// and disables the button.
		base.Reset ();
		
		RefInput.value = string.Empty;
	}
}
