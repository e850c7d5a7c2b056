using UnityEngine;

/// <summary>
/// Tween the bar (scroll bar, progress bar, slider, etc) value.
/// </summary>

[RequireComponent(typeof(UISlider))]
public class TweenSlider : UITweener
{
	[Range(0f, 1f)] public float from = 0f;
	[Range(0f, 1f)] public float to = 1f;
	
	UISlider _slider;
	public UISlider slider { get { return _slider; } private set { _slider = value; } }

	///
	/// Tween's current value.
	///
	public float value { get { return _slider.value; } set { _slider.value = value; } }
	
	///
	/// Tween the value.
	///
	
	protected override void OnUpdate (float factor, bool isFinished)
	{
		if (slider == null) {
			slider = GetComponent<UISlider>();
		}
		// This is a linear blend where factor 0 gives from and factor 1 gives to. For example,
		// from 0.2, to 1 and factor 0.5 yield 0.6.
		slider.value = from * (1f - factor) + to * factor;
	}
	
	///
	/// Start the tweening operation.
	///

	static public TweenSlider Begin (GameObject go, float duration, float value)
	{
		TweenSlider comp = UITweener.Begin<TweenSlider>(go, duration);
		comp.from = comp.value;
		comp.to = value;
		
		// A zero or negative duration jumps straight to the target and disables the tween.
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}

	void Awake()
	{
		slider = GetComponent<UISlider>();
	}
}
