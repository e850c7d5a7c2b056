/*
 * Loads a scene additively and waits until it is done. It then finds the root object named after
 * the scene with "Root" appended and passes it to DRSceneCachesCtrl (cache only) or
 * DRSceneTransCtrl (transition). Finally it removes this component.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// シーンを追加で読み込み、ルート(<シーン名>Root)を遷移またはキャッシュに渡す
/// 読み込みが終わると自分を破棄する
/// </summary>
public class DRSceneLoader : MonoBehaviour
{
	/// <summary>読み込み中のシーン名</summary>
	public string LoadingSceneName { get; private set; }

	/// <summary>
	/// 読み込み開始
	/// </summary>
	/// <param name="sceneName">シーン名</param>
	/// <param name="isOnlyCache">true ならキャッシュするだけで遷移しない</param>
	public void StartLoad(string sceneName, bool isOnlyCache)
	{
		// Set before loading starts, so it names the scene while the load is still running.
		LoadingSceneName = sceneName;
		StartCoroutine(Load(sceneName, isOnlyCache));
	}

	private IEnumerator Load(string sceneName, bool isOnlyCache)
	{
		AsyncOperation operation = Application.LoadLevelAdditiveAsync(sceneName);
		while (!operation.isDone)
		{
			yield return 0;
		}

		// GameObject.Find returns active objects only; for example, "HomeScene" looks for
		// "HomeSceneRoot".
		GameObject rootObj = GameObject.Find(sceneName + "Root");
		if (rootObj == null)
		{
			Debug.LogError("DRSceneLoader: " + sceneName + "Root が見つかりません");
		}
		else if (isOnlyCache)
		{
			DRSceneCachesCtrl.Inst.Cache(sceneName, rootObj);
		}
		else
		{
			DRSceneTransCtrl.Inst.OnLoadedScene(sceneName);
		}

		// Removes only this component, not its GameObject. It also runs when no root was found,
		// and in that case neither controller is told.
		Destroy(this);
	}
}
