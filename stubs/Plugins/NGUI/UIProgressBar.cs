// Stands in for the NGUI plug-in: UIProgressBar, UISlider and UIScrollBar (a value from 0 to 1 that calls onChange when it changes).
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public delegate void OnDragFinished();

	static public UIProgressBar current;

	public OnDragFinished onDragFinished;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected UIWidget mBG;
	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected float mValue = 1f;
	public int numberOfSteps = 0;

	public UIWidget backgroundWidget { get { return mBG; } set { mBG = value; } }
	public UIWidget foregroundWidget { get { return mFG; } set { mFG = value; } }

	/// <summary>The value from 0 to 1 (in steps when numberOfSteps is above 1); a change runs onChange.</summary>
	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set
		{
			float before = this.value;
			mValue = Mathf.Clamp01(value);
			if (before != this.value && current == null)
			{
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = null; }
			}
			ForceUpdate();
		}
	}

	/// <summary>The alpha of the bar's widgets (the background's, else the foreground's).</summary>
	public float alpha
	{
		get
		{
			if (mBG != null) return mBG.alpha;
			return mFG != null ? mFG.alpha : 1f;
		}
		set
		{
			if (mBG != null) mBG.alpha = value;
			if (mFG != null) mFG.alpha = value;
		}
	}

	/// <summary>Brings the foreground up to the value: a filled sprite is filled that far.</summary>
	public virtual void ForceUpdate()
	{
		UIBasicSprite sprite = mFG as UIBasicSprite;
		if (sprite != null && sprite.type == UIBasicSprite.Type.Filled) sprite.fillAmount = value;
	}

	/// <summary>Ends a drag of the bar: calls onDragFinished.</summary>
	protected virtual void OnDragEnd()
	{
		if (onDragFinished != null) onDragFinished();
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
	[SerializeField] protected float mSize = 1f;

	/// <summary>The share of the bar that the thumb covers, from 0 to 1.</summary>
	public float barSize { get { return mSize; } set { mSize = Mathf.Clamp01(value); } }
}
