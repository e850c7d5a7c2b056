/*
 * Shows the current wave's start text when triggered, and ends itself once the label is switched
 * off again.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class DRDecorateDemoLabel : DRDecorateSimpleUpdate
{
	UILabel Label;
	bool IsPlay;

	void Awake()
	{
		Label = GetComponent<UILabel>();
		Label.enabled = false;
		Label.text = DRPhaseManager.Inst.NowWaveData.StartRenditionText;
	}

	protected override void LatterAction()
	{
		if (IsPlay) {
			if (!Label.enabled) {
				End();
			}
		} else {
			IsPlay = true;
			Label.enabled = true;
		}
	}
}
