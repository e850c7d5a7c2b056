/*
 * Plays a scale tween forward when the scroll bar is pressed and in reverse when its drag ends,
 * listening only while enabled.
 */
using UnityEngine;

public class DRScrollBarManager : MonoBehaviour
{
	public UIScrollBar RefScrollBar = null;

	public TweenScale RefTweenScale = null;

	private void OnEnable()
	{
		RefScrollBar.onDragFinished += OnScrollFinished;
	}

	private void OnDisable()
	{
		RefScrollBar.onDragFinished -= OnScrollFinished;
	}

	public void OnScrollBarPress()
	{
		RefTweenScale.Play(true);
	}

	private void OnScrollFinished()
	{
		RefTweenScale.Play(false);
	}
}
