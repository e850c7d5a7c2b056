/// <summary>
/// Item entries hide the texture and stop; other entries reactivate it. Their image loads
/// asynchronously from the soul fragment or ring exchange bundle, depending on which single reward
/// data is set. With both or neither set, nothing loads.
/// </summary>
public class DRExchangeRewardsTextureSetter : DRObserverSyncComponentBase<UITexture>
{
	//交換物
	private void OnModifiedExchangeData(DRGachaTopExchangeDataListCreator.ExchangeData content)
	{
		if (content.ExchangeType == DRData.EExchangeType.Item)
		{
			if (refContent.gameObject.activeSelf)
			{
				refContent.gameObject.SetActive(false);
			}
			return;
		}
		else if (refContent.gameObject.activeSelf == false)
		{
			refContent.gameObject.SetActive(true);
		}

		if (content.FragmentSoulData != null && content.RingData == null)
		{
			DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexGachaFragmentSoulExchangeImage, content.FragmentSoulData, refContent);
		}
		else if (content.FragmentSoulData == null && content.RingData != null)
		{
			DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexGachaRingExchangeImage, content.RingData, refContent);
		}
	}
}
