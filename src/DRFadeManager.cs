/*
 * Fades a full-screen widget with coroutines. StartFadeOut tints it black or white, raises the
 * alpha to 1 over the type's duration (or waits for a slide-out), then calls back. StartFadeIn
 * lowers the alpha to 0 over the duration of the last fade-out type. Each start stops any running
 * coroutine, so a newer request cancels an older one and the older callback never runs. The
 * input-blocking collider turns on when a fade-out starts and turns off only when a fade-in
 * completes.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// シーン遷移のフェード(共通UIのフェード)
/// フェードアウトは暗幕(または白幕)を不透明に、フェードインは透明にする
/// スライドフェードは指定された DRUIMoveSceneStart のスライドアウトを待つ
/// </summary>
public class DRFadeManager : MonoBehaviour
{
	/// <summary>フェードの種類</summary>
	public enum FadeType
	{
		None,
		Normal,
		DarkFade,
		DarkFadeLong,
		WhiteFade,
		WhiteFadeLong,
		SlideFade,
		CircleFade,
	}

	#region インスペクター

	/// <summary>画面を覆う幕</summary>
	public UIWidget RefFadeWidget;
	/// <summary>フェード中の入力を止めるコライダー</summary>
	public GameObject RefFadeCollisionObj;

	#endregion

	/// <summary>フェードの時間</summary>
	public const float NormalFadeTime = 0.25f;
	public const float LongFadeTime = 1.0f;
	public const float CircleFadeTime = 0.5f;

	private static DRFadeManager Instance = null;

	/// <summary>インスタンス</summary>
	public static DRFadeManager Inst
	{
		get
		{
			if (Instance == null)
			{
				// Lets callers reach the manager before its Awake has run. The result is null if
				// no manager exists in the scene.
				Instance = FindObjectOfType<DRFadeManager>();
			}
			return Instance;
		}
	}

	/// <summary>フェードアウト中か(終わると false)</summary>
	public bool IsFadeOutStarted { get; private set; }
	/// <summary>フェードイン中か</summary>
	public bool IsFadeInStarted { get; private set; }
	/// <summary>入力を止めているか</summary>
	public bool IsEnableFadeCollision { get; private set; }

	/// <summary>スライドフェードで動かすUI</summary>
	public DRUIMoveSceneStart SlideFadeTargetData { get; set; }

	/// <summary>最後にフェードアウトした種類(フェードインも同じ種類で戻す)</summary>
	private FadeType NowFadeType = FadeType.None;

	/// <summary>幕の不透明度</summary>
	public float FadeAlpha { get; private set; }

	void Awake()
	{
		Instance = this;
		SetFadeAlpha(0.0f);
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// フェードアウト開始、終わったら onFinished
	/// </summary>
	public void StartFadeOut(FadeType type, Action onFinished = null)
	{
		// Stopping first keeps only one fade coroutine writing the alpha.
		StopAllCoroutines();
		NowFadeType = type;
		IsFadeInStarted = false;
		IsFadeOutStarted = true;
		SetEnableFadeCollision(true);
		StartCoroutine(FadeOut(type, onFinished));
	}

	/// <summary>
	/// フェードイン開始、終わったら onFinished
	/// </summary>
	public void StartFadeIn(Action onFinished = null)
	{
		StopAllCoroutines();
		IsFadeOutStarted = false;
		IsFadeInStarted = true;
		StartCoroutine(FadeIn(onFinished));
	}

	/// <summary>入力を止めるか</summary>
	public void SetEnableFadeCollision(bool enable)
	{
		IsEnableFadeCollision = enable;
		if (RefFadeCollisionObj != null)
		{
			RefFadeCollisionObj.SetActive(enable);
		}
	}

	/// <summary>種類ごとのフェードの時間</summary>
	public static float GetFadeTime(FadeType type)
	{
		switch (type)
		{
			case FadeType.None:
			case FadeType.SlideFade:
				// A time of 0 makes ChangeAlpha skip its loop and set the target at once, so a
				// fade-in after a slide fade is instant.
				return 0.0f;
			case FadeType.DarkFadeLong:
			case FadeType.WhiteFadeLong:
				return LongFadeTime;
			case FadeType.CircleFade:
				return CircleFadeTime;
		}
		return NormalFadeTime;
	}

	private IEnumerator FadeOut(FadeType type, Action onFinished)
	{
		if (RefFadeWidget != null)
		{
			bool isWhite = (type == FadeType.WhiteFade || type == FadeType.WhiteFadeLong);
			Color color = isWhite ? Color.white : Color.black;
			// Only the hue changes, and the current alpha is kept, so the fade continues from
			// where the widget already is.
			color.a = RefFadeWidget.color.a;
			RefFadeWidget.color = color;
		}

		if (type == FadeType.SlideFade && SlideFadeTargetData != null)
		{
			// スライドアウトが全て終わるまで待つ
			SlideFadeTargetData.FinishScene();
			// The slide fade leaves the alpha untouched. It only waits until every registered
			// slide UI reports that it has finished moving.
			while (SlideFadeTargetData.MoveFinishedUICount < SlideFadeTargetData.GetMoveUIListNum())
			{
				yield return 0;
			}
		}
		else if (type != FadeType.None)
		{
			// Starting from the current FadeAlpha means an interrupted fade-in at 0.4 fades back
			// to 1 from 0.4 rather than from 0.
			yield return StartCoroutine(ChangeAlpha(FadeAlpha, 1.0f, GetFadeTime(type)));
		}

		IsFadeOutStarted = false;
		if (onFinished != null)
		{
			onFinished();
		}
	}

	private IEnumerator FadeIn(Action onFinished)
	{
		// Uses the stored fade-out type, so DarkFadeLong returns in 1 s and SlideFade or None
		// returns instantly.
		yield return StartCoroutine(ChangeAlpha(FadeAlpha, 0.0f, GetFadeTime(NowFadeType)));

		SlideFadeTargetData = null;
		IsFadeInStarted = false;
		SetEnableFadeCollision(false);
		if (onFinished != null)
		{
			onFinished();
		}
	}

	/// <summary>
	/// 幕の不透明度を時間をかけて変える
	/// </summary>
	private IEnumerator ChangeAlpha(float from, float to, float time)
	{
		float elapsed = 0.0f;
		while (elapsed < time)
		{
			// From 0 to 1 over 0.25 s, an elapsed time of 0.1 gives 0.4. The final SetFadeAlpha
			// snaps to the exact target after the last frame.
			SetFadeAlpha(Mathf.Lerp(from, to, elapsed / time));
			yield return 0;
			elapsed += Time.deltaTime;
		}
		SetFadeAlpha(to);
	}

	private void SetFadeAlpha(float alpha)
	{
		FadeAlpha = alpha;
		if (RefFadeWidget != null)
		{
			RefFadeWidget.alpha = alpha;
		}
	}
}
