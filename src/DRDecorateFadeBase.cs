/*
 * Starts the TweenAlpha fade on this object once, from its beginning, and ends the decoration when
 * the tween finishes.
 */
using UnityEngine;

/// <summary>
/// 待ち時間の後に TweenAlpha でフェードし、終わったら装飾を終える
/// </summary>
public class DRDecorateFadeBase : DRDecorateSimpleUpdate
{
	private bool IsPlay = false;

	protected override void LatterAction()
	{
		if (IsPlay)
		{
			return;
		}
		IsPlay = true;

		TweenAlpha tween = GetComponent<TweenAlpha>();
		EventDelegate.Add(tween.onFinished, End, true);
		tween.ResetToBeginning();
		tween.PlayForward();
	}
}
