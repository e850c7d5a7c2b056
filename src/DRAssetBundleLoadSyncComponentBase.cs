/*
 * Loads a texture asset bundle into the observed UITexture, skipping the load when the requested
 * image id matches the last one loaded. Load records the id and picks the bundle type and data,
 * using the gacha tutorial table before the tutorial is finished. It then starts the load with
 * OnComplete as the callback. If OnComplete has not run by the time the load call returns, the
 * loading position is applied. OnComplete then applies the completion position and resizes the
 * widget to the texture's pixel size.
 */
using UnityEngine;

/// <summary>
/// containerオブジェクトがnullか表示したいテクスチャと不一致だった場合、追加でテクスチャの読み込みを行う
/// 表示しないときMaterialを剥がすのはrefContentの責務
/// </summary>
public class DRAssetBundleLoadSyncComponentBase : DRObserverSyncComponentBase<UITexture>
{
    [SerializeField]
    private bool isFixedTransform = true;

    [SerializeField]
    private bool cachedTexture = true;

    [SerializeField]
    private bool IsFixedTransformScale = false;

    [SerializeField]
    private Transform refLoadingPosition;

    [SerializeField]
    private Transform refCompletePosition;

    /// <summary>
    /// Reset at the start of every Load and set by OnComplete, so a load that completes before
    /// AsyncLoadAssetBundle returns skips the loading-position step.
    /// </summary>
    private bool isComplete = false;

    /// <summary>
    /// imageId = id2
    /// 
    /// if id(previous value) == id2(current value)
    ///     No need change.
    /// else
    ///     need changed.
    ///     
    /// </summary>
    private long imageId = -1;

    protected void Load(DRConstant.DetailedAssetBundleType type, object data, long imageId)
    {
        isComplete = false;

        // With caching off, the remembered id is cleared so a repeated id is loaded again instead
        // of skipped; only a call passing -1 itself still returns early.
        if(!cachedTexture)
        {
            this.imageId = -1;
        }

        // Example: Load(..., 42) twice with caching on; the second call returns here without
        // loading, leaving isComplete false.
        if(this.imageId == imageId)
        {
            return;   
        }

        this.imageId = imageId;

        DRConstant.DetailedAssetBundleType localType;
        object localData;

        // Only the rare-image type is redirected before the tutorial ends: the type stays the same
        // and the caller's data is replaced by the tutorial gacha table.
        if(!DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial && type == DRConstant.DetailedAssetBundleType.TexGachaRareImage)
        {
             localType = DRConstant.DetailedAssetBundleType.TexGachaRareImage;
             localData = DRData.DRDataManager.Instance.EconomyManager.GachaTutorialTable;
        }
        else
        {
            localType = type;
            localData = data;
        }

        DRUtility.AsyncLoadAssetBundle(localType, localData, refContent, OnComplete, false);

        // Still false means OnComplete has not yet fired, so the widget sits at the loading
        // position until the callback moves it.
        if(!isComplete)
        {
            SyncLocalPosition(refLoadingPosition);
            SyncLocalScale(); // 念のため
        }
    }

    private void OnComplete()
    {
        isComplete = true;
        SyncLocalPosition(refCompletePosition);
        SyncLocalScale();
    }

    private void SyncLocalPosition(Transform posObject)
    {
        // Position syncing is on only with isFixedTransform, and then refLoadingPosition and
        // refCompletePosition must be assigned.
        if(!isFixedTransform)
        {
            return;
        }

        refContent.transform.localPosition = posObject.localPosition;
    }

    private void SyncLocalScale()
    {
        // Resizing needs isFixedTransform on and IsFixedTransformScale off; a 256x128 texture
        // makes the widget 256x128.
        if(!isFixedTransform || IsFixedTransformScale)
        {
            return;
        }

        if(refContent.mainTexture == null)
        {
            return;
        }

        refContent.SetDimensions(refContent.mainTexture.width, refContent.mainTexture.height);
    }
}
