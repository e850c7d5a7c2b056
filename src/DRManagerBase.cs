/*
 * Finds and caches the single scene object of type T; each closed DRManagerBase<T> type keeps its
 * own cache.
 */
using UnityEngine;

/// <summary>
/// シーンに1つだけ置くマネージャーの取得
/// </summary>
public class DRManagerBase<T> where T : MonoBehaviour
{
	private static T Instance = null;

	/// <summary>シーン上のマネージャー</summary>
	public static T Inst
	{
		get
		{
			if (Instance == null)
			{
				Instance = Object.FindObjectOfType<T>();
			}
			return Instance;
		}
	}
}
