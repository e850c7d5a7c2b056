/*
 * Static wrappers that forward to DRFadeManager.Inst. When no manager exists, they log a warning
 * and do nothing or return false. StartFadeOut and StartFadeIn pass no completion callback, and
 * CheckFadeOutStarted turns false once a fade-out has finished.
 */
using UnityEngine;

/// <summary>
/// フェードに関するUtility関数群
/// </summary>
public static class DRFadeUtility
{
	/// <summary>
	/// フェードマネージャー(見つからなければ警告して null)
	/// </summary>
	private static DRFadeManager FadeManager
	{
		get
		{
			// Inst searches the scene lazily, so this can succeed even before the manager's Awake
			// has run.
			DRFadeManager manager = DRFadeManager.Inst;
			if (manager == null)
			{
				Debug.LogWarning("DRFadeManagerが見つかれませんでした。");
			}
			return manager;
		}
	}

	/// <summary>
	/// フェードアウト開始
	/// </summary>
	public static void StartFadeOut(DRFadeManager.FadeType type)
	{
		if (FadeManager == null)
		{
			return;
		}
		FadeManager.StartFadeOut(type);
	}

	/// <summary>
	/// フェードイン開始
	/// </summary>
	public static void StartFadeIn()
	{
		if (FadeManager == null)
		{
			return;
		}
		FadeManager.StartFadeIn();
	}

	/// <summary>
	/// フェードアウト中か
	/// </summary>
	public static bool CheckFadeOutStarted()
	{
		if (FadeManager == null)
		{
			return false;
		}
		// A missing manager returns false, the same value as a finished fade-out.
		return FadeManager.IsFadeOutStarted;
	}

	/// <summary>
	/// スライドフェードで動かすUIを設定
	/// </summary>
	public static void SetSlideFadeTargetData(DRUIMoveSceneStart slideFadeUIData)
	{
		if (FadeManager == null)
		{
			return;
		}
		FadeManager.SlideFadeTargetData = slideFadeUIData;
	}

	/// <summary>
	/// 画面の入力を止めるか
	/// </summary>
	public static void SetEnableFadeCollision(bool enable)
	{
		if (FadeManager == null)
		{
			return;
		}
		FadeManager.SetEnableFadeCollision(enable);
	}

	/// <summary>
	/// 画面の入力を止めているか
	/// </summary>
	public static bool CheckEnableFadeCollision()
	{
		if (FadeManager == null)
		{
			return false;
		}
		return FadeManager.IsEnableFadeCollision;
	}
}
