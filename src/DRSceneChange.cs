/*
 * Inspector-configured trigger. OnSceneChange pushes NextSceneName through DRSceneTransCtrl with
 * the chosen fade and initialize flag, and passes optional slide-fade UI data first.
 * OnFlagCheckSceneChange is the guarded entry point.
 */
using UnityEngine;

/// <summary>
/// ボタン等に付けて、指定したシーンへ遷移する
/// </summary>
public class DRSceneChange : MonoBehaviour
{
	/// <summary>遷移先のシーン名</summary>
	public string NextSceneName;
	/// <summary>フェードの種類</summary>
	public DRFadeManager.FadeType FadeType = DRFadeManager.FadeType.DarkFade;
	/// <summary>スライドフェードで動かすUI</summary>
	public DRUIMoveSceneStart SlideFadeUIData;
	/// <summary>遷移先のシーンを初期化するか</summary>
	public bool IsInitialize = true;

	/// <summary>
	/// シーン遷移
	/// </summary>
	public void OnSceneChange()
	{
		if (SlideFadeUIData != null)
		{
			DRFadeUtility.SetSlideFadeTargetData(SlideFadeUIData);
		}
		// Turns on the fade collision before pushing. OnFlagCheckSceneChange tests that same flag,
		// so a second press during the transition is ignored.
		DRFadeUtility.SetEnableFadeCollision(true);
		DRSceneTransCtrl.Inst.PushScene(NextSceneName, FadeType, IsInitialize, false);
	}

	/// <summary>
	/// 遷移中(画面の入力を止めている間)でなければシーン遷移
	/// </summary>
	public void OnFlagCheckSceneChange()
	{
		// Does nothing while the fade collision is on or a fade-out has started.
		if (DRFadeUtility.CheckEnableFadeCollision() || DRFadeUtility.CheckFadeOutStarted())
		{
			return;
		}
		OnSceneChange();
	}
}
