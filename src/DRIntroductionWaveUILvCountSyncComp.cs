/*
 * Shows the first non-null enemy's level as "Lv. " plus the number, leaving just "Lv. " when there
 * is none.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRIntroductionWaveUILvCountSyncComp : DRIntroductionWaveUISyncCompBase<UILabel>
{
	protected override void OnIntroductionWaveSync(List<DREnemyCtrlBase> ctrls)
	{
		base.OnIntroductionWaveSync(ctrls);

		string lvStr = string.Empty;

		foreach (var curr in ctrls)
		{
			if (curr != null)
			{
				lvStr = curr.EnemyBattleInfo.Level.ToString();
				break;
			}
		}

		RefContent.text = "Lv. " + lvStr;
	}
}
