/*
 * Keeps downloaded asset bundle files on disk as raw bytes instead of loading them into memory.
 * When a new manifest arrives, OnSuccess compares it with the encrypted copy stored in the content
 * folder and rewrites that copy when anything changed. It then queues every changed entry, and
 * every entry whose file is missing locally, through Download. Download puts requests on a queue
 * that a single ProgressDownload coroutine drains one at a time, writing each successful response
 * through SaveDownloadFile. Deletes and writes of downloaded files are checked with
 * IsUnderContentPath, which rejects paths that resolve outside the content folder, and Awake
 * creates the bundle directories first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// メモリ上にロードするのではなく、生データとしてAssetBundleファイルを保持
/// </summary>
public class DRAssetBundleFileCtrl : MonoBehaviour
{
	private const string BaseURL = "https://assets-develop.example/assets/";
	private const string ManifestName = "Manif.dat";

        #region フィールド

        /// <summary>
        /// DLファイル情報リスト
        /// </summary>
        private Queue<DRDLData> WaitDownloads = new Queue<DRDLData>();

        /// <summary>
        /// ダウンロード中
        /// </summary>
        private bool IsWhileDLCoroutine;

        /// <summary>
        /// AssetBundleの整合性確認用データキー
        /// </summary>
        private string key = "YOUR-16-CHAR-KEY";

        #endregion
        /// <summary>
        /// シングルトン取得
        /// </summary>
        private static DRAssetBundleFileCtrl _instance;
        /// <summary>
        /// Created lazily on first access by attaching the component to the scene manager's object;
        /// later accesses return that same instance.
        /// </summary>
        public static DRAssetBundleFileCtrl Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = DRSceneManager.Inst.gameObject.AddComponent<DRAssetBundleFileCtrl>();
                }
                return _instance;
            }
        }

        #region 初期化
        private void Awake()
        {
            CreateAllDirectory();
        }

        /// <summary>
        /// マニフェスト
        /// </summary>
        /// <param name="PathDatas"></param>
        private void OnSuccess(Dictionary<string, object> PathDatas,string jsonData)
        {
            // Maps save paths, relative to the content folder, to download paths. It is filled by
            // Compare, by the first-run branch, or by the missing-file pass below.
            Dictionary<string, object> DownloadTargets = new Dictionary<string, object>();
            string ManifestPath = SysGame.File.FileContentPath + ManifestName;

            //pathなしのため、デバイスにデータ保存する
            if (File.Exists(SysGame.File.FileContentPath + ManifestName))
            {
                // The stored manifest was encrypted with this same key when it was written, so it
                // must be decrypted before it can be parsed as JSON.
                byte[] data = File.ReadAllBytes(ManifestPath);
                data = Crypto.Decryptor(data, this.key);

                string ManifestjsonData = Encoding.Default.GetString(data);
                Dictionary<string, object> Results = MiniJSON.Json.Deserialize(ManifestjsonData) as Dictionary<string, object>;

                // A stored manifest that fails to parse or has no "data" object is treated as
                // empty, so Compare then marks every new entry as changed.
                Dictionary<string, object> PathData = ((Results != null && Results.ContainsKey("data")) ? Results["data"] as Dictionary<string, object> : null) ?? new Dictionary<string, object>();

                // Only new or changed keys are collected; keys that exist only in the old manifest
                // are ignored, so files dropped from the manifest are not deleted here.
                Compare(PathDatas, PathData, ref DownloadTargets);

                // The stored copy is replaced only when at least one entry differs, so an
                // unchanged manifest leaves the file untouched.
                if(DownloadTargets != null && 0 < DownloadTargets.Count)
                {
                    File.Delete(ManifestPath);
                    data = Encoding.Default.GetBytes(jsonData);
                    data = Crypto.Encryptor(data, this.key);
                    File.WriteAllBytes(ManifestPath, data);
                }
            }
            else
            {
                // DownloadTargets now refers to the same dictionary as PathDatas, so the
                // missing-file pass below finds every key already present and adds nothing.
                DownloadTargets = PathDatas;
                byte[] data = Encoding.Default.GetBytes(jsonData);
                data = Crypto.Encryptor(data, this.key);
                File.WriteAllBytes(ManifestPath, data);
            }

            //差分とってないものをダウンロードにターゲットする
            foreach (string key in PathDatas.Keys)
            {
                // Catches files whose manifest entry is unchanged but which no longer exist on the
                // device; these are downloaded again even though Compare skipped them.
                if (!File.Exists(SysGame.File.FileContentPath + key))
                {
                    object outValue = null;
                    // The lookup prevents adding a key twice, since Dictionary.Add throws on a
                    // duplicate key.
                    if (!DownloadTargets.TryGetValue(key, out outValue))
                    {
                        DownloadTargets.Add(key, PathDatas[key]);
                    }
                }
            }

            foreach (string key in DownloadTargets.Keys)
            {
                //マニフェストは先に保存されるので、ダウンロードに失敗しても次回は無いファイルとして取り直すよう前のファイルを消しておく
                string savedPath = SysGame.File.FileContentPath + key;
                // A path resolving outside the content folder is not deleted here and will not be
                // written by SaveDownloadFile, but its download request is still queued.
                if (IsUnderContentPath(savedPath) && File.Exists(savedPath))
                {
                    File.Delete(savedPath);
                }
                // Only queues the request; the actual transfers run one after another in
                // ProgressDownload.
                Download(DownloadTargets[key] as string,key);
            }
        }
        #endregion

        #region ダウンロード

        /// <summary>
        /// ダウンロード
        /// </summary>
        public void Download(string downloadFilePath,string saveFilePath)
        {
            //キューに積む
            this.WaitDownloads.Enqueue(new DRDLData(downloadFilePath, saveFilePath));

                // ProgressDownload sets the flag before its first yield, so later calls in the
                // same loop see it set and only enqueue; the running coroutine picks those entries
                // up because it re-checks the queue after each item.
                if (!IsWhileDLCoroutine)
                {
                    //ダウンロード開始
                    StartCoroutine("ProgressDownload");
                }
        }

        /// <summary>
        /// ダウンロードの流れ
        /// </summary>
        /// <returns></returns>
        private IEnumerator ProgressDownload()
        {
            // The flag is set here and cleared after each item with no yield in between, so other
            // callers see it cleared only after the queue has emptied.
            while (0 < this.WaitDownloads.Count)
            {
                //ダウンロードフラグON
                IsWhileDLCoroutine = true;

                //先頭のキューを出す
                DRDLData filePath = this.WaitDownloads.Dequeue();

                //DLパス作成
                string DownloadURL = BaseURL + filePath.DLFilePath;

                //ダウンロード処理
                WWW www = new WWW(DownloadURL);

                //ダウンロード処理完了待ち
                yield return www;

                // A failed request is dropped: nothing is saved and it is not re-queued. Because
                // its old file was deleted beforehand, the next manifest check finds it missing
                // and requests it again.
                if (www.isDone && www.error == null)
                {
                    //バイナリ保存
                    this.SaveDownloadFile(www.bytes, filePath.SaveFilePath);
                }

                //ダウンロードフラグOFF
                IsWhileDLCoroutine = false;
            }

            StopCoroutine("ProgressDownload");

        }
        #endregion

        /// <summary>
        /// 保存
        /// </summary>
        private void SaveDownloadFile(byte[] saveData, string filePath)
        {
            // 保存ファイル
            string SaveDataPath = SysGame.File.FileContentPath + filePath;

            try
            {
                // Checked again here because Download is public and can be called with any save
                // path, not only those OnSuccess has filtered.
                if (!IsUnderContentPath(SaveDataPath))
                {
                    Debug.LogWarning("Couldn't save file outside content path: " + filePath);
                    return;
                }
                // Any IO exception, for example a missing directory, is logged and the file is
                // skipped, leaving it absent so that the missing-file pass in OnSuccess requests
                // it next time.
                File.WriteAllBytes(SaveDataPath, saveData);
            }
            catch (Exception e)
            {
                // ファイルを書き込みできなかった時の
                Debug.LogWarning("Couldn't save file: " + System.Environment.NewLine + e);
            }
        }

        /// <summary>
        /// 保存先がコンテンツフォルダ内に収まっているか
        /// </summary>
        private static bool IsUnderContentPath(string fullPath)
        {
            // Both paths are resolved to absolute form so that segments such as ".." are collapsed
            // before the prefix test.
            string basePath = SysGame.File.FileContentPath;
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
            // When the base ends with a separator, the resolved base gets exactly one trailing
            // separator, so a sibling folder such as "content2" is not accepted as lying under
            // "content/". An empty base falls back to the current directory.
            if (string.IsNullOrEmpty(basePath) || basePath.EndsWith("/") || basePath.EndsWith("\\"))
            {
                baseFull = baseFull.TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
            }
            string targetFull = Path.GetFullPath(fullPath);
            // The target must be strictly longer than the base, which rejects the base folder
            // itself. Example: base "/d/c/" accepts "/d/c/a.bin" but rejects "/d/c/../x", which
            // resolves to "/d/x". The comparison is ordinal and therefore case-sensitive.
            return targetFull.Length > baseFull.Length && targetFull.StartsWith(baseFull, StringComparison.Ordinal);
        }

        //最初にDLされるAssetBundleの保存先をすべて作る
        private void CreateAllDirectory()
        {
            //保存パスをすべて取得
            List<string> pathAll = new List<string>();
            // Covers the DetailedAssetBundleType values 0 through 44 by casting each index.
            for (int i = 0; i < 45; i++)
            {
                pathAll.Add(DRUtility.GetAssetBundleTerminalFullDirectoryPath((DRConstant.DetailedAssetBundleType)i));
            }

            //フォルダを自動生成する。
            try
            {
                List<string> pathList = null;
                
                StringBuilder buf = new StringBuilder();
                StringBuilder info = new StringBuilder();
                string[] strArrayF = null;
                string[] strArrayL = null;
                
                
                foreach (string path in pathAll)
                {
                    buf = new StringBuilder();
                    // Drops the last segment, which is the file name or the empty part after a
                    // trailing slash, and rebuilds the folder prefix with "/" after each remaining
                    // segment.
                    strArrayF = path.Split('/');
                    for (int j = 0; j < strArrayF.Length - 1; j++)
                    {
                        buf.Append(strArrayF[j]);
                        buf.Append("/");
                    }

                    pathList = new List<string>();

                    strArrayL = buf.ToString().Split('/');
                    //初期フォルダは無視
                    info = new StringBuilder();
                    info.Append(strArrayF[0]);
                    info.Append("/");
                    // Stores each cumulative prefix from the second level down. Example:
                    // "root/ab/x/file" yields "root/ab/" and "root/ab/x/"; "root/" alone is never
                    // created.
                    for (int j = 1; j < strArrayF.Length - 1; j++)
                    {
                        info.Append(strArrayL[j]);
                        info.Append("/");
                        pathList.Add(info.ToString());
                    }
                    //存在しないディレクトリを生成する
                    foreach (string p in pathList)
                    {
                        // Directory.CreateDirectory also creates missing parents; the check only
                        // skips levels that already exist.
                        if (!Directory.Exists(p))
                        {
                            Directory.CreateDirectory(p);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #region 連想配列を比較して、差分のある情報を割り出す
        /// <summary>
        /// 連想配列を比較して、差分のある情報を割り出す
        /// </summary>
        /// <param name="newData"></param>
        /// <param name="oldData"></param>
        private void Compare(Dictionary<string, object> newData,
                            Dictionary<string, object> oldData,
                            ref Dictionary<string, object> retData)
        {
            foreach (string key in newData.Keys)
            {
                bool isChanged = false;
                string newValue = newData[key] as string;

                object outValue = null;
                if( oldData.TryGetValue(key,out outValue) )
                {
                    string oldValue = outValue as string;
                    // Values are compared as strings with a culture-sensitive String.Compare. A
                    // non-string value becomes null, and null compares equal only to null.
                    // Example: old "h1" and new "h2" marks the key as changed.
                    if( 0 != String.Compare(oldValue,newValue))
                    {
                        isChanged = true;
                    }
                }
                else
                {
                    isChanged = true;
                }

                if(isChanged)
                {
                    // Add throws if retData already holds the key, so the caller has to pass a
                    // dictionary without these keys; OnSuccess passes a new, empty one.
                    retData.Add(key, newValue);
                }
             }

        }
        #endregion
        /// <summary>
        /// Resolves under the type's asset bundle directory, whereas the other methods here resolve
        /// paths relative to the content folder.
        /// </summary>
        public bool IsExists(DRConstant.DetailedAssetBundleType type, string filePath)
        {
            return File.Exists(DRUtility.GetAssetBundleDirectoryPath(type) + filePath);
        }

        /// <summary>
        /// ファイル読み込み
        /// </summary>
        /// <param name="filePath"></param>
        private void ReadAssetBundleFile(string filePath)
        {
            // A missing file makes File.ReadAllBytes throw, and nothing in this method catches it.
            string fullPath = SysGame.File.FileContentPath + filePath;

            // 読み込みファイル
            byte[] data = File.ReadAllBytes(fullPath);

            data = Crypto.Decryptor(data, key);
        }

        /// <summary>
        /// ダウンロードデータクラス
        /// </summary>
        public class DRDLData
        {
            /// <summary>
            /// DL先ファイルパス
            /// </summary>
            public string DLFilePath;

            /// <summary>
            /// 保存先ファイルパス
            /// </summary>
            public string SaveFilePath;

            /// <summary>
            /// The download path is appended to the base URL in ProgressDownload; the save path is
            /// relative to the content folder.
            /// </summary>
            public DRDLData(string dlFilePath, string saveFilePath)
            {
                this.DLFilePath = dlFilePath;
                this.SaveFilePath = saveFilePath;
            }
        }
    }
