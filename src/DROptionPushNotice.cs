/*
 * Keeps a pair of on/off buttons visually exclusive: clicking one tints its label and button
 * toward its hover colour and the other toward its disabled colour, and Start applies the on state
 * at once. The button GameObjects must both carry a UIButton, or the click changes nothing; each
 * label is found as a child named Label.
 */
using UnityEngine;

public class DROptionPushNotice : MonoBehaviour
{
	private void Start()
	{
		// Shows the on button as selected when the object starts.
		this.OnClickOnButton();
	}

	public void OnClickOnButton()
	{
		UIButton offButton = this.GetButton(this.RefPushNoticeOffButton);
		UIButton onButton = this.GetButton(this.RefPushNoticeOnButton);
		// Unity object truth test: skips all tinting if either UIButton component is missing.
		if (offButton && onButton)
		{
			this.GetUILabel(this.RefPushNoticeOnButton).color = onButton.hover;
			TweenColor.Begin(onButton.gameObject, onButton.duration, onButton.hover);
			this.GetUILabel(this.RefPushNoticeOffButton).color = offButton.disabledColor;
			TweenColor.Begin(offButton.gameObject, offButton.duration, offButton.disabledColor);
		}
	}

	public void OnClickOffButton()
	{
		UIButton offButton = this.GetButton(this.RefPushNoticeOffButton);
		UIButton onButton = this.GetButton(this.RefPushNoticeOnButton);
		if (offButton && onButton)
		{
			this.GetUILabel(this.RefPushNoticeOffButton).color = offButton.hover;
			TweenColor.Begin(this.RefPushNoticeOffButton, offButton.duration, offButton.hover);
			this.GetUILabel(this.RefPushNoticeOnButton).color = onButton.disabledColor;
			TweenColor.Begin(this.RefPushNoticeOnButton, onButton.duration, onButton.disabledColor);
		}
	}

	private UIButton GetButton(GameObject go)
	{
		return go.transform.GetComponent<UIButton>();
	}

	private UILabel GetUILabel(GameObject go)
	{
		UILabel result = null;
		// Returns null when there is no direct child named Label.
		Transform labelTransform = go.transform.Find("Label");
		if (labelTransform)
		{
			result = labelTransform.GetComponent<UILabel>();
		}
		return result;
	}

	public GameObject RefPushNoticeOnButton;

	public GameObject RefPushNoticeOffButton;
}
