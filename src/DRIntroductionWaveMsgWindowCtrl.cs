/*
 * Plays a window-opening animation each time an enemy introduction starts, and raises IsDisped
 * once the opening has run its full length. The start handler restarts every tween and a timer,
 * Update advances the timer, and the idle handler clears both flags.
 */
using UnityEngine;

/// <summary>
/// 敵紹介演出の説明ウィンドウ。紹介が始まる度に開く演出を再生し、開き終わったら IsDisped になる。
/// </summary>
public class DRIntroductionWaveMsgWindowCtrl : DRIntroductionWaveCtrlBase
{
	/// <summary> ウィンドウを開く演出 </summary>
	[SerializeField]
	private UITweener[] RefOpenTweens;
	/// <summary> 開く演出がない時に表示しきるまでの時間 </summary>
	[SerializeField]
	private float DispTime = 0.3f;

	/// <summary> ウィンドウが表示しきったか </summary>
	public bool IsDisped { get; protected set; }

	private float OpenTime;
	private bool IsOpening;

	public override void OnIntroductionWaveIntroduceEnemyStarted()
	{
		base.OnIntroductionWaveIntroduceEnemyStarted();

		IsDisped = false;
		IsOpening = true;
		OpenTime = 0.0f;
		if (RefOpenTweens != null)
		{
			foreach (UITweener tween in RefOpenTweens)
			{
				tween.enabled = true;
				// ResetToBeginning before Play(true) makes a repeated introduction replay from the
				// start instead of staying at the end state.
				tween.ResetToBeginning();
				tween.Play(true);
			}
		}
	}

	public override void OnIntroductionWaveIdleStarted()
	{
		base.OnIntroductionWaveIdleStarted();
		IsDisped = false;
		IsOpening = false;
	}

	protected override void Update()
	{
		base.Update();

		if (!IsOpening)
		{
			return;
		}
		OpenTime += Time.deltaTime;
		// needTime is the largest of DispTime and each tween's delay + duration. For example,
		// DispTime 0.3 with one tween of delay 0.1 and duration 0.5 gives 0.6 seconds.
		float needTime = DispTime;
		if (RefOpenTweens != null)
		{
			foreach (UITweener tween in RefOpenTweens)
			{
				needTime = Mathf.Max(needTime, tween.delay + tween.duration);
			}
		}
		if (OpenTime >= needTime)
		{
			IsOpening = false;
			IsDisped = true;
		}
	}
}
