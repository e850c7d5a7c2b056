/*
 * Queues asset bundle loads and drives them from Update in small batches; each FileNode runs its
 * own coroutine that downloads through WWW and fills an A_BundleFile handle that the caller polls
 * through isDone. Loaded objects go into a static name-keyed cache shared by all SysBundle
 * instances, so later requests for a cached name are answered at once. A per-name counter records
 * whether a request for the same file is already queued, and later nodes for that file wait a
 * frame before checking the cache. Scenes are loaded additively by name once their bundle arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;

public class SysBundle : MonoBehaviour {
	public enum BundleEnvironment {
		StreamingAssets,
		Local,
	}

	[SerializeField]
	BundleEnvironment loadEnvironment = BundleEnvironment.Local;

	/// <summary>
	/// Static, so the cache outlives any one SysBundle; keys are file names cut to their first two
	/// dot-separated parts. Scene entries hold the AssetBundle itself, and other types hold its
	/// main asset.
	/// </summary>
	static Dictionary<string, UnityEngine.Object> AssetList = new Dictionary<string, UnityEngine.Object>();

	/// <summary>
	/// Pending nodes in processing order; the front of the list forms the active batch.
	/// </summary>
	List<FileNode> fileList = new List<FileNode>();
	/// <summary>
	/// Count of queued requests per trimmed file name; a count above zero makes a new node for that
	/// file non-first.
	/// </summary>
	Dictionary<string, int> fileDictionary = new Dictionary<string, int>();

	static readonly int COROUTINE_LOAD_COUNT = 5;
	public int LoadCount = COROUTINE_LOAD_COUNT;
	bool IsLoading;


	#region   MonoBehaviour
	void Awake() {
		LoadCount = COROUTINE_LOAD_COUNT;
	}

	void Update()
	{
		if (fileList.Count == 0) {
			return;
		}

		// Batch size is every node when fewer than LoadCount are queued, otherwise LoadCount - 1;
		// with LoadCount 5, three queued gives 3 and eight queued gives 4.
		int loadCnt = fileList.Count < LoadCount ? fileList.Count : (LoadCount - 1);

		IsLoading = false;
		fileList.GetRange(0, loadCnt).ForEach(node => {
			// StartCoroutine runs until the first yield, which moves the node out of PreLoad, so a
			// node is started once even though it stays in the batch for several frames.
			if (node.IsPreLoad) {
				// コルーチン開始
				StartCoroutine(node.LoadAssetBundle(AssetList));
			}

			if (node.IsDone) {
				if (fileDictionary.ContainsKey(node.FileName)) {
					fileDictionary[node.FileName] -= 1;
					// Clamped at zero because a finished node is visited again every frame until
					// its whole batch is done.
					if (fileDictionary[node.FileName] < 0)  {
						fileDictionary[node.FileName] = 0;
					}
				}
			}

			if (!node.IsDone) {
				IsLoading = true;
			}
		});

		// The batch is removed only as a whole, once no node in it is still loading.
		if (!IsLoading) {
			fileList.RemoveRange(0, loadCnt);
		}
	}

	void OnDestroy()
	{
		// The static cache is not cleared here, unlike in DisposeAll on quit.
		Resources.UnloadUnusedAssets();
	}

	void OnApplicationQuit()
	{
		DisposeAll();
	}
	#endregion


	/// <summary>
	/// Returns false when name is not cached; otherwise it unloads the entry if it is an
	/// AssetBundle and drops it from the cache.
	/// </summary>
	public bool Dispose(string name) {
		UnityEngine.Object asset = null;
		if (!AssetList.TryGetValue(name, out asset)) {
			return false;
		}

		UnloadAsset(name);
		AssetList.Remove(name);
		return true;
	}

	public void DisposeAll() {
		// UnloadAsset does not change the dictionary, so calling it while iterating Keys is
		// allowed.
		foreach (string key in AssetList.Keys) {
			UnloadAsset(key);
		}

		AssetList.Clear();
		Resources.UnloadUnusedAssets();
	}

	public bool Contains(string name) {
		return AssetList.ContainsKey(name);
	}


	/// <summary>
	/// Only entries that are AssetBundle objects, as stored for scenes, are unloaded and destroyed,
	/// and Unload(false) keeps objects already loaded from them. The indexer throws if name is
	/// absent, so callers check first.
	/// </summary>
	void UnloadAsset(string name) {
		AssetBundle p = AssetList[name] as AssetBundle;
		if (p != null) {
			p.Unload(false);
			Destroy(p);
			p = null;
		}
	}

	/// <summary>
	/// Missing names count as not queued.
	/// </summary>
	bool ContainsFileList(string name) {
		if (fileDictionary.ContainsKey(name)) {
			return (fileDictionary[name] > 0);
		} else {
			return false;
		}
	}


	#region   Read Method

	public void LoadTexture(string name, FileTexture texture, bool isPriority = false) {
		LoadBundleFile(name, texture, FileNode.FileNodeTypes.Texture, isPriority);
	}

	public void LoadPrefab(string name, FilePrefab prefab, bool isPriority = false) {
		LoadBundleFile(name, prefab, FileNode.FileNodeTypes.Prefab, isPriority);
	}

	/// <summary>
	/// Scenes skip the cache check; the node has no handle and uses the constructor's default Local
	/// environment.
	/// </summary>
	public void LoadScene(string name, bool isPriority = false) {
		bool isFirst = !ContainsFileList(name);
		FileNode node = new FileNode(name, null, FileNode.FileNodeTypes.Scene, isPriority, isFirst);
		fileList.Add(node);

		// Counted so that later requests for the same file become non-first and wait for this one.
		if (!fileDictionary.ContainsKey(node.FileName)) {
			fileDictionary.Add(node.FileName, 1);
		} else {
			fileDictionary[node.FileName] += 1;
		}
	}

	public void LoadSound(string name, FileSound sound, bool isPriority = false) {
		LoadBundleFile(name, sound, FileNode.FileNodeTypes.Sound, isPriority);
	}

	public void LoadScriptableObject(string name, FileScriptableObj scriptobj, bool isPriority = false) {
		LoadBundleFile(name, scriptobj, FileNode.FileNodeTypes.ScriptableObject, isPriority);
	}

	public void LoadAnimation(string name, FileAnimation animation, bool isPriority = false) {
		LoadBundleFile(name, animation, FileNode.FileNodeTypes.Animation, isPriority);
	}

	public void LoadAnimationName(string name, FileAnimationNameSetting animation, bool isPriority = false) {
		LoadBundleFile(name, animation, FileNode.FileNodeTypes.AnimationName, isPriority);
	}

	public void LoadAnimationClip(string name, FileAnimationClip animation, bool isPriority = false) {
		LoadBundleFile(name, animation, FileNode.FileNodeTypes.AnimationClip, isPriority); }

	void LoadBundleFile(string name, A_BundleFile bundle, FileNode.FileNodeTypes type, bool isPriority)
	{
		// Trimmed the same way as in FileNode, e.g. "chara/a.tex.ab" becomes "chara/a.tex" and
		// "chara/a" stays as is, so the lookup matches the key a node stores.
		string[] splitName = name.Split('.');
		string checkName = splitName.Length == 1 ? splitName[0] : splitName[0] + '.' + splitName[1];
		UnityEngine.Object loadedAsset = null;
		// A cache hit fills the handle at once and queues nothing.
		if (AssetList.TryGetValue(checkName, out loadedAsset)) {
			bundle.bundle = loadedAsset;
			bundle.isDone = true;
			return;
		}

		bool isFirst = !ContainsFileList(name);
		FileNode node = new FileNode(name, bundle, type, isPriority, isFirst, loadEnvironment);

		// Priority nodes go after the last queued priority node; when there is none, or for
		// textures, they go to index 1, behind the head node, which may already be loading.
		if (isPriority) {
			if (fileList.Count == 0) {
				fileList.Add(node);
			} else {
				int insertIndex = fileList.FindLastIndex(v => v.IsPriority);
				if (insertIndex == -1 || type == FileNode.FileNodeTypes.Texture) {
					fileList.Insert(1, node);
				} else {
					fileList.Insert(insertIndex + 1, node);
				}
			}
		} else {
			// Non-priority textures go right after the first queued node whose FileName equals
			// name, and otherwise go to the end.
			if (type == FileNode.FileNodeTypes.Texture) {
				int index = fileList.FindIndex(queuedNode => (queuedNode.FileName.CompareTo(name) == 0));
				if (index == -1) {
					fileList.Add(node);
				} else {
					fileList.Insert(index + 1, node);
				}
			} else {
				fileList.Add(node);
			}
		}

		if (!fileDictionary.ContainsKey(node.FileName)) {
			fileDictionary.Add(node.FileName, 1);
		} else {
			fileDictionary[node.FileName] += 1;
		}
	}
	#endregion
}


/// <summary>
/// Handle that a caller passes to a Load method and then polls: isDone becomes true on a cache hit,
/// after a load, or on error, when error holds the WWW message and bundle is null.
/// </summary>
public class A_BundleFile {
	public UnityEngine.Object bundle;
	public string error;
	public bool isDone = false;

	public bool isError { get { return !string.IsNullOrEmpty(error);  } }
}


/// <summary>
/// Each subclass only casts bundle, so its property is null when the loaded object is of another
/// type.
/// </summary>
public class FileTexture : A_BundleFile {
	public UnityEngine.Texture2D Texture { get { return bundle as UnityEngine.Texture2D; } }
}


public class FilePrefab : A_BundleFile {
	public UnityEngine.GameObject Prefab { get { return bundle as UnityEngine.GameObject; } }
}


public class FileSound : A_BundleFile {
	public SoundSetting Setting { get { return bundle as SoundSetting; } }

	/// <summary>
	/// Null when the loaded object is not a SoundSetting.
	/// </summary>
	public UnityEngine.AudioClip[] SE {
		get { return (Setting == null) ? null : Setting.SE; }
	}

	public UnityEngine.AudioClip[] BGM {
		get { return (Setting == null) ? null : Setting.BGM; }
	}
}


public class FileScriptableObj : A_BundleFile {
	public UnityEngine.ScriptableObject ScriptObj { get { return bundle as UnityEngine.ScriptableObject; } }
}


public class FileAnimation : A_BundleFile {
	public AnimationSetting Setting { get { return bundle as AnimationSetting; } }

	public UnityEngine.AnimationClip[] Clips {
		get { return (Setting != null) ? Setting.clips : null; }
	}
}


public class FileAnimationNameSetting : A_BundleFile {
	public DRAnimationNameSetting Setting { get { return bundle as DRAnimationNameSetting; } }

	public string[] AnimationNames {
		get { return (Setting != null) ? Setting.AnimationNames : null; }
	}
}


public class FileAnimationClip : A_BundleFile {
	public UnityEngine.AnimationClip Clip { get { return bundle as UnityEngine.AnimationClip; } }
}



/// <summary>
/// One queued load request; its LoadProc state is advanced only by its LoadAssetBundle coroutine
/// and read by SysBundle.Update through IsPreLoad and IsDone.
/// </summary>
public class FileNode {
	// 読み込み優先度
	public bool IsPriority { get; private set; }

	// ファイル名
	private string fileName;
	public string FileName { get { return fileName; } }

	// 読み込みURL
	private string url = string.Empty;
	public string URL { get { return url; } }

	public bool IsFirst { get; private set; }

	// 対象ファイルの読み込みステータス
	public bool IsPreLoad { get { return (proc == LoadProc.PreLoad); } }
	public bool IsDone { get { return (proc == LoadProc.Done); } }


	#region 初期化
	// コンストラクタ
	public FileNode(string name, A_BundleFile bundle, FileNodeTypes ft, bool isPriority, bool isFirst,
	                SysBundle.BundleEnvironment loadEnv = SysBundle.BundleEnvironment.Local) {
		type = ft;
		this.bundle = bundle;
		this.loadEnv = loadEnv;

		IsPriority = isPriority;
		IsFirst = isFirst;

		proc = LoadProc.PreLoad;
		url = string.Empty;
		www = null;

		string[] splitName = name.Split('.');
		// Keeps at most the first two dot-separated parts of name, matching the key that SysBundle
		// uses for its cache.
		fileName = (splitName.Length == 1) ? splitName[0] : splitName[0] + '.' + splitName[1];
	}
	#endregion


	#region アセットバンドルの状態と種類を管理
	// AssetBundleのタイプ
	public enum FileNodeTypes {
		None = 0,
		Texture,
		Prefab,
		Scene,
		Sound,
		Animation,
		ScriptableObject,
		AnimationName,
		AnimationClip,
	}

	// AssetBundleの状態を表す
	public enum LoadProc {
		PreLoad = 0,
		StartLoad,
		Loading,
		AlreadyLoaded,
		Error,
		Complete,
		Done,

		LoadWait = -1,
	}

	LoadProc proc;

	// タイプ
	FileNodeTypes type;
	#endregion


	WWW www;

	SysBundle.BundleEnvironment loadEnv;

	A_BundleFile bundle;


	#region   Coroutine

		// アセットバンドル読み込みURL選択
	public IEnumerator LoadAssetBundle(Dictionary<string, UnityEngine.Object> assetList) {
		// A later request for a file that is already queued yields a bool, which Unity treats as a
		// one-frame wait, then checks the cache; if the file is still not cached, this node
		// downloads it itself.
		if (!IsFirst) {
			proc = LoadProc.LoadWait;
			yield return assetList.ContainsKey(fileName);
		}

		// 読み込み済みかどうか判定
		UnityEngine.Object loadedAsset = null;
		proc = (assetList.TryGetValue(fileName, out loadedAsset)) ? LoadProc.AlreadyLoaded : LoadProc.StartLoad;

		// Cache hit: the stored object is reused without a new download.
		if (proc == LoadProc.AlreadyLoaded) {
			if (type == FileNodeTypes.Scene)
				InstantiateLoadedScene(assetList, loadedAsset);
			else
				InstantiateLoadedAsset(assetList, loadedAsset);

			proc = LoadProc.Done;
			yield break;
		}

		// URL指定
		url = GetPlatformBundlePath() + fileName;

		// WWW実体生成
		www = new WWW(url);

		// 読み込み開始
		proc = LoadProc.Loading;

		// 終了待ち
		yield return www;

		// 読み込みエラーチェック
		proc = string.IsNullOrEmpty(www.error) ? LoadProc.Complete : LoadProc.Error;
		// On error the handle receives the message and isDone; scene nodes have no handle, so only
		// their state moves on to Done.
		if (proc == LoadProc.Error) {
			if (bundle != null) {
				bundle.error = www.error;
				bundle.isDone = true;
				bundle.bundle = null;
			}
		} else {
			// 読み込みアセットを設定
			if (type == FileNodeTypes.Scene) {
				// The scene's AssetBundle is kept and cached so the level can be loaded from it by
				// name.
				InstantiateLoadedScene(assetList, www.assetBundle);
			} else {
				// Only the main asset is cached; Unload(false) then frees the bundle while that
				// asset stays usable.
				InstantiateLoadedAsset(assetList, www.assetBundle.mainAsset);
				www.assetBundle.Unload(false);
			}
		}

		if (www != null) {
			www.Dispose();
			www = null;
		}

		// Done is set only after the handle and cache are filled, which is what Update waits for.
		proc = LoadProc.Done;

		yield break;
	}
	#endregion


	#region   Load
	// 読み込んだアセットの実体化
	void InstantiateLoadedAsset(Dictionary<string, UnityEngine.Object> assetList, UnityEngine.Object asset) {
		// The cache keeps the first object stored for fileName; a later node still puts its own
		// asset on its handle.
		bundle.bundle = asset;
		if (!assetList.ContainsKey(fileName)) {
			assetList.Add(fileName, bundle.bundle);
		}
		// ロード終了
		bundle.isDone = true;
	}


	void InstantiateLoadedScene(Dictionary<string, UnityEngine.Object> assetList, UnityEngine.Object asset) {
		if (!assetList.ContainsKey(fileName)) {
			assetList.Add(fileName, asset);
		}

		// The level name is the last path segment, e.g. "scenes/stage1" loads "stage1", added to
		// the open scene asynchronously.
		string[] splitName = fileName.Split('/');
		Application.LoadLevelAdditiveAsync(splitName[splitName.Length - 1]);

		if (bundle != null) {
			bundle.isDone = true;
		}
	}
	#endregion


	/// <summary>
	/// Does nothing once the coroutine has finished, since it clears www; scene bundles are not
	/// unloaded here.
	/// </summary>
	public void Dispose() {
		if (www == null) {
			return;
		}

		if (type != FileNodeTypes.Scene) {
			www.assetBundle.Unload(false);
		}

		if (www != null) {
			www.Dispose();
			www = null;
		}
	}

	string GetPlatformBundlePath() {
		var sb = new StringBuilder();
		sb.Length = 0;

		switch (loadEnv) {
			case SysBundle.BundleEnvironment.StreamingAssets:
				sb.Append(Application.streamingAssetsPath);
				sb.Append("/");
				break;

			case SysBundle.BundleEnvironment.Local:
				sb.Append(SysGame.File.FileContentPath);
				break;
		}

		if (loadEnv == SysBundle.BundleEnvironment.Local) {
			sb.Insert(0, "file://");
		}

		// predefinedAssetBundle path
		sb.Append("a/");
		return sb.ToString();
	}

	#region debug_log_functions
	static void DebugFileNodeLog(string str) {
	}

	/// <summary>
	/// Logs only when force is true.
	/// </summary>
	static void DebugFileNodeLogError(string str, bool force = false) {
		if (force) {
			Debug.LogError(str);
		}
	}
	#endregion

}
