/*
 * Loads the featured unit's rare blurb texture into the widget asynchronously.
 */
using UnityEngine;

public class DRGachaFeaturedUnitTextAssetBundleSetter : DRObserverSyncComponentBase<UITexture>
{
	private readonly Vector3 LoadingScale = new Vector3(128, 128, 1);
	private readonly Vector3 CompleteScale = new Vector3(400, 200, 1);

	//ガチャカテゴリ
	private void OnModifiedGachaFeaturedUnitData(DRData.DRDataGachaFeaturedUnit data)
	{
		// Sets the 128x128 loading size first, so the widget keeps it until the load finishes.
		refContent.SetDimensions(Mathf.RoundToInt(LoadingScale.x), Mathf.RoundToInt(LoadingScale.y));
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexGachaRareBlurb, data, refContent, OnComplete);
	}

	private void OnComplete()
	{
		// The completion callback switches the widget to the 400x200 final size.
		refContent.SetDimensions(Mathf.RoundToInt(CompleteScale.x), Mathf.RoundToInt(CompleteScale.y));
	}
}
