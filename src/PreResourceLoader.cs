/*
 * Preloads the icon texture of the active recommended quest into a serialized UITexture. Load asks
 * the data manager for that quest and, if one exists, starts a coroutine that requests the asset
 * bundle again each frame until the icon's texture is set. The loading flag set by the coroutine
 * is cleared by the load callback.
 */
using System.Collections;
using UnityEngine;
using static DRConstant;
using DRData;

public class PreResourceLoader : MonoBehaviour {
    [SerializeField] private UITexture _icon;

    private bool _isLoadingIcon;
    private DRDataRecommendQuest _recommendQuest;

    #region シングルトン
    private static PreResourceLoader _preResourceLoader = null;
    /// <summary>
    /// Finds the scene object named PreResourceLoader on first use and caches its component; logs a
    /// warning and returns null if none is found.
    /// </summary>
    public static PreResourceLoader Inst
    {
        get
        {
            if (_preResourceLoader == null)
            {
                GameObject go = GameObject.Find("PreResourceLoader");
                if (go != null )
                {
                    _preResourceLoader = go.GetComponent<PreResourceLoader>();
                }
            }
            if (_preResourceLoader == null)
            {
                Debug.LogWarning("Could not load PreResourceLoader.");
            }
            return _preResourceLoader;
        }
    }
    #endregion

    public void Load()
    {
        LoadRecommendQuestIcon();
    }

    private void LoadRecommendQuestIcon()
    {
        DRDataRecommendQuest recommendQuest = DRDataManager.Instance.MiscManager.GetActiveRecommendQuest();
        if (recommendQuest == null)
        {
            return;
        }
        _recommendQuest = recommendQuest;
        StartCoroutine(LoadIconTexture());
    }

    private IEnumerator LoadIconTexture()
    {
        _isLoadingIcon = true;
        // Clearing the texture first makes the loop wait for a freshly loaded one.
        _icon.mainTexture = null;
        while (_icon.mainTexture == null)
        {
            DRUtility.AsyncLoadAssetBundle(DetailedAssetBundleType.TexRecommendQuestIcon, _recommendQuest, _icon, OnLoadIconTexture, false);
            yield return 0;
        }
    }

    private void OnLoadIconTexture()
    {
        if (!_isLoadingIcon ) return;

        _isLoadingIcon = false;
    }
}
