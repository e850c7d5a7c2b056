/*
 * Loads the inspector-chosen asset bundle type for each gacha table, keyed by the table ID.
 */
using UnityEngine;

public class DRGachaTableBackgroundAssetBundleSetter : DRAssetBundleLoadSyncComponentBase
{
	//[ガチャカテゴリ]
	[SerializeField]
	private DRConstant.DetailedAssetBundleType type;

	private void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
		Load(type, data, data.ID);
	}
}
