/*
 * Wraps a pooled tween object whose child UILabel shows a number, and each Play restores the
 * label's original color before running the base tweens.
 */
using UnityEngine;

public class DRRecycleChargeSkillLabel : DRRecycleTweenObject
{
	public DRRecycleChargeSkillLabel(GameObject obj, bool isActive)
		: base(obj, true)
	{
		Label = obj.transform.GetComponentInChildren<UILabel>();
		DefaultColor = Label.color;
		// The base constructor always activates the object, so it is switched back off here when
		// isActive is false.
		if (Obj.activeSelf != isActive)
			Obj.SetActive(isActive);
	}

	public UILabel Label { get; private set; }
	
	private Color DefaultColor = Color.white;

	public void Play(int value, bool foward = true)
	{
		Label.text = value.ToString();
		Label.color = DefaultColor;
		base.Play(foward);
	}

	public override void Destroy()
	{
		Label = null;
		base.Destroy();
	}
}
