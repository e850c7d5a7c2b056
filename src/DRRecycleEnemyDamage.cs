/*
 * Pooled damage number that shows the absolute value, using DRConstant.RecoverColor for negative
 * values and the label's original color otherwise, with a given outline color.
 */
using UnityEngine;

public class DRRecycleEnemyDamage : DRRecycleTweenObject
{
	public DRRecycleEnemyDamage(GameObject obj, bool isActive)
		: base(obj, true)
	{
		Label = obj.transform.GetComponentInChildren<UILabel>();
		DefaultColor = Label.color;
		if (Obj.activeSelf != isActive)
			Obj.SetActive(isActive);
	}

	public UILabel Label { get; private set; }
	
	private Color DefaultColor = Color.white;

	public void Play(int damage, Color outLineColor, bool foward = true)
	{
		// For example, -30 shows "30" in RecoverColor, and 30 shows "30" in the original color.
		int value = damage >= 0 ? damage : -damage;
		Label.text = value.ToString();
		Label.color = damage >= 0 ? DefaultColor : DRConstant.RecoverColor;
		Label.effectColor = outLineColor;
		Play(foward);
	}

	public override void Destroy()
	{
		Label = null;
		base.Destroy();
	}

	public void SetLayer(Transform parent, UIPanel outPanel, UIPanel inPanel)
	{
		DRBattleUtility.Inst.SetNGUIObjectLayer(Obj, parent, outPanel, inPanel);
	}
}
