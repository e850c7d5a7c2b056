/*
 * Turns NGUI press and drag events on this object into swipe notifications. It sets the static
 * current before each notification so handlers can read that trigger's total.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// コライダー上のスワイプを検出して、開始・スワイプ中・左右の終了を通知する。
/// 通知の間は current が通知元、total がスワイプ開始からの移動量
/// </summary>
public class SwipeTrigger : MonoBehaviour
{
	/// <summary>通知中のトリガー</summary>
	public static SwipeTrigger current;

	/// <summary>スワイプ開始からの移動量</summary>
	public Vector2 total;

	public List<EventDelegate> onSwipeStart = new List<EventDelegate>();
	public List<EventDelegate> onSwiping = new List<EventDelegate>();
	public List<EventDelegate> onSwipeLeft = new List<EventDelegate>();
	public List<EventDelegate> onSwipeRight = new List<EventDelegate>();

	/// <summary>押した時にスワイプを開始し、離した時に移動方向で左右を通知する（NGUI のイベント）</summary>
	void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			// The total is reset on each press, so it measures only the current swipe.
			total = Vector2.zero;
			Notify(onSwipeStart);
		}
		else
		{
			// The direction comes from total.x alone: a negative value notifies left, and zero or
			// positive notifies right.
			Notify(total.x < 0f ? onSwipeLeft : onSwipeRight);
		}
	}

	/// <summary>ドラッグの移動量を足していく（NGUI のイベント）</summary>
	void OnDrag(Vector2 delta)
	{
		total += delta;
		Notify(onSwiping);
	}

	private void Notify(List<EventDelegate> list)
	{
		current = this;
		EventDelegate.Execute(list);
	}
}
