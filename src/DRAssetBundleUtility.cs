/*
 * Loads textures, prefabs, animation-name settings and animation clips through SysGame.Bundle.
 * Each call returns an object at once: a material, an empty parent GameObject, a ScriptableObject
 * or a clip holder. That object is filled later, when the bundle reports isDone, and a texture
 * target can show a placeholder until then. Each request is a LoadData keyed by its path without
 * the platform prefix, and it moves through shared collections: downloading, loading, loaded, and
 * a wait list for repeats of a path still loading. The FirstLoadCheck coroutine moves finished
 * loads into the loaded dictionary, and LoadedDataCheck then serves waiting requests from it, so
 * the second depends on the first. Texture requests for one path, other than model textures, share
 * one LoadTextureData, and the reduction dictionaries record which request each UITexture or
 * material belongs to.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;






/// <summary>
/// アセットバンドルをロードし、完了時にメソッドを呼び出す
/// </summary>
public class DRAssetBundleUtility : MonoBehaviour
{
    /// <summary>ローディング用テクスチャ</summary>
    private Texture2D LoadingFullTex;
    /// <summary>
    /// Placeholder textures are loaded once in Awake and handed out by SelectLoadingTexture while
    /// the real texture is not yet available.
    /// </summary>
    private Texture2D LoadingFaceTex;
    private Texture2D LoadingSkillTex;
    private Texture2D LoadingGachaTicketTex;
    private Texture2D LoadingGachaRareHeaderTex;
    private Texture2D LoadingGachaRecommendTex;
    private Texture2D LoadingGachaListTex;
    private Texture2D LoadingNaviTex;
    private Texture2D LoadingBannerTex;
    private Texture2D LoadingAdBannerTex;
    private Texture2D LoadingQuestGroupTex;

    /// <summary>インスタンス</summary>
    private static DRAssetBundleUtility _Instance = null;
    /// <summary>インスタンス（フィールド外で小文字で始まる参照を充てない為に作成）</summary>
    public static DRAssetBundleUtility Instance { get { if (_Instance == null) { var otherObjects = GameObject.Find("_OtherObjects"); if (otherObjects == null) { otherObjects = new GameObject("_OtherObjects"); } _Instance = otherObjects.AddComponent<DRAssetBundleUtility>(); } return _Instance; } }

    /// <summary>シェーダー</summary>
    private Shader _materialShader = Shader.Find("Unlit/Transparent Colored");
    /// <summary>シェーダー（フィールド外で小文字で始まる参照を充てない為に作成）</summary>
    public Shader MaterialShader { get { return _materialShader; } }

    /// <summary>ロード待ちリスト（現在ロード中は待つ）</summary>
    private List<LoadData> LoadingWaitDataList = new List<LoadData>();    
    /// <summary>ダウンロード中リスト</summary>
    private Dictionary<string, LoadData> NowDownloadingDataDictionary = new Dictionary<string, LoadData>();
    /// <summary>ロード中リスト</summary>
    private Dictionary<string, LoadData> NowLoadingDataDictionary = new Dictionary<string, LoadData>();
    /// <summary>ロード済みリスト</summary>
    private Dictionary<string, LoadData> LoadedDataDictionary = new Dictionary<string, LoadData>();


    /// <summary>パス管理用のstring builder</summary>
    private StringBuilder _tmpStrBuilder = new StringBuilder();

    /// <summary>
    /// 削減用のMaterialとロード情報
    /// </summary>
    private Dictionary<Material, LoadDataMaterialForReduction> LoadedOrLoadingMaterialDictionary = new Dictionary<Material, LoadDataMaterialForReduction>();

    /// <summary>
    /// 削減用のUITextureとロード情報
    /// </summary>
    private Dictionary<UITexture, LoadDataTextureForReduction> LoadedOrLoadingUITexDictionary = new Dictionary<UITexture, LoadDataTextureForReduction>();

    /// <summary>
    /// LoadData情報
    /// </summary>
    public class LoadData
    {
        /// <summary>大カテゴリ</summary>
        public DRConstant.RoughAssetBundleType RoughType;
        /// <summary>小カテゴリ</summary>
        public DRConstant.DetailedAssetBundleType DetailedType;
        /// <summary>ロード先パス</summary>
        public StringBuilder Path;
        /// <summary>優先度</summary>
        public bool IsPriority;
        /// <summary>バンドル</summary>
        public A_BundleFile Bundle;
        /// <summary>ロード済みフラグ</summary>
        public bool IsLoaded;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LoadData(DRConstant.RoughAssetBundleType roughType, DRConstant.DetailedAssetBundleType detailedType,
            StringBuilder path, bool isPriority, A_BundleFile bundle, bool isLoaded = false)
        {
            // RoughType must match the subclass, because TryLoad, ApplyObject and GetRespons pick
            // a branch by it and then cast to that subclass. IsPriority is passed on to
            // SysGame.Bundle. Bundle is the object whose isDone decides when the request counts as
            // loaded.
            RoughType = roughType;
            DetailedType = detailedType;
            IsPriority = isPriority;
            Bundle = bundle;
            IsLoaded = isLoaded;

            // The path is copied into a builder of its own. Callers often pass the shared
            // _tmpStrBuilder, which is cleared and refilled on the next call, and the copy keeps
            // this request's key and later lookups unchanged.
            Path = new StringBuilder();
            Path.Append(path);
        }

        /// <summary>
        /// ロード済みのアセットバンドルをコピーする
        /// </summary>
        /// <param name="loadData"></param>
        public void CopyLoadData(LoadData loadData)
        {
            // Only the finished bundle and its flag are taken from the cached request. This
            // request keeps its own targets, dummy objects and callbacks, so ApplyObject then
            // fills them from a bundle that was loaded once. For a shared texture request, the
            // source and the receiver can be the same object.
            Bundle = loadData.Bundle;
            IsLoaded = loadData.IsLoaded;
        }
    }
    /// <summary>
    /// ロードテクスチャ　情報
    /// </summary>
    public class LoadTextureData : LoadData
    {
        /// <summary>反映先マテリアル</summary>
        public List<Material> RetMaterialList;
        /// <summary>反映先UITexture</summary>
        public List<UITexture> RetUITexList;
        /// <summary>リスト</summary>
        public List<System.Action> OnLoadedCallBackList;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LoadTextureData(DRConstant.RoughAssetBundleType roughType, DRConstant.DetailedAssetBundleType detailedType,
            StringBuilder path, bool isPriority, A_BundleFile bundle, UITexture retUITex, Material retMaterial, System.Action onLoadedCallBack = null)
            : base(roughType, detailedType, path, isPriority, bundle)
        {
            // One texture request can feed several UITextures and materials and run several
            // callbacks, because CreateLoadTextureData appends to these lists when a later call
            // asks for the same path. Null arguments leave a list empty rather than holding null.
            RetUITexList = new List<UITexture>();
            if (retUITex != null)
            {
                RetUITexList.Add(retUITex);
            }
            RetMaterialList = new List<Material>();
            if (retMaterial != null)
            {
                RetMaterialList.Add(retMaterial);
            }
            OnLoadedCallBackList = new List<System.Action>();
            if (onLoadedCallBack!=null)
            {
                OnLoadedCallBackList.Add(onLoadedCallBack);
            }
        }
    }
    /// <summary>
    /// プレハブ　情報
    /// </summary>
    public class LoadPrefabData : LoadData
    {
        /// <summary>ダミー</summary>
        public GameObject DummyParentObj;
        /// <summary>ダミー</summary>
        public GameObject RetObj;
        /// <summary>ダミー</summary>
        public Transform ParentForPref;
        /// <summary>リスト</summary>
        public List<System.Action<GameObject>> OnLoadedCallBackList;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LoadPrefabData(DRConstant.RoughAssetBundleType roughType, DRConstant.DetailedAssetBundleType detailedType,
            StringBuilder path, bool isPriority, A_BundleFile bundle, GameObject dummyParentObj, Transform parentForPref, System.Action<GameObject> onLoadedCallBack = null)
            : base(roughType, detailedType, path, isPriority, bundle)
        {
            // DummyParentObj is what LoadPrefab returns at once. The prefab is instantiated under
            // it later and stored in RetObj, which stays null until then.
            DummyParentObj = dummyParentObj;
            ParentForPref = parentForPref;

            OnLoadedCallBackList = new List<System.Action<GameObject>>();
            if (onLoadedCallBack != null)
            {
                OnLoadedCallBackList.Add(onLoadedCallBack);
            }
        }
    }
    /// <summary>
    /// アニメーションクリップ　情報
    /// </summary>
    public class LoadAnimationClipData : LoadData
    {
        /// <summary>ダミー</summary>
        public LoadingAnimClip RetObj;
        /// <summary>リスト</summary>
        public List<System.Action> OnLoadedCallBackList;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LoadAnimationClipData(DRConstant.RoughAssetBundleType roughType, DRConstant.DetailedAssetBundleType detailedType,
            StringBuilder path, bool isPriority, A_BundleFile bundle, LoadingAnimClip retObj, System.Action onLoadedCallBack = null)
            : base(roughType, detailedType, path, isPriority, bundle)
        {
            // RetObj is returned to the caller immediately, and ApplyObject assigns its Clip once
            // the bundle is done.
            RetObj = retObj;

            OnLoadedCallBackList = new List<System.Action>();
            if (onLoadedCallBack != null)
            {
                OnLoadedCallBackList.Add(onLoadedCallBack);
            }
        }
    }
    /// <summary>
    /// アニメーション名リスト　情報
    /// </summary>
    public class LoadAnimationNameSettingData : LoadData
    {
        /// <summary>ダミー</summary>
        public DRAnimationNameSetting RetObj;
        /// <summary>リスト</summary>
        public List<System.Action> OnLoadedCallBackList;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LoadAnimationNameSettingData(DRConstant.RoughAssetBundleType roughType, DRConstant.DetailedAssetBundleType detailedType,
            StringBuilder path, bool isPriority, A_BundleFile bundle, DRAnimationNameSetting retObj, System.Action onLoadedCallBack = null)
            : base(roughType, detailedType, path, isPriority, bundle)
        {
            // RetObj is a ScriptableObject created empty by CreateLoadAnimationNameSettingData.
            // ApplyObject later copies the loaded AnimationNames into it, so the reference the
            // caller got at once sees the result.
            RetObj = retObj;

            OnLoadedCallBackList = new List<System.Action>();
            if (onLoadedCallBack != null)
            {
                OnLoadedCallBackList.Add(onLoadedCallBack);
            }
        }
    }

    /// <summary>
    /// 削減用ロード情報
    /// </summary>
    public class LoadDataForReduction
    {
        /// <summary>ロード情報</summary>
        public LoadTextureData LoadData;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LoadDataForReduction(LoadTextureData loadData)
        {
            // Links a UITexture or material back to the shared texture request whose list it is
            // in. A later request for the same target can then take it out of the old list, and
            // DisposeAllTexture can clear its texture.
            this.LoadData = loadData;
        }
    }
    /// <summary>
    /// 削減用UITextureロード情報
    /// </summary>
    public class LoadDataTextureForReduction : LoadDataForReduction
    {
        /// <summary>反映先UITexture</summary>
        public UITexture RetTexture;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LoadDataTextureForReduction(LoadTextureData loadData, UITexture retTexture)
            : base(loadData)
        {
            // This is the UITexture whose mainTexture DisposeAllTexture sets to null.
            RetTexture = retTexture;
        }
    }
    /// <summary>
    /// 削減用マテリアルロード情報
    /// </summary>
    public class LoadDataMaterialForReduction : LoadDataForReduction
    {
        /// <summary>反映先マテリアル</summary>
        public Material RetMaterial;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LoadDataMaterialForReduction(LoadTextureData loadData, Material retMaterial)
            : base(loadData)
        {
            // This is the material whose mainTexture DisposeAllTexture sets to null.
            RetMaterial = retMaterial;
        }
    }

    /// <summary>
    /// ロード状態
    /// </summary>
    public enum LoadState
    {
        /// <summary>初回ロード</summary>
        FirstLoad,
        /// <summary>ロード中(初回ロード後、かつロード未完了)</summary>
        Loading,
        /// <summary>ロード済み</summary>
        Loaded,
    }





    //===========================================================================================
    /// <summary>
    /// Awake
    /// </summary>
    void Awake() 
    {
        // Placeholders come from Resources rather than from bundles, so they are available before
        // any download. Each result is cast with as, which gives null when the asset is missing or
        // is not a Texture2D.
        LoadingFullTex = Resources.Load("UI/Loading/Loading_Big") as Texture2D;
        LoadingFaceTex = Resources.Load("UI/Loading/Loading_Icon") as Texture2D;
        LoadingSkillTex = Resources.Load("UI/Loading/Loading_Bnr") as Texture2D;
        LoadingGachaTicketTex = Resources.Load("UI/Loading/Loading_Gacha_TicketIllust") as Texture2D;
        LoadingGachaRareHeaderTex = Resources.Load("UI/Loading/Loading_Rare_Header") as Texture2D;
        LoadingGachaRecommendTex = Resources.Load("UI/Loading/Loading_Rare_Select") as Texture2D;
        LoadingGachaListTex = Resources.Load("UI/Loading/Loading_Rare_button") as Texture2D;
        LoadingNaviTex = Resources.Load("UI/Loading/Loading_Cmn_NaviIcon") as Texture2D;
        // The banner placeholder and the skill placeholder load the same resource path, so they
        // show the same image.
        LoadingBannerTex = Resources.Load("UI/Loading/Loading_Bnr") as Texture2D;
        LoadingAdBannerTex = Resources.Load("UI/Loading/Loading_Advertisement") as Texture2D;
        LoadingQuestGroupTex = Resources.Load("UI/Loading/Loading_Quest_AreaIcon") as Texture2D;
    }


    /// <summary>
    /// アセットバンドルロード処理
    /// </summary>
    private Object Load(LoadData loadData, LoadState loadStateType)
    {
        // Dispatches on the state the caller worked out from the dictionaries. A first load starts
        // the bundle load and registers the request for polling. A repeat of a path that is still
        // loading waits for it. A loaded path is applied at once. In every branch the caller gets
        // GetRespons's object back immediately, usually before it is filled.
        switch (loadStateType)
        {
            case LoadState.FirstLoad:
                // 初回ロードの場合
                TryLoad(loadData);
                // For textures, IgnoreLoad is true when the path is already in
                // NowLoadingDataDictionary, which keeps Dictionary.Add from throwing on the
                // duplicate key. Other types rely on their Create methods choosing FirstLoad only
                // when the path is in neither dictionary.
                if (IgnoreLoad(loadData) == false)
                {
                    NowLoadingDataDictionary.Add(loadData.Path.ToString(), loadData);
                    // The flag keeps a single FirstLoadCheck running. It drops when that coroutine
                    // finds the dictionary empty, so a request that arrives afterwards starts a
                    // new one.
                    if (IsFirstLoadCheckCoroutine == false)
                    {
                        StartCoroutine(FirstLoadCheck());
                    }
                }
                break;
            case LoadState.Loading:
                // ロード中の場合
                LoadingWaitDataList.Add(loadData);
                // The flag keeps a single LoadedDataCheck running. It is reset when the wait list
                // empties, so a later waiting request starts a new one.
                if (IsLoadedCheckCoroutine == false)
                {
                    StartCoroutine(LoadedDataCheck());
                }
                break;
            case LoadState.Loaded:
                // ロード済みの場合
                LoadData resultLoadData = null;
                // The cached entry is looked up by path. If it has been removed meanwhile, for
                // example by a dispose, the request keeps its own bundle object and ApplyObject
                // works with that.
                if (LoadedDataDictionary.TryGetValue(loadData.Path.ToString(), out resultLoadData))
                {
                    loadData.CopyLoadData(resultLoadData);
                }
                ApplyObject(loadData);
                break;
        }

        // For textures this is the last material in the request's list, which is the one
        // CreateLoadTextureData just appended when a material target was given.
        return GetRespons(loadData);
    }


    /// <summary>
    /// ロード試行
    /// </summary>
    /// <param name="data"></param>
    private void TryLoad(LoadData data)
    {
        // Starts the bundle load for the request's category through SysGame.Bundle. Any other
        // RoughType starts nothing.
        switch (data.RoughType)
        {
            case DRConstant.RoughAssetBundleType.Texture:
                TryLoadTexture((data as LoadTextureData));
                break;
            case DRConstant.RoughAssetBundleType.Prefab:
                TryLoadPrefab((data as LoadPrefabData));
                break;
            case DRConstant.RoughAssetBundleType.ScriptableObject:
                TryLoadAnimationNameSetting((data as LoadAnimationNameSettingData));
                break;
            case DRConstant.RoughAssetBundleType.AnimationClip:
                TryLoadAnimationClip((data as LoadAnimationClipData));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// ロード済みかチェック
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private bool IsLoaded(LoadData data)
    {
        // A request counts as loaded only when its bundle object exists and reports isDone.
        // FirstLoadCheck polls this for every pending request once per frame.
        return (data != null && data.Bundle != null && data.Bundle.isDone == true );
    }

    /// <summary>
    /// Tells Load to skip registering a first load. Only a texture can be skipped, and only when
    /// its path is already loading, since requests for one texture path are joined rather than
    /// duplicated.
    /// </summary>
    private bool IgnoreLoad(LoadData data)
    {
        switch (data.RoughType)
        {
            case DRConstant.RoughAssetBundleType.Texture:
                {
                    LoadData resultData = null;
                    return NowLoadingDataDictionary.TryGetValue(data.Path.ToString(), out resultData);
                }
        }
        return false;
    }



    /// <summary>
    /// 展開
    /// </summary>
    /// <param name="data"></param>
    private void ApplyObject(LoadData data)
    {
        // A missing bundle is only logged. The switch still runs: the casts below give null, so no
        // target is filled, but the request is still marked loaded and its callbacks still run.
        if (data.Bundle == null) 
        {
            Debug.LogError("ロード失敗 " + data.Path.ToString());    
        }

        switch (data.RoughType)
        {
            case DRConstant.RoughAssetBundleType.Texture:
                // Every UITexture and material still in the lists receives the same texture.
                // Entries that are null, including destroyed Unity objects, which compare equal to
                // null, are skipped.
                LoadTextureData texData = data as LoadTextureData;
                if (texData != null)
                {
                    FileTexture fileTex = data.Bundle as FileTexture;
                    if (fileTex != null)
                    {
                        for (int i = 0; i < texData.RetUITexList.Count; ++i)
                        {
                            if (texData.RetUITexList[i] == null)
                            {
                                continue;
                            }
                            texData.RetUITexList[i].mainTexture = fileTex.Texture;
                            texData.RetUITexList[i].SetDirty();
                        }
                        for (int i = 0; i < texData.RetMaterialList.Count; ++i)
                        {
                            if (texData.RetMaterialList[i] == null)
                            {
                                continue;
                            }
                            texData.RetMaterialList[i].mainTexture = fileTex.Texture;
                        }
                    }
                    texData.IsLoaded = true;
                }

                // Callbacks run after the targets are filled, and the list is then cleared. Each
                // callback therefore fires once, even though a shared request can reach
                // ApplyObject again through LoadedDataCheck or a Loaded-state call.
                if (0 < texData.OnLoadedCallBackList.Count)
                {
                    foreach (System.Action callBack in texData.OnLoadedCallBackList)
                    {
                        callBack();
                    }
                    texData.OnLoadedCallBackList.Clear();
                }
                break;
            case DRConstant.RoughAssetBundleType.Prefab:
                LoadPrefabData prefData = data as LoadPrefabData;
                if (prefData != null)
                {
                    FilePrefab filePref = data.Bundle as FilePrefab;
                    if (filePref != null)
                    {
                        ReAttachmentShader(filePref.Prefab);
                        // The instance is created under the dummy parent handed out earlier, so
                        // the caller's object receives the content as a child.
                        prefData.RetObj = DRUtility.Instantiate(filePref.Prefab, prefData.DummyParentObj.transform);
                        // Instances whose name contains pref_godskill start inactive, so whoever
                        // uses them has to activate them.
                        if (prefData.RetObj.name.IndexOf("pref_godskill") >= 0)
                        {
                            prefData.RetObj.SetActive(false);
                        }
                    }
                    prefData.IsLoaded = true;
                }
                if (0 < prefData.OnLoadedCallBackList.Count)
                {
                    foreach (System.Action<GameObject> callBack in prefData.OnLoadedCallBackList)
                    {
                        // Callbacks receive RetObj, which is still null when the bundle was not a
                        // FilePrefab.
                        callBack(prefData.RetObj);
                    }
                    prefData.OnLoadedCallBackList.Clear();
                }
                break;
            case DRConstant.RoughAssetBundleType.ScriptableObject:
                LoadAnimationNameSettingData nameData = data as LoadAnimationNameSettingData;
                if (nameData != null)
                {
                    FileAnimationNameSetting fileAnimName = data.Bundle as FileAnimationNameSetting;
                    if (fileAnimName != null)
                    {
                        // The names are assigned into the ScriptableObject that was returned
                        // earlier, so existing references see them without another lookup.
                        nameData.RetObj.AnimationNames = fileAnimName.AnimationNames;
                    }
                    nameData.IsLoaded = true;
                }
                if (0 < nameData.OnLoadedCallBackList.Count)
                {
                    foreach (System.Action callBack in nameData.OnLoadedCallBackList)
                    {
                        callBack();
                    }
                    nameData.OnLoadedCallBackList.Clear();
                }
                break;
            case DRConstant.RoughAssetBundleType.AnimationClip:
                LoadAnimationClipData clipData = data as LoadAnimationClipData;
                if (clipData != null)
                {
                    FileAnimationClip fileClip = data.Bundle as FileAnimationClip;
                    if (fileClip != null)
                    {
                        // The clip is set on the holder the caller already has, and the callbacks
                        // below signal that Clip is now usable.
                        clipData.RetObj.Clip = fileClip.Clip;
                    }
                    clipData.IsLoaded = true;
                }
                if (0 < clipData.OnLoadedCallBackList.Count)
                {
                    foreach (System.Action callBack in clipData.OnLoadedCallBackList)
                    {
                        callBack();
                    }
                    clipData.OnLoadedCallBackList.Clear();
                }
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// データを返す
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private Object GetRespons(LoadData data)
    {
        switch (data.RoughType)
        {   //対象ダミー機能が変更になった場合は、最後にAddしたものを返すように変更しなければならない、またコールバックはすべてまとめて返すようにする
            case DRConstant.RoughAssetBundleType.Texture:
                // The request is cast again on each access. An empty material list, as for a
                // request made only with UITexture targets, gives null.
                return (0 < (data as LoadTextureData).RetMaterialList.Count ? (data as LoadTextureData).RetMaterialList[(data as LoadTextureData).RetMaterialList.Count - 1] : null);
            case DRConstant.RoughAssetBundleType.Prefab:
                // Prefab callers receive the empty parent, not the instance, which appears under
                // it after loading.
                return (data as LoadPrefabData).DummyParentObj;
            case DRConstant.RoughAssetBundleType.ScriptableObject:
                return (data as LoadAnimationNameSettingData).RetObj;
            case DRConstant.RoughAssetBundleType.AnimationClip:
                return (data as LoadAnimationClipData).RetObj;
            default:
                return null;
        }
    }



    /// <summary>コルチンフラグ</summary>
    private bool IsFirstLoadCheckCoroutine = false;
    /// <summary>コルチンフラグ</summary>
    private bool IsLoadedCheckCoroutine = false;


    /// <summary>
    /// 初回ロードリスト監視
    /// </summary>
    IEnumerator FirstLoadCheck()
    {
        // The flag is raised first, so Load does not start a second copy while this one is
        // running.
        IsFirstLoadCheckCoroutine = true;
        List<LoadData> LoadDataList = new List<LoadData>();

        while (NowLoadingDataDictionary.Count != 0)
        {
            // The values are copied into a new list on each pass because entries are removed from
            // the dictionary inside the loop, and changing a Dictionary while enumerating it
            // throws.
            LoadDataList = new List<LoadData>(NowLoadingDataDictionary.Values);

            for (int iDX = 0; iDX < LoadDataList.Count; ++iDX)
            {
                // Unfinished requests are checked again on the next pass, one frame later.
                if (IsLoaded(LoadDataList[iDX]) == false)
                {
                    continue;
                }

                // Callbacks inside ApplyObject run while the path is still in
                // NowLoadingDataDictionary. A request they make for the same path is therefore
                // classed as Loading and served later by LoadedDataCheck.
                ApplyObject(LoadDataList[iDX]);
                // This request becomes the cached entry that later Loaded and Loading requests for
                // the path copy their bundle from.
                LoadedDataDictionary.Add(LoadDataList[iDX].Path.ToString(), LoadDataList[iDX]);
                NowLoadingDataDictionary.Remove(LoadDataList[iDX].Path.ToString());
            }

            // Waits one frame between passes. The loop, and with it the flag, ends only when no
            // first load is pending.
            yield return 0;
        }

        IsFirstLoadCheckCoroutine = false;
    }


    /// <summary>
    /// アセット情報監視
    /// </summary>
    IEnumerator LoadedDataCheck()
    {
        // The flag is raised so Load does not start a second copy of this coroutine while it is
        // running.
        IsLoadedCheckCoroutine = true;
        LoadData ResultLoadData = null;

        while (LoadingWaitDataList.Count != 0)
        {
            for (int iDX = 0; iDX < LoadingWaitDataList.Count; ++iDX)
            {
                // A waiting request is served only after FirstLoadCheck has moved its path into
                // LoadedDataDictionary. Until then it is skipped on each pass.
                if ( LoadedDataDictionary.TryGetValue(LoadingWaitDataList[iDX].Path.ToString(), out ResultLoadData) == false )
                {
                    continue;
                }

                // The bundle comes from the first request's entry, so one bundle load serves every
                // request for the path.
                LoadingWaitDataList[iDX].CopyLoadData(ResultLoadData);
                ApplyObject(LoadingWaitDataList[iDX]);
                LoadingWaitDataList.RemoveAt(iDX);
                // RemoveAt shifts later entries down by one, so the index steps back. For example,
                // in a list [A, B] where A is served, B moves to index 0 and is checked next
                // instead of being skipped.
                --iDX;
            }

            yield return 0;
        }

        IsLoadedCheckCoroutine = false;
    }
    //===========================================================================================




    //=================================================================================================================
    private StringBuilder GetImagePath(DRConstant.DetailedAssetBundleType detailedType, object data)
    {
        // Maps a detailed texture type to the path stored on the matching data object. Most cases
        // return that object's own StringBuilder rather than a copy, and callers do not change it
        // because LoadData copies it. Each cast uses as, so data must have the type its case
        // reads.
        StringBuilder path = new StringBuilder();
        // A player's unit is passed as its instance too; the images are those of its unit.
        if (data is DRData.DRDataPlayerUnitInstance)
        {
            data = (data as DRData.DRDataPlayerUnitInstance).PlayerUnitBase;
        }
        switch (detailedType)
        {
            case DRConstant.DetailedAssetBundleType.TexUnitFull:
                path = (data as DRData.DRDataUnit).ImageFullPath;
                break;
            case DRConstant.DetailedAssetBundleType.TexUnitFace:
                path = (data as DRData.DRDataUnit).ImageFacePath;
                break;
            case DRConstant.DetailedAssetBundleType.TexUnitSkill:
                path = (data as DRData.DRDataUnit).ImageSkillPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexEquipmentFull:
                path = (data as DRData.DRDataEquipment).ImageFullPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexEquipmentIcon:
                path = (data as DRData.DRDataEquipment).ImageIconPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexGachaTicketImage:
                path = (data as DRData.DRDataGachaTable).ImagePath;
                break;
            case DRConstant.DetailedAssetBundleType.TexGachaFriendImage:
                path = (data as DRData.DRDataGachaTable).ImagePath;
                break;
            case DRConstant.DetailedAssetBundleType.TexGachaRareImage:
                path = (data as DRData.DRDataGachaTable).ImagePath;
                break;
            case DRConstant.DetailedAssetBundleType.TexGachaRareRecommend:
                path = (data as DRData.DRDataGachaFeaturedUnit).ImageRecommendPath;
                break;
            case DRConstant.DetailedAssetBundleType.TexGachaRareBlurb:
                path = (data as DRData.DRDataGachaFeaturedUnit).ImageBlurbPath;
                break;
            case DRConstant.DetailedAssetBundleType.TexGachaRareListImage:
                path = (data as DRData.DRDataGachaTable).ImageButtonPath;
                break;
            case DRConstant.DetailedAssetBundleType.TexGachaFragmentSoulExchangeImage:
                path = (data as DRData.DRDataFragmentSoulExchangeReward).ImageBannerPath;
                break;
            case DRConstant.DetailedAssetBundleType.TexGachaRingExchangeImage:
                path = (data as DRData.DRDataRingExchangeReward).ImageBannerPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexEvent:
                path = (data as DRData.DRDataEvent).ImageBannerPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexInvite:
                path = (data as DRData.DRDataInvites).ImageBannerPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexSpecialPoint:
                path = (data as DRData.DRDataQuestGroup).ImageSpecialPointPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexItem:
                path = (data as DRData.DRReward).ImageIconPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexHomeEvent:
                path = (data as DRData.DRDataHomeEvent).ImageBannerPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexBattleItemRecipe:
                path = (data as DRData.DRDataBattleItemRecipe).ImageIconPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexBattleItem:
                path = (data as DRData.DRDataBattleItem).ImageIconPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexBattleMaterial:
                path = (data as DRData.DRDataBattleItemMaterial).ImageIconPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexExtremeSkill:
                path = (data as DRData.DRDataUtmostSkill).ImagePath;
                break;

            case DRConstant.DetailedAssetBundleType.TexQuestGroup:
                path = (data as DRData.DRDataQuestGroup).ImageIconPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexPathImageIcon:
                // For this type, and for TexBackground, data is the path string itself and is
                // appended to the new builder.
                path.Append(((string)data));
                break;

            case DRConstant.DetailedAssetBundleType.TexBackground:
                path.Append(((string)data));
                break;
            case DRConstant.DetailedAssetBundleType.TexDropItemChange:
                path = (data as DRData.DRDataEnemyDropTextureChange).TextureFullPath;
                break;

            case DRConstant.DetailedAssetBundleType.TexRecommendQuestIcon:
                path = (data as DRData.DRDataRecommendQuest).ImageIconPath;
                break;
            case DRConstant.DetailedAssetBundleType.TexRecommendQuestBalloon:
                path = (data as DRData.DRDataRecommendQuest).ImageBalloonPath;
                break;
        }

        return path;
    }

    /// <summary>
    /// マテリアルがあったら、ダウンロード追加
    /// </summary>
    public void DownloadMaterial(DRConstant.DetailedAssetBundleType detailedType, object data, System.Action onDownloadedCallBack = null)
    {
        // Fetches a texture's file before it is used, without any visible target. The
        // platform-prefixed path is built in _tmpStrBuilder, and TryDownload reads it from there,
        // so nothing may refill that builder in between.
        StringBuilder filePath = GetImagePath(detailedType, data);
        _tmpStrBuilder.Length = 0;
        _tmpStrBuilder.Append(DRResourceConstant.Const.PLATFORM_PATH);
        _tmpStrBuilder.Append(filePath);
        if (DRUtility.IsResourcesUpdatable(_tmpStrBuilder) == false)
        {
            // A file that needs no download still gets its callback, called right away, so callers
            // receive exactly one callback on either path.
            if (null != onDownloadedCallBack) { onDownloadedCallBack(); }
            return;
        }

        // With no target given, InitializeNowTexObj creates a fresh material, and no placeholder
        // is set because ignoreLoading is true. If the path is already in progress, the callback
        // joins that request.
        LoadData loadData = CreateLoadTextureData(detailedType, filePath, true, null, null, true, onDownloadedCallBack);

        TryDownload(loadData);
    }


    /// <summary>
    /// マテリアルをロードしてダウンロードする
    /// </summary>
    public Material LoadMaterial(DRConstant.DetailedAssetBundleType detailedType, object data, UITexture nowUITex, Material nowMaterial, bool IgnoreLoading = false, System.Action onLoadedCallBack = null)
    {
        // Returns a material at once and fills it when the bundle loads. Unless IgnoreLoading is
        // set, the target shows a placeholder meanwhile. The request is created, or an existing
        // one for the same path is joined, before the download decision is made.
        StringBuilder filePath = GetImagePath(detailedType, data);
        LoadData loadData = CreateLoadTextureData(detailedType, filePath, true, nowUITex, nowMaterial, IgnoreLoading, onLoadedCallBack);

        // _tmpStrBuilder must hold the platform-prefixed path when TryDownload runs, because that
        // string is what the download manager receives.
        _tmpStrBuilder.Length = 0;
        _tmpStrBuilder.Append(DRResourceConstant.Const.PLATFORM_PATH);
        _tmpStrBuilder.Append(filePath);
        if (DRUtility.IsResourcesUpdatable(_tmpStrBuilder)==true)
        {
            // A file that goes through the download manager is not loaded here.
            // OnCallWhenDLFinished starts its load when the download ends.
            TryDownload(loadData);
            return GetRespons(loadData) as Material;
        }

        // For a shared request that is already loaded, Load copies the bundle onto the same object
        // and reapplies it to every target, including the one just added.
        LoadState loadState = LoadState.FirstLoad;
        LoadData loadedData = null;
        if (LoadedDataDictionary.TryGetValue(loadData.Path.ToString(), out loadedData) == true)
        {
            loadState = LoadState.Loaded;
        }
        else if (NowLoadingDataDictionary.TryGetValue(loadData.Path.ToString(), out loadedData) == true)
        {
            loadState = LoadState.Loading;
        }
        else
        {
            loadState = LoadState.FirstLoad;
        }

        return Load(loadData, loadState) as Material;
    }


    /// <summary>
    /// ダウンロード
    /// </summary>
    /// <param name="loadData"></param>
    private void TryDownload(LoadData loadData)
    {
        // A second request for a path already downloading is skipped. CreateLoadTextureData has
        // already attached its target and callback to the downloading request, so a single
        // completion serves both.
        if (NowDownloadingDataDictionary.ContainsKey(loadData.Path.ToString()) == true)
        {   //ダウンロード中に同じ素材を試行している場合は、スキップ
            return;
        }

        // The key is the path without the platform prefix, the same form the loading and loaded
        // dictionaries use.
        NowDownloadingDataDictionary.Add(loadData.Path.ToString(), loadData);

        // The download manager receives the prefixed path and passes it back to
        // OnCallWhenDLFinished when the download ends.
        DRResourceDownloadManager.Instance.StartDownloadForSeparate(_tmpStrBuilder.ToString(), OnCallWhenDLFinished);
    }

    /// <summary>
    /// ダウンロードし終わった
    /// </summary>
    /// <param name="path"></param>
    public void OnCallWhenDLFinished(StringBuilder path)
    {
        /// 辞書にいれてるstringはPLATFORM_PATHが書き加えていないことに注意
        /// ここで再度ロードを掛けるが、初回ロードじゃない場合はぴったりあった情報が辞書にあるので、
        /// 二重読み込みじゃないのに二重ダウンロードを起こすことはなく、正しくパスを比較できる。
        _tmpStrBuilder.Length = 0;
        // For example, with a platform prefix four characters long, the finished path (that prefix
        // followed by ui/a) becomes ui/a after Remove(0, 4), which matches the dictionary keys.
        // This relies on the incoming path starting with the prefix.
        _tmpStrBuilder.Append(path);
        /// ここでPLATFORM_PATHを削って変わらないパスと一致するようにしておく
        _tmpStrBuilder.Remove(0, DRResourceConstant.Const.PLATFORM_PATH.Length);

        LoadData loadData = null;
        // Paths that are not found are ignored, such as those whose entries were dropped when a
        // dispose cleared NowDownloadingDataDictionary.
        if (NowDownloadingDataDictionary.ContainsKey(_tmpStrBuilder.ToString()))
        {
            loadData = NowDownloadingDataDictionary[_tmpStrBuilder.ToString()];
        }
        if (loadData != null)
        {
            // The entry leaves the downloading dictionary before loading, so later requests for
            // the path are judged by the loading and loaded dictionaries.
            if (NowDownloadingDataDictionary.ContainsKey(loadData.Path.ToString()) == true)
            {
                NowDownloadingDataDictionary.Remove(loadData.Path.ToString());
            }

            LoadData resultLoadData = null;
            // The usual three-way state choice decides how the downloaded file is loaded.
            if (LoadedDataDictionary.TryGetValue(loadData.Path.ToString(), out resultLoadData) == true)
            {
                Load(loadData, LoadState.Loaded);
            }
            else if (NowLoadingDataDictionary.TryGetValue(loadData.Path.ToString(), out resultLoadData) == true)
            {
                Load(loadData, LoadState.Loading);
            }
            else
            {
                Load(loadData, LoadState.FirstLoad);
            }
        }
    }


    /// <summary>
    /// テクスチャの作成
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    /// <remarks>isPriorityで優先度を指定すると、キャッシュ済みならば高優先度でロードするようになる</remarks>
    private LoadData CreateLoadTextureData(DRConstant.DetailedAssetBundleType detailedType, StringBuilder path, bool isPriority, UITexture nowUITex, Material nowMaterial, bool ignoreLoading, System.Action onLoadedCallBack)
    {
        //削減用に使用していた場所がある場合は消す
        //nullもKeyにいれられるので、前提条件が違うものは削除するようにしている
        if (nowUITex != null)
        {
            // A target already attached to an earlier texture request is first taken out of that
            // request's list. If the earlier load finishes later, it cannot overwrite the texture
            // this call asks for. Only one kind of target is handled, and a UITexture takes
            // precedence over a material.
            LoadDataTextureForReduction loadData = LoadedOrLoadingUITexDictionary.ContainsKey(nowUITex) ? LoadedOrLoadingUITexDictionary[nowUITex] : null;
            if (loadData != null)
            {
                loadData.LoadData.RetUITexList.RemoveAll(v => v == nowUITex);
                LoadedOrLoadingUITexDictionary.Remove(nowUITex);
            }
        }
        else if (nowMaterial != null)
        {
            LoadDataMaterialForReduction loadData = LoadedOrLoadingMaterialDictionary.ContainsKey(nowMaterial) ? LoadedOrLoadingMaterialDictionary[nowMaterial] : null;
            if (loadData != null)
            {
                loadData.LoadData.RetMaterialList.RemoveAll(v => v == nowMaterial);
                LoadedOrLoadingMaterialDictionary.Remove(nowMaterial);
            }
        }

        // Model textures skip sharing: every call for them builds its own request, and
        // LoadModelMaterial always passes a new material.
        if (detailedType != DRConstant.DetailedAssetBundleType.TexUnitModelHead && detailedType != DRConstant.DetailedAssetBundleType.TexUnitModelFace && detailedType != DRConstant.DetailedAssetBundleType.TexUnitModelBody)
        {
            string dicPath = path.ToString();

            LoadData resultLoadData = null;
            LoadedDataDictionary.TryGetValue(dicPath, out resultLoadData);
            LoadData resultNowLoadData = null;
            NowLoadingDataDictionary.TryGetValue(dicPath, out resultNowLoadData);
            LoadData resultNowDLData = null;
            NowDownloadingDataDictionary.TryGetValue(dicPath, out resultNowDLData);

            // A request for the same path at any stage is joined instead of duplicated. The stages
            // are checked in the order loaded, loading, downloading.
            if (resultLoadData != null || resultNowLoadData != null || resultNowDLData != null)
            {
                // The target still receives its shader and placeholder when joining. For a
                // UITexture this returns null, so only the UITexture is attached.
                nowMaterial = InitializeNowTexObj(detailedType, nowUITex, nowMaterial, ignoreLoading);

                LoadTextureData retLoadData;
                if (resultLoadData != null)
                {
                    retLoadData = resultLoadData as LoadTextureData;
                }
                else if (resultNowLoadData != null)
                {
                    retLoadData = resultNowLoadData as LoadTextureData;
                }
                else
                {
                    retLoadData = resultNowDLData as LoadTextureData;
                }

                // Targets are appended to the end of the list, so GetRespons, which returns the
                // last material, gives this call its own material.
                if (nowUITex != null) { retLoadData.RetUITexList.Add(nowUITex); }
                else if (nowMaterial != null) { retLoadData.RetMaterialList.Add(nowMaterial); }

                //削減用のデータがなければ、作成する
                if (nowUITex != null)
                {
                    // The removal above took this target out of the dictionary, so the target is
                    // normally absent here and gets a fresh entry pointing at the shared request.
                    if (LoadedOrLoadingUITexDictionary.ContainsKey(nowUITex) == false)
                    {
                        LoadedOrLoadingUITexDictionary.Add(nowUITex, new LoadDataTextureForReduction(retLoadData, nowUITex));
                    }
                }
                else
                {
                    if (LoadedOrLoadingMaterialDictionary.ContainsKey(nowMaterial) == false)
                    {
                        LoadedOrLoadingMaterialDictionary.Add(nowMaterial, new LoadDataMaterialForReduction(retLoadData, nowMaterial));
                    }
                }

                if (null != onLoadedCallBack)
                {
                    ///ダウンロード中の場所はこのメソッドを通過せずに先に完了コールしているはずなので、
                    ///ここでロード完了後に呼び出されるリストに追加して、ダウンロードが終わって、はじめて呼び出される場所に追加する
                    retLoadData.OnLoadedCallBackList.Add(onLoadedCallBack);
                }
                // The joined request keeps the path, bundle and priority of the first request, and
                // isPriority from this call is not used.
                return retLoadData;
            }
        }

        // With no existing request, the target is prepared and a new request is built with a fresh
        // FileTexture. This method does not put it into any state dictionary; Load or TryDownload
        // does that.
        nowMaterial = InitializeNowTexObj(detailedType, nowUITex, nowMaterial, ignoreLoading);

        LoadTextureData newLoadData = new LoadTextureData(DRConstant.RoughAssetBundleType.Texture, detailedType,
            path, isPriority, new FileTexture(), nowUITex, nowMaterial, onLoadedCallBack);

        //削減用情報を作成する
        //すでに削減情報に UI や マテリアルー が入っていた場合は、引数が足りなくもpathだけは違うなんてことにはならないはずだから何もしない
        if (nowUITex != null)
        {
            if (LoadedOrLoadingUITexDictionary.ContainsKey(nowUITex) == false)
            {
                LoadedOrLoadingUITexDictionary.Add(nowUITex, new LoadDataTextureForReduction(newLoadData, nowUITex));
            }
        }
        else
        {
            if (LoadedOrLoadingMaterialDictionary.ContainsKey(nowMaterial) == false)
            {
                LoadedOrLoadingMaterialDictionary.Add(nowMaterial, new LoadDataMaterialForReduction(newLoadData, nowMaterial));
            }
        }

        return newLoadData;
    }

    /// <summary>
    /// 現在使用中のテクスチャオブジェクトの初期化を行う
    /// </summary>
    /// <param name="nowUITex"></param>
    /// <param name="nowMaterial"></param>
    private Material InitializeNowTexObj(DRConstant.DetailedAssetBundleType detailedType, UITexture nowUITex, Material nowMaterial, bool ignoreLoading)
    {
        // Applies the shared shader to the target and, unless ignoreLoading is set, the
        // placeholder for the type. A UITexture target gives null, so the caller attaches the
        // UITexture rather than a material. Otherwise the given material is returned, or a new one
        // when none was given.
        if (nowUITex != null)
        {
            nowUITex.shader = _materialShader;
            if (ignoreLoading == false) { nowUITex.mainTexture = SelectLoadingTexture(detailedType); }
            if (nowUITex.enabled)
            {
                nowUITex.SetDirty();
            }
            return null;
        }
        else
        {
            // A new material with the shared shader is created when none is given.
            // DownloadMaterial relies on this because it never passes a target.
            nowMaterial = (nowMaterial != null ? nowMaterial : new Material(_materialShader));
            nowMaterial.shader = _materialShader;
            if (ignoreLoading == false) { nowMaterial.mainTexture = SelectLoadingTexture(detailedType); }
        }



        return nowMaterial;
    }


    /// <summary>
    /// テクスチャのロード試行
    /// </summary>
    /// <param name="data"></param>
    private void TryLoadTexture(LoadTextureData data)
    {
        // Hands the path, bundle object and priority to SysGame.Bundle. FirstLoadCheck then polls
        // the bundle's isDone to learn when the texture is ready.
        FileTexture bundle = data.Bundle as FileTexture;
        SysGame.Bundle.LoadTexture(data.Path.ToString(), bundle, data.IsPriority);
    }


    /// <summary>
    /// UITextureのリフレッシュ
    /// </summary>
    /// <param name="tex"></param>
    private void RefreshUITexture(UITexture tex)
    {
        tex.SetDirty();
    }








    /// <summary>
    /// ローディング画面に仕様するテクスチャを取得する
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public Texture2D SelectLoadingTexture(DRConstant.DetailedAssetBundleType type)
    {
        // Maps each texture type to a placeholder. Types without a case, such as the model
        // textures and TexBackground, give null, which leaves the target without a texture while
        // ignoreLoading is false.
        switch (type)
        {
            case DRConstant.DetailedAssetBundleType.TexUnitFull:
                return LoadingFullTex;
            case DRConstant.DetailedAssetBundleType.TexUnitFace:
                return LoadingFaceTex;
            case DRConstant.DetailedAssetBundleType.TexUnitSkill:
                return LoadingSkillTex;

            case DRConstant.DetailedAssetBundleType.TexEquipmentFull:
                return LoadingFullTex;

            case DRConstant.DetailedAssetBundleType.TexEquipmentIcon:
                return LoadingFaceTex;

            case DRConstant.DetailedAssetBundleType.TexGachaTicketImage:
                return LoadingGachaTicketTex;
            case DRConstant.DetailedAssetBundleType.TexGachaFriendImage:
                return LoadingFullTex;
            case DRConstant.DetailedAssetBundleType.TexGachaRareImage:
                return LoadingGachaRareHeaderTex;
            case DRConstant.DetailedAssetBundleType.TexGachaRareRecommend:
                return LoadingGachaRecommendTex;
            case DRConstant.DetailedAssetBundleType.TexGachaRareBlurb:
                return LoadingFullTex;
            case DRConstant.DetailedAssetBundleType.TexGachaRareListImage:
                return LoadingGachaListTex;

            case DRConstant.DetailedAssetBundleType.TexEvent:
                return LoadingBannerTex;

            case DRConstant.DetailedAssetBundleType.TexInvite:
                return LoadingBannerTex;

            case DRConstant.DetailedAssetBundleType.TexSpecialPoint:
                return LoadingFaceTex;

            case DRConstant.DetailedAssetBundleType.TexItem:
                return LoadingFaceTex;

            case DRConstant.DetailedAssetBundleType.TexNavi:
                return LoadingNaviTex;

            case DRConstant.DetailedAssetBundleType.TexHomeEvent:
                return LoadingBannerTex;

            case DRConstant.DetailedAssetBundleType.TexGachaFragmentSoulExchangeImage:
                return LoadingGachaTicketTex;
            case DRConstant.DetailedAssetBundleType.TexGachaRingExchangeImage:
                return LoadingGachaTicketTex;

            case DRConstant.DetailedAssetBundleType.TexBattleItemRecipe:
                return LoadingFaceTex;

            case DRConstant.DetailedAssetBundleType.TexBattleItem:
                return LoadingFaceTex;

            case DRConstant.DetailedAssetBundleType.TexBattleMaterial:
                return LoadingFaceTex;

            case DRConstant.DetailedAssetBundleType.TexExtremeSkill:
                return LoadingFullTex;

            case DRConstant.DetailedAssetBundleType.TexAdBanner:
                return LoadingAdBannerTex;

            case DRConstant.DetailedAssetBundleType.TexQuestGroup:
                return LoadingQuestGroupTex;

            case DRConstant.DetailedAssetBundleType.TexPathImageIcon:
                return LoadingFullTex;

            case DRConstant.DetailedAssetBundleType.TexDropItemChange:
                return LoadingFaceTex;
            default:
                return null;
        }
    }



    /// <summary>
    /// 全テクスチャデータを棄却する
    /// </summary>
    /// <param name="onFinishedDispose"></param>
    public void DisposeAllTexture(System.Action onFinishedDispose)
    {
        // 使用されているテクスチャを開放できないので先に空にする
        foreach (LoadDataMaterialForReduction loadData in LoadedOrLoadingMaterialDictionary.Values)
        {
            // Targets are emptied first, so no material or UITexture still refers to a texture
            // whose bundle is disposed below. The reduction dictionaries are then cleared because
            // the requests they point to are dropped.
            if (loadData != null && loadData.RetMaterial != null)
            {
                loadData.RetMaterial.mainTexture = null;
            }
        }
        foreach (LoadDataTextureForReduction loadData in LoadedOrLoadingUITexDictionary.Values)
        {
            if (loadData != null && loadData.RetTexture != null)
            {
                loadData.RetTexture.mainTexture = null;
            }
        }
        LoadedOrLoadingMaterialDictionary.Clear();
        LoadedOrLoadingUITexDictionary.Clear();


        // ロード済みテクスチャを集める
        List<LoadData> loadedDataList =
            new List<LoadData>(LoadedDataDictionary.Values)
            .FindAll(v => v.RoughType == DRConstant.RoughAssetBundleType.Texture);

        // バンドル棄却処理
        foreach (LoadData data in loadedDataList)
        {
            // Only loaded texture requests are disposed. Requests still in
            // NowLoadingDataDictionary stay and finish as usual.
            SysGame.Bundle.Dispose(data.Path.ToString());


            LoadedDataDictionary.Remove(data.Path.ToString());
        }


        //テクスチャのダウンロード情報チェックリストをからにする
        NowDownloadingDataDictionary.Clear();
        // After this clear, OnCallWhenDLFinished ignores any completion that still arrives, and
        // the download manager's own list is emptied as well.
        DRResourceDownloadManager.Instance.ClearDownloadList();


        // The callback runs synchronously, before this method returns.
        if (onFinishedDispose != null)
        {
            onFinishedDispose();
        }
    }

    /// <summary>
    /// 全プレハブを破棄する
    /// </summary>
    /// <param name="onFinishedDispose"></param>
    public void DisposeAllPrefab(System.Action onFinishedDispose)
    {
        // ロード済みプレハブを集める
        List<LoadData> loadedDataList =
            new List<LoadData>(LoadedDataDictionary.Values)
            .FindAll(v => v.RoughType == DRConstant.RoughAssetBundleType.Prefab);

        // バンドル棄却処理
        foreach (LoadData data in loadedDataList)
        {
            // Disposes loaded prefab bundles without destroying instances already created from
            // them. The downloading dictionary below is cleared for all types, not only for
            // prefabs.
            SysGame.Bundle.Dispose(data.Path.ToString());


            LoadedDataDictionary.Remove(data.Path.ToString());
        }


        //プレハブのダウンロード情報チェックリストをからにする
        NowDownloadingDataDictionary.Clear();
        DRResourceDownloadManager.Instance.ClearDownloadList();


        if (onFinishedDispose != null)
        {
            onFinishedDispose();
        }
    }

    /// <summary>
    /// ロード済みか
    /// </summary>
    /// <param name="type">タイプ</param>
    /// <param name="data">アセット探し用、ID</param>
    /// <returns>ロード済み</returns>
    public bool IsLoaded(DRConstant.DetailedAssetBundleType type, object data)
    {
        // Answers only for unit full, face and skill images given a DRDataUnit; every other type
        // or data gives false. The path is rebuilt with GetImagePath and must be in
        // LoadedDataDictionary with a finished bundle.
        switch (type)
        {
            case DRConstant.DetailedAssetBundleType.TexUnitFull:
            case DRConstant.DetailedAssetBundleType.TexUnitFace:
            case DRConstant.DetailedAssetBundleType.TexUnitSkill:
                {
                    DRData.DRDataUnit unitData = data as DRData.DRDataUnit;
                    if (unitData != null)
                    {
                        string path = GetImagePath(type, unitData).ToString();
                        LoadData loadData = null;
                        if (LoadedDataDictionary.TryGetValue(path, out loadData) == true)
                        {
                            return IsLoaded(loadData);
                        }
                    }
                }
                break;
        }
        return false;
    }
    //=================================================================================================================



    //=================================================================================================================
    /// <summary>
    /// プレハブのロード
    /// </summary>
    public GameObject LoadPrefab(DRConstant.DetailedAssetBundleType detailedType, StringBuilder filePath, Transform createParent, System.Action<GameObject> onLoadedCallBack = null)
    {
        // Builds the path in _tmpStrBuilder as a folder prefix for the type, then the given file
        // name, then the bundle extension; types without a case get no prefix. The returned
        // GameObject is the empty parent created now. The instance appears under it after loading,
        // and onLoadedCallBack receives that instance.
        _tmpStrBuilder.Length = 0;
        switch (detailedType)
        {
            case DRConstant.DetailedAssetBundleType.PrefUnitModelHead:
                _tmpStrBuilder.Append(DRResourceConstant.Const.PREF_MODEL_H_PATH);
                break;
            case DRConstant.DetailedAssetBundleType.PrefUnitModelBody:
                _tmpStrBuilder.Append(DRResourceConstant.Const.PREF_MODEL_B_PATH);
                break;
            case DRConstant.DetailedAssetBundleType.PrefStartDemo:
                _tmpStrBuilder.Append(DRResourceConstant.Const.PREF_BATTLE_DEMO_PATH);
                break;
            case DRConstant.DetailedAssetBundleType.PrefBG:
                _tmpStrBuilder.Append(DRResourceConstant.Const.PREF_BG_MAIN_PATH);
                break;
            case DRConstant.DetailedAssetBundleType.PrefDemoBG:
                _tmpStrBuilder.Append(DRResourceConstant.Const.PREF_BG_DEMO_PATH);
                break;
            case DRConstant.DetailedAssetBundleType.PrefGodSkill:
                _tmpStrBuilder.Append(DRResourceConstant.Const.PREF_GOD_SKILL_PATH);
                break;
        }
        _tmpStrBuilder.Append(filePath);
        _tmpStrBuilder.Append(DRResourceConstant.Const.ASSETBUNDLE_EXTENSION);

        LoadState loadState = LoadState.FirstLoad;
        // _tmpStrBuilder is passed as the path, and LoadData copies it, so the builder can be
        // refilled by the next call.
        LoadData loadData = CreateLoadPrefabData(detailedType, _tmpStrBuilder, true, createParent, onLoadedCallBack, out loadState);

        return Load(loadData, loadState) as GameObject;
    }

    /// <summary>
    /// プレハブの作成
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    /// <remarks>isPriorityで優先度を指定すると、キャッシュ済みならば高優先度でロードするようになる</remarks>
    private LoadData CreateLoadPrefabData(DRConstant.DetailedAssetBundleType detailedType, StringBuilder path, bool isPriority, Transform parentForPref, System.Action<GameObject> onLoadedCallBack, out LoadState loadState)
    {
        // Unlike textures, prefab requests are never shared. Each call gets its own dummy parent
        // and later its own instance, and only the bundle is reused when the path is already
        // loading or loaded.
        string dicPath = path.ToString();

        LoadData resultLoadData = null;
        if (LoadedDataDictionary.TryGetValue(dicPath, out resultLoadData) == true)
        {
            loadState = LoadState.Loaded;
        }
        else if (NowLoadingDataDictionary.TryGetValue(dicPath, out resultLoadData) == true)
        {
            loadState = LoadState.Loading;
        }
        else
        {
            loadState = LoadState.FirstLoad;
        }

        // Each request gets a fresh bundle object. For a loading or loaded path, CopyLoadData
        // later replaces it with the cached request's bundle.
        A_BundleFile bundlePref = new FilePrefab();

        // The dummy's name includes the path, and it sits at the origin of parentForPref.
        GameObject dummyParentObj = new GameObject("PrefabAssetBundle" + path);
        dummyParentObj.transform.parent = parentForPref;
        dummyParentObj.transform.localPosition = Vector3.zero;

        return new LoadPrefabData(DRConstant.RoughAssetBundleType.Prefab, detailedType,
            path, isPriority, bundlePref, dummyParentObj, parentForPref, onLoadedCallBack);
    }




    /// <summary>
    /// プレハブのロード試行
    /// </summary>
    /// <param name="data"></param>
    private void TryLoadPrefab(LoadPrefabData data)
    {
        // Same pattern as the texture load: SysGame.Bundle fills the FilePrefab, and
        // FirstLoadCheck polls its isDone.
        FilePrefab bundle = data.Bundle as FilePrefab;
        SysGame.Bundle.LoadPrefab(data.Path.ToString(), bundle, data.IsPriority);
    }




    /// <summary>
    /// シェーダーのリフレッシュ
    /// </summary>
    /// <param name="target"></param>
    private void ReAttachmentShader(GameObject target)
    {
    }



    /// <summary>
    /// モデル以外の全プレハブを破棄する
    /// </summary>
    /// <param name="onFinishedDispose"></param>
    public void DisposePrefabWithoutModel(System.Action onFinishedDispose)
    {
        // ロード済みプレハブを集める
        List<LoadData> loadedDataList =
            new List<LoadData>(LoadedDataDictionary.Values)
                .FindAll(v => (v.RoughType == DRConstant.RoughAssetBundleType.Prefab && v.DetailedType != DRConstant.DetailedAssetBundleType.PrefUnitModelHead && v.DetailedType != DRConstant.DetailedAssetBundleType.PrefUnitModelBody));

        //破棄しようとしているのにまだロード完了していないなら
        //ゲームオブジェクトを消してダミーのエラーオブジェクトを生成させない
        foreach (LoadData data in loadedDataList)
        {
            // Unit head and body models are left out, so their bundles stay loaded. Destroying the
            // dummy parent also destroys the instance under it, and RetObj is destroyed directly
            // only when the dummy is already gone.
            LoadPrefabData prefData = data as LoadPrefabData;
            if (prefData.DummyParentObj != null)
            {
                UnityEngine.Object.Destroy(prefData.DummyParentObj);
            }
            else if (prefData.RetObj != null)
            {
                UnityEngine.Object.Destroy(prefData.RetObj);
            }
        }
        // Unity destroys objects at the end of the frame, so disposing the bundles is deferred to
        // a coroutine that waits for that to happen.
        StartCoroutine(TryDisposePrefabWithoutModel(loadedDataList, onFinishedDispose));
    }

    /// <summary>
    /// モデル以外の全プレハブを破棄試行
    /// </summary>
    /// <param name="onFinishedDispose"></param>
    IEnumerator TryDisposePrefabWithoutModel(List<LoadData> loadedDataList, System.Action onFinishedDispose)
    {
        // Loops until every dummy compares equal to null, which Unity's overloaded equality
        // reports once a destroyed object is gone. Each pass waits one frame.
        while (loadedDataList.Find(v => ((v as LoadPrefabData).DummyParentObj != null)) != null)
        {
            // 全部誰かがいなくなるまで待つ
            foreach (LoadData data in loadedDataList)
            {
                LoadPrefabData prefData = data as LoadPrefabData;
                if (prefData.DummyParentObj != null || prefData.RetObj == null)
                {
                    break;
                }
            }

            yield return 0;
        }

        // バンドル棄却処理
        foreach (LoadData data in loadedDataList)
        {
            // The bundles are disposed and their entries removed only after the instances are
            // gone. Unused assets are unloaded afterwards, and then the callback runs.
            SysGame.Bundle.Dispose(data.Path.ToString());


            LoadedDataDictionary.Remove(data.Path.ToString());
        }

        Resources.UnloadUnusedAssets();

        if (onFinishedDispose != null)
        {
            onFinishedDispose();
        }
        // GC.Collect(i) for i = 0, 1, 2 collects generation 0, then generations up to 1, then up
        // to 2, after the callback has run.
        for (int i = 0; i < 3; ++i)
        {
            System.GC.Collect(i);
        }
    }
    //=================================================================================================================



    //=================================================================================================================
    /// <summary>
    /// アニメーション名リストのロード
    /// </summary>
    public DRAnimationNameSetting LoadAnimationNameSetting(DRConstant.DetailedAssetBundleType detailedType, StringBuilder filePath, System.Action onLoadedCallBack = null)
    {
        // Uses the same path scheme as LoadPrefab, with the body or face name-list folders. It
        // returns the empty ScriptableObject at once and fills its AnimationNames when the bundle
        // loads.
        _tmpStrBuilder.Length = 0;
        switch (detailedType)
        {
            case DRConstant.DetailedAssetBundleType.ScriptUnitModelBody:
                _tmpStrBuilder.Append(DRResourceConstant.Const.SOBJ_MODEL_B_ANIMNAME_PATH);
                break;
            case DRConstant.DetailedAssetBundleType.ScriptUnitModelFace:
                _tmpStrBuilder.Append(DRResourceConstant.Const.SOBJ_MODEL_F_ANIMNAME_PATH);
                break;
        }
        _tmpStrBuilder.Append(filePath);
        _tmpStrBuilder.Append(DRResourceConstant.Const.ASSETBUNDLE_EXTENSION);

        LoadState loadState = LoadState.FirstLoad;
        LoadData loadData = CreateLoadAnimationNameSettingData(detailedType, _tmpStrBuilder, true, onLoadedCallBack, out loadState);

        return Load(loadData, loadState) as DRAnimationNameSetting;
    }

    /// <summary>
    /// アニメーション名リストの作成
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    /// <remarks>isPriorityで優先度を指定すると、キャッシュ済みならば高優先度でロードするようになる</remarks>
    private LoadData CreateLoadAnimationNameSettingData(DRConstant.DetailedAssetBundleType detailedType, StringBuilder path, bool isPriority, System.Action onLoadedCallBack, out LoadState loadState)
    {
        string dicPath = path.ToString();

        LoadData resultLoadData = null;
        if (LoadedDataDictionary.TryGetValue(dicPath, out resultLoadData) == true)
        {
            loadState = LoadState.Loaded;
        }
        else if (NowLoadingDataDictionary.TryGetValue(dicPath, out resultLoadData) == true)
        {
            loadState = LoadState.Loading;
        }
        else
        {
            loadState = LoadState.FirstLoad;
        }

        // Each call creates its own ScriptableObject, even for a path that is already loaded.
        // ApplyObject copies the names into it from the shared bundle.
        DRAnimationNameSetting retObj = ScriptableObject.CreateInstance<DRAnimationNameSetting>();
        A_BundleFile bundlePref = new FileAnimationNameSetting();

        return new LoadAnimationNameSettingData(DRConstant.RoughAssetBundleType.ScriptableObject, detailedType,
            path, isPriority, bundlePref, retObj, onLoadedCallBack);
    }

    /// <summary>
    /// アニメーション名リストのロード試行
    /// </summary>
    /// <param name="data"></param>
    private void TryLoadAnimationNameSetting(LoadAnimationNameSettingData data)
    {
        // SysGame.Bundle fills the FileAnimationNameSetting, and FirstLoadCheck polls its isDone.
        FileAnimationNameSetting bundle = data.Bundle as FileAnimationNameSetting;
        SysGame.Bundle.LoadAnimationName(data.Path.ToString(), bundle, data.IsPriority);
    }
    //=================================================================================================================



    //=================================================================================================================
    public class LoadingAnimClip : UnityEngine.Object
    {
        /// <summary>
        /// A holder handed out before the clip exists. ApplyObject sets Clip when the bundle is
        /// done, so Clip is usable from the callback onward.
        /// </summary>
        public UnityEngine.AnimationClip Clip;
    }
    /// <summary>
    /// アニメーション クリップ のロード
    /// </summary>
    public LoadingAnimClip LoadAnimationClip(DRConstant.DetailedAssetBundleType detailedType, StringBuilder filePath, System.Action onLoadedCallBack = null)
    {
        // Only body animations get a folder prefix; any other type uses the file name and
        // extension alone.
        _tmpStrBuilder.Length = 0;
        switch (detailedType)
        {
            case DRConstant.DetailedAssetBundleType.AnimUnitModelBody:
                _tmpStrBuilder.Append(DRResourceConstant.Const.ANIM_MODEL_B_PATH);
                break;
        }
        _tmpStrBuilder.Append(filePath);
        _tmpStrBuilder.Append(DRResourceConstant.Const.ASSETBUNDLE_EXTENSION);

        LoadState loadState = LoadState.FirstLoad;
        LoadData loadData = CreateLoadAnimationClipData(detailedType, _tmpStrBuilder, true, onLoadedCallBack, out loadState);

        return Load(loadData, loadState) as LoadingAnimClip;
    }

    /// <summary>
    /// アニメーション クリップ のロード
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    /// <remarks>isPriorityで優先度を指定すると、キャッシュ済みならば高優先度でロードするようになる</remarks>
    private LoadData CreateLoadAnimationClipData(DRConstant.DetailedAssetBundleType detailedType, StringBuilder path, bool isPriority, System.Action onLoadedCallBack, out LoadState loadState)
    {
        string dicPath = path.ToString();

        LoadData resultLoadData = null;
        if (LoadedDataDictionary.TryGetValue(dicPath, out resultLoadData) == true)
        {
            loadState = LoadState.Loaded;
        }
        else if (NowLoadingDataDictionary.TryGetValue(dicPath, out resultLoadData) == true)
        {
            loadState = LoadState.Loading;
        }
        else
        {
            loadState = LoadState.FirstLoad;
        }

        // Each call gets its own holder. Only the bundle is shared through the dictionaries.
        LoadingAnimClip retObj = new LoadingAnimClip();
        A_BundleFile bundlePref = new FileAnimationClip();

        return new LoadAnimationClipData(DRConstant.RoughAssetBundleType.AnimationClip, detailedType,
            path, isPriority, bundlePref, retObj, onLoadedCallBack);
    }

    /// <summary>
    /// アニメーション クリップ のロード試行
    /// </summary>
    /// <param name="data"></param>
    private void TryLoadAnimationClip(LoadAnimationClipData data)
    {
        // SysGame.Bundle fills the FileAnimationClip, and FirstLoadCheck polls its isDone.
        FileAnimationClip bundle = data.Bundle as FileAnimationClip;
        SysGame.Bundle.LoadAnimationClip(data.Path.ToString(), bundle, data.IsPriority);
    }


    /// <summary>
    /// モデル用のマテリアルが必要な場合のダウンロード
    /// </summary>
    /// <param name="detailedType"></param>
    /// <param name="unitFileName"></param>
    /// <returns></returns>
    public Material LoadModelMaterial(DRConstant.DetailedAssetBundleType detailedType, StringBuilder unitFileName, System.Action onLoadedCallBack = null)
    {
        // Builds the model texture path from the head, body or face folder, the file name and the
        // extension. It always loads into a new material with no placeholder. Model texture types
        // bypass request sharing in CreateLoadTextureData, so the material belongs to this call
        // alone, and no download check is made here.
        _tmpStrBuilder.Length = 0;
        switch (detailedType)
        {
            case DRConstant.DetailedAssetBundleType.TexUnitModelHead:
                _tmpStrBuilder.Append(DRResourceConstant.Const.TEX_MODEL_H_PATH);
                break;
            case DRConstant.DetailedAssetBundleType.TexUnitModelBody:
                _tmpStrBuilder.Append(DRResourceConstant.Const.TEX_MODEL_B_PATH);
                break;
            case DRConstant.DetailedAssetBundleType.TexUnitModelFace:
                _tmpStrBuilder.Append(DRResourceConstant.Const.TEX_MODEL_F_PATH);
                break;
        }
        _tmpStrBuilder.Append(unitFileName);
        _tmpStrBuilder.Append(DRResourceConstant.Const.ASSETBUNDLE_EXTENSION);

        // The new material is the last and only entry in the new request's list, so GetRespons
        // returns it.
        LoadData loadData = CreateLoadTextureData(detailedType, _tmpStrBuilder, true, null, new Material(_materialShader), true, onLoadedCallBack);

        LoadState loadState = LoadState.FirstLoad;
        LoadData loadedData = null;
        if (LoadedDataDictionary.TryGetValue(loadData.Path.ToString(), out loadedData) == true)
        {
            loadState = LoadState.Loaded;
        }
        else if (NowLoadingDataDictionary.TryGetValue(loadData.Path.ToString(), out loadedData) == true)
        {
            loadState = LoadState.Loading;
        }
        else
        {
            loadState = LoadState.FirstLoad;
        }

        return Load(loadData, loadState) as Material;
    }

    /// <summary>
    /// ナビ用のマテリアルが必要な場合のダウンロード
    /// </summary>
    /// <param name="nowUITex"></param>
    /// <param name="iconType"></param>
    /// <returns></returns>
    public Material LoadNaviMaterial(UITexture nowUITex, DRTutorialData.IconTypeID iconType = DRTutorialData.IconTypeID.NONE, System.Action onLoadedCallBack = null)
    {
        // Navigation icon files are numbered from one. The file number is the icon type's integer
        // value plus one, written with two digits, so a value of 4 gives 05 and a value of 11
        // gives 12.
        _tmpStrBuilder.Length = 0;
        _tmpStrBuilder.Append(DRResourceConstant.Const.TEX_NAVI_PATH);
        _tmpStrBuilder.Append(string.Format("{0:D2}", (int)iconType + 1));
        _tmpStrBuilder.Append(DRResourceConstant.Const.ASSETBUNDLE_EXTENSION);

        // The UITexture receives the navi placeholder. Because a UITexture target adds no
        // material, the returned Material is null unless another request sharing this path
        // attached one.
        LoadData loadData = CreateLoadTextureData(DRConstant.DetailedAssetBundleType.TexNavi, _tmpStrBuilder, true, nowUITex, null, false, onLoadedCallBack);

        LoadState loadState = LoadState.FirstLoad;
        LoadData loadedData = null;
        if (LoadedDataDictionary.TryGetValue(loadData.Path.ToString(), out loadedData) == true)
        {
            loadState = LoadState.Loaded;
        }
        else if (NowLoadingDataDictionary.TryGetValue(loadData.Path.ToString(), out loadedData) == true)
        {
            loadState = LoadState.Loading;
        }
        else
        {
            loadState = LoadState.FirstLoad;
        }

        // The UITexture itself is filled by ApplyObject when the bundle is done, whatever this
        // call returns.
        return Load(loadData, loadState) as Material;
    }
    //=========================================================================================
}
