using UnityEngine;

/// <summary>
/// シーンのルート(<シーン名>Root)に付ける、シーン遷移時の扱いの設定
/// </summary>
public class DRSceneRootComp : MonoBehaviour
{
	/// <summary>このシーンから出る時にキャッシュするか(false なら破棄)</summary>
	public bool IsSceneCache = false;
	/// <summary>このシーンに入った時にキャッシュを全て破棄するか</summary>
	public bool IsAllCacheDestroy = false;
	/// <summary>このシーンに入った時にアセットバンドルのテクスチャを解放するか</summary>
	public bool IsDisposeAssetBundleTexture = false;
	/// <summary>このシーンに入った時にアセットバンドルのプレハブを解放するか</summary>
	public bool IsDisposeAssetBundlePrefab = false;
	/// <summary>このシーンに入った時に使われていないアセットを解放するか</summary>
	public bool IsUnloadAssets = false;
}
