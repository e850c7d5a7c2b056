/*
 * Static entry points to the background manager, which is found by the object name
 * 00_CommonBackgroundUIRoot. Each call first resolves the manager, caching it once found. When the
 * manager is missing, the call returns quietly with a neutral value: null, false or the zero
 * vector.
 */
using UnityEngine;

/// <summary>
/// 共通UIの背景に関するUtility関数群
/// </summary>
public static class DRBackgroundUIUtility
{
	/// <summary>背景マネージャーのオブジェクト名</summary>
	private const string GameObjectName = "00_CommonBackgroundUIRoot";

	private static DRBackgroundUIManager Manager = null;

	/// <summary>
	/// 背景マネージャーの取得(見つかるまで毎回探し、見つからなければ警告)
	/// </summary>
	private static DRBackgroundUIManager BackgroundUIManager
	{
		get
		{
			// The cached reference compares equal to null again once the manager object is
			// destroyed, so a lost manager is looked up afresh. Every access made while it is
			// missing searches by name and logs a warning.
			if (Manager == null)
			{
				GameObject managerObject = GameObject.Find(GameObjectName);
				if (managerObject != null)
				{
					Manager = managerObject.GetComponent<DRBackgroundUIManager>();
				}
			}

			if (Manager == null)
			{
				Debug.LogWarning(GameObjectName + "が見つかれませんでした。");
			}

			return Manager;
		}
	}

	/// <summary>マップ移動してからシーン遷移する処理</summary>
	public static DRBackgroundMapMover MapMover
	{
		// The getter is read twice in this expression, so a missing manager logs the warning
		// twice.
		get { return (BackgroundUIManager != null) ? BackgroundUIManager.RefMapMover : null; }
	}

	/// <summary>ホームの魔法陣エフェクト</summary>
	public static GameObject HomeMagicCircleEffect
	{
		get { return (BackgroundUIManager != null) ? BackgroundUIManager.RefHomeMagicCircleEffect : null; }
	}

	/// <summary>
	/// 今のシーンに合わせた背景に変える
	/// </summary>
	public static void ChangeBackgroundUI()
	{
		if (BackgroundUIManager == null)
		{
			return;
		}
		// The name from the scene history is preferred; when it is empty, the scene transition
		// controller's current scene name is used.
		string sceneName = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;
		if (string.IsNullOrEmpty(sceneName))
		{
			sceneName = DRSceneTransCtrl.Inst.NowSceneName;
		}
		BackgroundUIManager.ChangeBackgroundUI(sceneName);
	}

	/// <summary>
	/// 背景テクスチャを読み込み中か
	/// </summary>
	public static bool CheckTextureLoading()
	{
		if (BackgroundUIManager == null)
		{
			return false;
		}
		return BackgroundUIManager.IsTextureLoading;
	}

	/// <summary>
	/// 背景を動かし、終わったら receiver に callWhenFinished を送る
	/// </summary>
	public static void MoveBackGroundUI(Vector3 from, Vector3 to, GameObject receiver = null, string callWhenFinished = "")
	{
		if (BackgroundUIManager == null)
		{
			return;
		}
		BackgroundUIManager.MoveBackGroundUI(from, to, receiver, callWhenFinished);
	}

	/// <summary>
	/// 背景の位置
	/// </summary>
	public static Vector3 GetBackgroundPos()
	{
		if (BackgroundUIManager == null)
		{
			return Vector3.zero;
		}
		return BackgroundUIManager.GetBackgroundPos();
	}

	/// <summary>
	/// マップのフォーカス矢印を出すか
	/// </summary>
	public static void EnableMapFocusArrow(bool enable)
	{
		if (BackgroundUIManager == null)
		{
			return;
		}
		BackgroundUIManager.EnableMapFocusArrow(enable);
	}
}
