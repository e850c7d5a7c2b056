/*
 * Scene management root. Awake registers the instance, resets the static flags, creates holder
 * objects if missing, and initializes preloading. Start then loads the common UI scene additively,
 * sets IsLoadedCommonUI, starts the WhenInstantiateSceneMg preload, and asks DRSceneTransCtrl to
 * push the first scene, named by the first child of NowSceneObj.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// シーン管理のルート
/// 表示中のシーン(NowSceneObj の下)とキャッシュしたシーン(SceneCachesObj の下)を持ち、
/// 共通UIのシーンを読み込んでから最初のシーンを開始する
/// </summary>
public class DRSceneManager : MonoBehaviour
{
	#region インスペクター

	/// <summary>表示中のシーンのルートを置く場所</summary>
	public GameObject NowSceneObj;
	/// <summary>キャッシュしたシーンのルートを置く場所</summary>
	public GameObject SceneCachesObj;
	/// <summary>共通UIのシーン名(空なら読み込まない)</summary>
	public string CommonUISceneName;

	#endregion

	/// <summary>
	/// Set in Awake. Inst falls back to FindObjectOfType while it is null, for example before Awake
	/// or after OnDestroy.
	/// </summary>
	private static DRSceneManager Instance = null;

	/// <summary>インスタンス</summary>
	public static DRSceneManager Inst
	{
		get
		{
			if (Instance == null)
			{
				Instance = FindObjectOfType<DRSceneManager>();
			}
			return Instance;
		}
	}

	/// <summary>シーン管理のオブジェクト(シーン関連のコンポーネントはここに付ける)</summary>
	public static GameObject SceneRootObj
	{
		get { return Inst.gameObject; }
	}

	/// <summary>共通UIの読み込みが終わったか</summary>
	public static bool IsLoadedCommonUI { get; private set; }

	/// <summary>遷移先のシーンを初期化するか</summary>
	public static bool IsSceneInitialize { get; set; }

	/// <summary>シーン遷移の制御</summary>
	public DRSceneTransCtrl TransCtrl
	{
		get { return DRSceneTransCtrl.Inst; }
	}

	/// <summary>シーンキャッシュの制御</summary>
	public DRSceneCachesCtrl CachesCtrl
	{
		get { return DRSceneCachesCtrl.Inst; }
	}

	void Awake()
	{
		Instance = this;
		// These are static, so their values outlive an instance; Awake resets them.
		IsLoadedCommonUI = false;
		IsSceneInitialize = true;

		// Missing holders are created as children of this object.
		if (NowSceneObj == null)
		{
			NowSceneObj = new GameObject("NowScene");
			NowSceneObj.transform.parent = transform;
		}
		if (SceneCachesObj == null)
		{
			SceneCachesObj = new GameObject("SceneCaches");
			SceneCachesObj.transform.parent = transform;
		}

		DRPreResourceLoadCtrl.Instance.Initialize();
	}

	IEnumerator Start()
	{
		if (!string.IsNullOrEmpty(CommonUISceneName))
		{
			AsyncOperation operation = Application.LoadLevelAdditiveAsync(CommonUISceneName);
			while (!operation.isDone)
			{
				yield return 0;
			}
		}
		// Also set when CommonUISceneName is empty and nothing was loaded.
		IsLoadedCommonUI = true;

		DRPreResourceLoadCtrl.Instance.StartPreLoad(DRConstant.PreLoadType.WhenInstantiateSceneMg);

		// 最初のシーンは NowSceneObj の下に置かれたルート
		if (0 < NowSceneObj.transform.childCount)
		{
			TransCtrl.TryFirstPushScene(NowSceneObj.transform.GetChild(0).name);
		}
	}

	void OnDestroy()
	{
		// Clears the static only when it points at this object, so destroying a different instance
		// leaves the registered one in place.
		if (Instance == this)
		{
			Instance = null;
		}
	}
}
