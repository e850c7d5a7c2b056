/*
 * Keeps one object that survives scene loads and is created on first access. Its StopDownload
 * clears the resource download manager's queued downloads and then calls the given callback
 * synchronously; when the callback is null it does nothing more.
 */
using UnityEngine;
using System;

/// <summary>
/// 裏で動くリソースダウンロードの管理
/// リソースの更新チェックの前に止めて、書き込み中のファイルと競合しないようにする
/// </summary>
public class DRBGResourceDownloadManager : MonoBehaviour
{
	private static DRBGResourceDownloadManager _instance = null;
	public static DRBGResourceDownloadManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject managerObject = new GameObject("DRBGResourceDownloadManager");
				DontDestroyOnLoad(managerObject);
				_instance = managerObject.AddComponent<DRBGResourceDownloadManager>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// 裏のダウンロードを止めてから通知する
	/// </summary>
	public void StopDownload(Action onStopped)
	{
		// 順番待ちのダウンロードを取り消す
		DRResourceDownloadManager.Instance.ClearDownloadList();

		if (onStopped != null)
		{
			onStopped();
		}
	}
}
