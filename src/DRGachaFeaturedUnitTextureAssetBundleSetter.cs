/// <summary>
/// Asynchronously loads the featured unit's rare recommendation texture into the widget, passing
/// OnComplete as the completion callback.
/// </summary>
public class DRGachaFeaturedUnitTextureAssetBundleSetter : DRObserverSyncComponentBase<UITexture>
{
	private const int OldTextureHeight = 440;

	//ガチャカテゴリ
	private void OnModifiedGachaFeaturedUnitData(DRData.DRDataGachaFeaturedUnit data)
	{
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexGachaRareRecommend, data, refContent, OnComplete);
	}

	private void OnComplete()
	{
		if (refContent.mainTexture == null)
		{
			return;
		}

		if (refContent.mainTexture.height == OldTextureHeight)
		{
			return;
		}
	}
}
