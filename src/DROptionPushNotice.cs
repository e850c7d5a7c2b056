using UnityEngine;

/// <summary>
/// Sets the on/off button look only; nothing here stores the choice.
/// </summary>
public class DROptionPushNotice : MonoBehaviour
{
	private void Start()
	{
		// Starts in the "on" look before any click.
		this.OnClickOnButton();
	}

	public void OnClickOnButton()
	{
		UIButton button = this.GetButton(this.RefPushNoticeOffButton);
		UIButton button2 = this.GetButton(this.RefPushNoticeOnButton);
		// UIButton's bool conversion also rejects destroyed components; if either button lacks one
		// nothing changes.
		if (button && button2)
		{
			// GetUILabel returns null when there is no child named "Label", which would throw
			// here.
			this.GetUILabel(this.RefPushNoticeOnButton).color = button2.hover;
			TweenColor.Begin(button2.gameObject, button2.duration, button2.hover);
			this.GetUILabel(this.RefPushNoticeOffButton).color = button.disabledColor;
			TweenColor.Begin(button.gameObject, button.duration, button.disabledColor);
		}
	}

	public void OnClickOffButton()
	{
		UIButton button = this.GetButton(this.RefPushNoticeOffButton);
		UIButton button2 = this.GetButton(this.RefPushNoticeOnButton);
		if (button && button2)
		{
			this.GetUILabel(this.RefPushNoticeOffButton).color = button.hover;
			TweenColor.Begin(this.RefPushNoticeOffButton, button.duration, button.hover);
			this.GetUILabel(this.RefPushNoticeOnButton).color = button2.disabledColor;
			TweenColor.Begin(this.RefPushNoticeOnButton, button2.duration, button2.disabledColor);
		}
	}

	private UIButton GetButton(GameObject go)
	{
		return go.transform.GetComponent<UIButton>();
	}

	private UILabel GetUILabel(GameObject go)
	{
		UILabel result = null;
		Transform transform = go.transform.Find("Label");
		if (transform)
		{
			result = transform.GetComponent<UILabel>();
		}
		return result;
	}

	public GameObject RefPushNoticeOnButton;

	public GameObject RefPushNoticeOffButton;
}
