/*
 * Static access to the DRSystemUIManager on the object named by GameObjectName. It forwards the
 * capture-mode text toggle and the date-check skip flag to that manager.
 */
using UnityEngine;

/// <summary>
/// 共通のシステムUIに関するUtility関数群
/// </summary>
public static class DRSystemUIUtility
{
	/// <summary>システムUIマネージャーのオブジェクト名</summary>
	private const string GameObjectName = "05_CommonSystemUIRoot";

	private static DRSystemUIManager Manager = null;

	/// <summary>
	/// システムUIマネージャーの取得(見つかるまで毎回探し、見つからなければ警告)
	/// </summary>
	private static DRSystemUIManager SystemUIManager
	{
		get
		{
			// The search repeats on every access until it succeeds, so calls made before the root
			// exists only log a warning and do nothing. Once found, the manager is cached; a
			// destroyed manager compares equal to null under Unity's rules, which starts a new
			// search.
			if (Manager == null)
			{
				GameObject rootObj = GameObject.Find(GameObjectName);
				if (rootObj != null)
				{
					Manager = rootObj.GetComponent<DRSystemUIManager>();
				}
			}

			if (Manager == null)
			{
				Debug.LogWarning(GameObjectName + "が見つかれませんでした。");
			}

			return Manager;
		}
	}

	/// <summary>
	/// 開発用の撮影モード中の表示
	/// </summary>
	public static void EnableDevelopCapturedModeText(bool enable)
	{
		// The property is read twice here, so a missing manager logs its warning twice.
		if (SystemUIManager == null)
		{
			return;
		}
		SystemUIManager.EnableDevelopCapturedModeText(enable);
	}

	/// <summary>
	/// 次のシーン開始まで、アプリ復帰時の日付変更チェックをしない
	/// </summary>
	public static void IgnoreApplicationReturnDataChangeCheck(bool ignore)
	{
		if (SystemUIManager == null)
		{
			return;
		}
		SystemUIManager.IsIgnoreApplicationReturnDataChangeCheck = ignore;
	}
}
