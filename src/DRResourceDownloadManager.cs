/*
 * Queues asset bundle downloads and runs them one at a time in a coroutine on a lazily created
 * singleton that survives scene loads. Each path is fetched from resourceUrl plus the path and
 * written under FileContentPath at the same relative path. Its callback is then invoked with that
 * path whether the download succeeded or failed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// リソースサーバからアセットバンドルを一つずつダウンロードして端末に保存する
/// パスはプラットフォームのパス（PLATFORM_PATH）付きで受け取り、終わったら同じパスで通知する
/// </summary>
public class DRResourceDownloadManager : MonoBehaviour
{
	public delegate void OnFinishDownload(StringBuilder path);

	private static DRResourceDownloadManager _instance = null;
	public static DRResourceDownloadManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject managerObj = new GameObject("DRResourceDownloadManager");
				DontDestroyOnLoad(managerObj);
				_instance = managerObj.AddComponent<DRResourceDownloadManager>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// マニフェスト（ダウンロードできるファイルの一覧）のURL
	/// </summary>
	public string ManifestURL
	{
		get { return WWWTemplete.resourceUrl + DRConstant.AssetBundleStartPath + DRConstant.ManifestName; }
	}

	/// <summary>
	/// ダウンロード待ちのパスと終了時の通知先
	/// </summary>
	private List<KeyValuePair<string, OnFinishDownload>> DownloadList = new List<KeyValuePair<string, OnFinishDownload>>();

	private bool IsDownloading = false;

	/// <summary>
	/// 個別ダウンロードの開始（順番待ちに入れる）
	/// </summary>
	public void StartDownloadForSeparate(string path, OnFinishDownload onFinished)
	{
		DownloadList.Add(new KeyValuePair<string, OnFinishDownload>(path, onFinished));

		// The running coroutine rechecks the list on every loop, so entries added meanwhile are
		// picked up without starting a second coroutine.
		if (IsDownloading == false)
		{
			StartCoroutine(Download());
		}
	}

	/// <summary>
	/// 順番待ちのダウンロードを取り消す
	/// </summary>
	public void ClearDownloadList()
	{
		// Only waiting entries are dropped. The entry already taken off the list still finishes
		// and its callback still fires, while cleared entries never get theirs.
		DownloadList.Clear();
	}

	private IEnumerator Download()
	{
		IsDownloading = true;

		while (DownloadList.Count > 0)
		{
			KeyValuePair<string, OnFinishDownload> target = DownloadList[0];
			DownloadList.RemoveAt(0);

			using (WWW www = new WWW(WWWTemplete.resourceUrl + target.Key))
			{
				yield return www;

				if (string.IsNullOrEmpty(www.error))
				{
					// 端末の保存先に同じパスで書き込む
					string savePath = SysGame.File.FileContentPath + target.Key;
					// Creates any missing parent folders so WriteAllBytes does not fail on a new
					// subdirectory.
					Directory.CreateDirectory(Path.GetDirectoryName(savePath));
					File.WriteAllBytes(savePath, www.bytes);
				}
				else
				{
					Debug.LogWarning("DRResourceDownloadManager: " + target.Key + " : " + www.error);
				}
			}

			if (target.Value != null)
			{
				// The callback also runs after a failed download, so the receiver must check for
				// itself whether the file was written.
				target.Value(new StringBuilder(target.Key));
			}
		}

		IsDownloading = false;
	}
}
