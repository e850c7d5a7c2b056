// Stands in for the NGUI plug-in: UIButtonColor, UIButton and UIButtonMessage (what a click on a button calls).
using System.Collections.Generic;
using UnityEngine;

/// <summary>Colours the target widget by the button's state: normal, hover, pressed or disabled.</summary>
public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;

	protected Color mDefaultColor;
	protected bool mInitDone = false;
	protected State mState = State.Normal;

	UIWidget targetWidget
	{
		get
		{
			GameObject go = tweenTarget != null ? tweenTarget : gameObject;
			return go != null ? go.GetComponent<UIWidget>() : null;
		}
	}

	void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		UIWidget w = targetWidget;
		mDefaultColor = w != null ? w.color : Color.white;
	}

	/// <summary>Sets the state and gives the target widget the colour of that state at once.</summary>
	public virtual void SetState(State state)
	{
		Init();
		mState = state;
		UIWidget w = targetWidget;
		if (w == null) return;
		switch (state)
		{
			case State.Hover: w.color = hover; break;
			case State.Pressed: w.color = pressed; break;
			case State.Disabled: w.color = disabledColor; break;
			default: w.color = mDefaultColor; break;
		}
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (enabled) SetState(isPressed ? State.Pressed : State.Normal);
	}
}

/// <summary>A button: when clicked while enabled it runs its onClick delegates.</summary>
public class UIButton : UIButtonColor
{
	static public UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] bool mIsEnabled = true;

	/// <summary>Whether the button reacts to clicks; a disabled button shows its disabled colour.</summary>
	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set
		{
			if (mIsEnabled == value) return;
			mIsEnabled = value;
			SetState(value ? State.Normal : State.Disabled);
		}
	}

	protected override void OnPress(bool isPressed)
	{
		if (isEnabled) base.OnPress(isPressed);
	}

	/// <summary>What the camera sends on a click: runs the onClick delegates.</summary>
	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

/// <summary>On its trigger, sends a message by name to its target (its own object when none is set).</summary>
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	protected virtual void OnHover(bool isOver)
	{
		if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Send();
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	protected virtual void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	protected virtual void OnDoubleClick()
	{
		if (enabled && trigger == Trigger.OnDoubleClick) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject go = target != null ? target : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
