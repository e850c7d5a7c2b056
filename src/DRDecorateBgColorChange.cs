/*
 * Tints the background: on its first trigger it copies its TweenColor onto three background
 * objects, then ends itself once its own tween stops.
 */
using UnityEngine;

[RequireComponent(typeof(TweenColor))]
public class DRDecorateBgColorChange : DRDecorateSimpleUpdate
{
	TweenColor	TwColor;
	bool IsPlay;
	Color[] DefaultColor;

	void Awake()
	{
		TwColor = GetComponent<TweenColor>();
		// Reset and disabled so the tween does not start on its own before the first LatterAction.
		TwColor.ResetToBeginning();
		TwColor.enabled = false;
	}

	protected override void LatterAction()
	{
		if (IsPlay) {
			if (!TwColor.enabled) {
				End();
			}
		} else {
			for (int i = 0; i < 3; i++) {
				DRDecorateBgColorChangeCtrl ctrl = DRBGCtrl.Inst.GetBgObject(i).AddComponent<DRDecorateBgColorChangeCtrl>();
				ctrl.Play(TwColor);
			}
			TwColor.Play(true);
			IsPlay = true;
		}
	}
}
