/*
 * Starts an asynchronous face-texture load for the first non-null enemy in the group into the
 * UITexture; nothing loads when none is found.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRIntroductionWaveUIIconSyncComp : DRIntroductionWaveUISyncCompBase<UITexture>
{
	protected override void OnIntroductionWaveSync(List<DREnemyCtrlBase> ctrls)
	{
		base.OnIntroductionWaveSync(ctrls);

		foreach (var curr in ctrls)
		{
			if (curr != null)
			{
				DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, curr.EnemyUnitData, RefContent);
				break;
			}
		}
	}
}
