/**
 * @file DRMultiInputButtonDisable.cs
 * @brief InputButtonDisable( 複数 ) 管理
 */

using UnityEngine;
using System.Collections.Generic;

/**
 * @class DRMultiInputButtonDisable
 */
public class DRMultiInputButtonDisable : DRButtonLabelDisable 
{
	/**********************************************************/
	/*  Member Variables                                      */
	/**********************************************************/
	/** inputオブジェクト リスト */
	public List<UIInput> RefInputList;
	
	/**********************************************************/
	/*  Methods                                               */
	/**********************************************************/
	// DRUI
	/**
	 * @brief UIが開始したときに呼ばれる
	 */
	public override void OnStartScene ()
	{
		//テキストを消す
		for( int i=0 ; i<this.RefInputList.Count ; i++ )
		{
			// Only the displayed label text is cleared here; the UIInput values are cleared by
			// Reset.
			RefInputList[i].label.text = string.Empty;
		}

		// ボタンの有効化
		ButtonEnable( false );
	}
	
	/// <summary>
	/// Polls every frame. The button is enabled only when every label has text. With an empty list
	/// the flag stays true, so the button is enabled.
	/// </summary>
	private void Update ()
	{
		// テキストが入っていなければ無効化
		bool isEnable = true;
		for( int i=0 ; i<RefInputList.Count ; i++ )
		{
			if( RefInputList[i].label.text == string.Empty )
			{
				isEnable = false;
			}
		}
		// ボタンの有効化
		ButtonEnable( isEnable );
	}
	
	/**
	 * @brief リセット処理
	 */
	public override void Reset ()
	{
		base.Reset ();

		// Runs after the base reset, so each input's value is emptied last.
		for( int i=0 ; i<RefInputList.Count ; i++ )
		{
			RefInputList[i].value = string.Empty;
		}
	}
}
