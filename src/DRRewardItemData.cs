/*
 * Loads the item icon for one reward asynchronously from an asset bundle into
 * RefGetItemIconTexture.
 */
using static DRConstant;
using DRData;
using UnityEngine;

public class DRRewardItemData : MonoBehaviour {

    public UITexture RefGetItemIconTexture;

    public void SettingRewardItemData(DRReward rewardData, UIPanel panel, int nowLine, float startWidth, float startHeight) {

        DRUtility.AsyncLoadAssetBundle(DetailedAssetBundleType.TexItem, rewardData, RefGetItemIconTexture);
    }
}
