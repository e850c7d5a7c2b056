/*
 * Shows the name of the first non-null controller in the group, or an empty label when there is
 * none.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRIntroductionWaveUIEnemyNameSyncComp : DRIntroductionWaveUISyncCompBase<UILabel>
{
	protected override void OnIntroductionWaveSync(List<DREnemyCtrlBase> ctrls)
	{
		base.OnIntroductionWaveSync(ctrls);

		string nameStr = string.Empty;

		foreach (var curr in ctrls)
		{
			if (curr != null)
			{
				nameStr = curr.EnemyUnitData.Name;
				break;
			}
		}

		RefContent.text = nameStr;
	}
}
