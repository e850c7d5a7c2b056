/*
 * On/off switch. A click flips IsActive at once and then slides the icon toward the new state's
 * position over SlideTime in a coroutine. The callback given to Initialize hears the new state
 * only after the slide ends. Clicks made during a slide are ignored.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// オン・オフを切り替えるスイッチ
/// 押すとアイコンがスライドし、スライドし終わったら切り替え後の状態を通知する
/// </summary>
public class DRSwitchButton : MonoBehaviour
{
	/// <summary>アイコンのスライドが終わった時に呼ばれる</summary>
	public delegate void SwitchIconSlideDelegate(bool isActive);

	/// <summary>スライドするアイコン</summary>
	public Transform RefSwitchIconTransform;
	/// <summary>オン・オフの時のアイコンの位置</summary>
	public Vector3 OnIconPosition;
	public Vector3 OffIconPosition;
	/// <summary>スライドの時間</summary>
	public float SlideTime = 0.15f;

	/// <summary>オンか</summary>
	public bool IsActive { get; private set; }

	private SwitchIconSlideDelegate OnSlideFinished;
	private bool IsSliding = false;

	/// <summary>
	/// 状態と通知先を設定(アイコンはすぐにその位置に)
	/// </summary>
	public void Initialize(bool isActive, SwitchIconSlideDelegate onSlideFinished)
	{
		// Initialize places the icon without sliding and does not call the callback.
		IsActive = isActive;
		OnSlideFinished = onSlideFinished;
		if (RefSwitchIconTransform != null)
		{
			RefSwitchIconTransform.localPosition = isActive ? OnIconPosition : OffIconPosition;
		}
	}

	/// <summary>押された: 切り替えてスライド</summary>
	void OnClick()
	{
		// Ignoring clicks during a slide keeps IsActive and the icon's destination in step.
		if (IsSliding)
		{
			return;
		}
		IsActive = !IsActive;
		StartCoroutine(SlideIcon());
	}

	private IEnumerator SlideIcon()
	{
		IsSliding = true;
		if (RefSwitchIconTransform != null)
		{
			Vector3 from = RefSwitchIconTransform.localPosition;
			Vector3 to = IsActive ? OnIconPosition : OffIconPosition;
			float elapsed = 0.0f;
			// Progress is elapsed / SlideTime, so with 0.15 s the icon is halfway at 0.075 s. A
			// SlideTime of 0 or less skips the loop and jumps straight to the end.
			while (elapsed < SlideTime)
			{
				RefSwitchIconTransform.localPosition = Vector3.Lerp(from, to, elapsed / SlideTime);
				yield return 0;
				elapsed += Time.deltaTime;
			}
			// The last loop step stops short of 1, so the exact end position is set here.
			RefSwitchIconTransform.localPosition = to;
		}
		// IsSliding is cleared before the callback, so the callback can already accept a new
		// click.
		IsSliding = false;
		if (OnSlideFinished != null)
		{
			OnSlideFinished(IsActive);
		}
	}
}
