/*
 * Shows how many enemies share the introduced unit as two digits, so 3 becomes "03".
 */
using UnityEngine;
using System.Collections.Generic;

public class DRIntroductionWaveUIEnemyCountSyncComp : DRIntroductionWaveUISyncCompBase<UILabel>
{
	protected override void OnIntroductionWaveSync(List<DREnemyCtrlBase> ctrls)
	{
		base.OnIntroductionWaveSync(ctrls);

		RefContent.text = ctrls.Count.ToString("D2");
	}
}
