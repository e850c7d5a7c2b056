/*
 * Each frame, releasing the Escape key (Android's Back key) runs the registered delegates, unless
 * a pop-up is open, a fade is blocking input, or the tutorial is running.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Android の Back キーが押された時に登録された処理を呼ぶ(無効にすると呼ばない)
/// ポップアップ表示中、シーン遷移中、チュートリアル中は呼ばない
/// </summary>
public class DRAndroidBackButtonInput : MonoBehaviour
{
	/// <summary>Back キーで呼ぶ処理</summary>
	public List<EventDelegate> OnBackButton = new List<EventDelegate>();

	void Update()
	{
		if (!Input.GetKeyUp(KeyCode.Escape))
		{
			return;
		}
		if (DRPopUpUtility.IsCreatedPopUp || DRFadeUtility.CheckEnableFadeCollision() || DRTutorialUtility.IsTutorialMode)
		{
			return;
		}
		EventDelegate.Execute(OnBackButton);
	}
}
