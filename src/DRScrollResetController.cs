/**
 * @file DRScrollResetController.cs
 * @brief DRScrollResetController
 */
using UnityEngine;

/**
 * @brief シーン開始時にスクロール位置をリセットする
 */
public class DRScrollResetController : MonoBehaviour {

	
	/**********************************************************/
	/*  Member Variables                                      */
	/**********************************************************/
	/// スクロールバー
	public UIScrollBar RefScrollBar;
		
	/// スクロールする対象
	private Transform ScrollListTransform;
	
	/**********************************************************/
	/*  Methods                                               */
	/**********************************************************/
	// DRUI
	/**
	 * @brief シーンが開始されたときに呼ばれる
	 */
	private void OnStartScene()
	{
		// Returns the bar to 0, the start of its range, on each scene start. Being private, it can
		// only be reached from outside through name-based dispatch such as a Unity message.
		RefScrollBar.value = 0f;
	}
}
