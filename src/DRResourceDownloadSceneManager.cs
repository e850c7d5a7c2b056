/*
 * Downloads every master table listed in DRTemporaryGameData.DownloadData, one at a time, and then
 * every resource. Each step's callback starts the next one, using MasterIndex and ResourceIndex
 * instead of a loop. When everything is saved, it writes the master update times and the encrypted
 * resource manifest, reloads the database and data, fills the scene schedule from the login bonus
 * flags, and changes scene. A resource that is missing after download or fails to save opens a
 * fatal popup that leads back to the title.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Boomlagoon.JSON;
using DRData;

/// <summary>
/// リソースダウンロードシーンのルート
/// タイトル(DRPreResourceDownloadSceneCommunication)で調べた更新分のマスターとリソースをダウンロードして保存し、
/// データを初期化してから、チュートリアルの進行度とシーンスケジュールが示すシーンへ進む
/// </summary>
public class DRResourceDownloadSceneManager : MonoBehaviour
{
	/// <summary>
	/// ログインボーナスのシーン(閉じるとシーンスケジュールの次へ進む)
	/// </summary>
	private const string LoginBoardBonusSceneName = "HomeLoginBonusScene";
	/// <summary>
	/// Enqueued after the board bonus scene, so when both bonuses were received the board bonus
	/// scene is shown first.
	/// </summary>
	private const string LoginTotalBonusSceneName = "TotalLoginBonusScene";

	/// <summary>
	/// Index in MasterTableNames of the table being requested. It is advanced only in
	/// OnSuccessGetMaster, and no failure callback is set in this class.
	/// </summary>
	private int MasterIndex;
	/// <summary>
	/// Snapshot of the DownloadResources keys taken once in OnFinishMasterDownload; ResourceIndex
	/// walks it in order.
	/// </summary>
	private List<string> ResourcePaths;
	private int ResourceIndex;
	/// <summary>
	/// Added to this GameObject in StartDownload the first time and reused for every resource.
	/// </summary>
	private DRResourceSave ResourceSave;

	private void OnStartScene()
	{
		base.StartCoroutine(StartDownload());
	}

	/// <summary>
	/// OnStartScene はこのシーンを読み込むシーン遷移の中で呼ばれ、遷移中のシーン遷移は捨てられるので
	/// (ダウンロードするものがない時はすぐ次のシーンへ進む)、遷移が終わってから始める
	/// </summary>
	private IEnumerator StartDownload()
	{
		while (DRSceneTransCtrl.Inst.NowSceneName != "ResourceDownloadScene")
		{
			yield return new WaitForEndOfFrame();
		}

		if (ResourceSave == null)
		{
			ResourceSave = gameObject.AddComponent<DRResourceSave>();
		}

		// Resets to the first table, so calling StartDownload again restarts the whole chain.
		MasterIndex = 0;
		DownloadNextMaster();
	}

	/// <summary>
	/// 更新が必要なマスターを一つずつダウンロードする(テーブルのファイルに保存される)
	/// </summary>
	private void DownloadNextMaster()
	{
		// An empty table list goes straight to the resource step. With three names, requests go
		// out for indices 0, 1 and 2, and the call at 3 finishes.
		if (MasterIndex >= DRTemporaryGameData.DownloadData.MasterTableNames.Count)
		{
			OnFinishMasterDownload();
			return;
		}

		DRGetMasterNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetMasterTable) as DRGetMasterNetworkCtrl;
		DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
		networkEvent.OnSuccess = OnSuccessGetMaster;
		// Sends the table name together with the last sync time held by the parameter manager.
		networkCtrl.Init(DRTemporaryGameData.DownloadData.MasterTableNames[MasterIndex], DRDataManager.Instance.ParameterManager.ServerInfos.LastSyncTime, networkEvent);
	}

	private void OnSuccessGetMaster()
	{
		// ローカルのデータアップデートリストをサーバーの時刻にする
		string tableName = DRTemporaryGameData.DownloadData.MasterTableNames[MasterIndex];
		// The local time is copied from the server dictionary only after the download succeeds.
		DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict[tableName] = DRTemporaryGameData.DownloadData.ServerMasterTableUpdateDict[tableName];

		// Advances before asking for the next table, so the next request starts from inside this
		// success callback.
		++MasterIndex;
		DownloadNextMaster();
	}

	private void OnFinishMasterDownload()
	{
		// アップデートリスト更新(次の起動では同じテーブルをダウンロードしない)
		Dictionary<string, string> updateTimesDict = new Dictionary<string, string>();
		// Every entry of LocalMasterTableUpdateDict is saved, not just the tables fetched now.
		// Each is written as a string under the PlayerPrefs key "MasterDataUpdateTimes", with ','
		// and ';' as separators.
		foreach (KeyValuePair<string, System.DateTime> pair in DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict)
		{
			updateTimesDict.Add(pair.Key, DRUtility.Data.DateTimeToString(pair.Value));
		}
		DRUtility.Data.PlayerPrefsWriteDictionary(updateTimesDict, ',', ';', "MasterDataUpdateTimes");

		// DownloadResources はダウンロードするものがない時は null
		ResourcePaths = new List<string>();
		if (DRTemporaryGameData.DownloadData.DownloadResources != null)
		{
			// Resources are downloaded in the dictionary's key order.
			ResourcePaths.AddRange(DRTemporaryGameData.DownloadData.DownloadResources.Keys);
		}
		ResourceIndex = 0;
		DownloadNextResource();
	}

	/// <summary>
	/// リソースを一つずつダウンロードし、保存(zip は展開)する
	/// </summary>
	private void DownloadNextResource()
	{
		if (ResourceIndex >= ResourcePaths.Count)
		{
			OnFinishResourceDownload();
			return;
		}

		// ダウンロードに失敗するとファイルは書かれないので、前のファイルを消しておく
		string filePath = SysGame.File.FileContentPath + ResourcePaths[ResourceIndex];
		// Because the old copy is removed here, a file found in OnFinishDownload can only come
		// from this download.
		if (File.Exists(filePath))
		{
			File.Delete(filePath);
		}
		DRResourceDownloadManager.Instance.StartDownloadForSeparate(ResourcePaths[ResourceIndex], OnFinishDownload);
	}

	private void OnFinishDownload(StringBuilder path)
	{
		string savePath = path.ToString();
		string filePath = SysGame.File.FileContentPath + savePath;
		// Whether the file exists is the only success check for the download itself.
		if (!File.Exists(filePath))
		{
			OnFailedSave(DRConstant.EDownloadResultType.FailDownloadDataNone, savePath);
			return;
		}

		// The whole file is read into memory and handed to DRResourceSave, which calls
		// OnSuccessSave or OnFailedSave.
		ResourceSave.Save(File.ReadAllBytes(filePath), savePath, OnSuccessSave, OnFailedSave, null);
	}

	private void OnSuccessSave(string decompressedPath, List<string> fileList)
	{
		// zip は展開したファイルの一覧を残す(次の起動の DRResourceUpdateCheck.ExistCompressFileIncludes が読む)
		if (decompressedPath.EndsWith(".zip"))
		{
			// Paths are joined with newlines, encoded as UTF-8, encrypted, and written to the name
			// given by GetCompressInfoFileName.
			byte[] fileListBytes = Encoding.UTF8.GetBytes(string.Join("\n", fileList.ToArray()));
			File.WriteAllBytes(DRResourceUpdateCheck.Instance.GetCompressInfoFileName(decompressedPath), Crypto.Encryptor(fileListBytes, ""));
		}
		// Records the value stored for this path in DownloadResources. The 'as string' cast gives
		// null if that value is not a string.
		DRTemporaryGameData.ResourceManifestInfo.SavedFileDict[decompressedPath] = DRTemporaryGameData.DownloadData.DownloadResources[decompressedPath] as string;

		// The next resource starts only after this one has been saved.
		++ResourceIndex;
		DownloadNextResource();
	}

	private void OnFailedSave(DRConstant.EDownloadResultType failType, string savePath)
	{
		Debug.LogWarning("DRResourceDownloadSceneManager: " + savePath + " : " + failType);

		// タイトルからやり直す
		DRCommunicationPopUpUtility.Inst.CreateFatalErrorPopUp(Localization.Get("Communication_Error_Fatal"), ReturnToTitle, null);
	}

	private void ReturnToTitle()
	{
		// Pushes BootTitleScene with a dark fade and asks for the scene to be initialized.
		DRSceneTransCtrl.Inst.PushScene("BootTitleScene", DRFadeManager.FadeType.DarkFade, true, false);
	}

	private void OnFinishResourceDownload()
	{
		// 端末にあるリソースのマニフェスト(次の起動の DRResourceUpdateCheck が読む)、更新がない時は SavedFileDict が null
		if (DRTemporaryGameData.ResourceManifestInfo.SavedFileDict != null)
		{
			// The manifest is written as {"data": {path: value, ...}}, encrypted, to ManifestName
			// under FileContentPath.
			JSONObject savedFiles = new JSONObject();
			foreach (KeyValuePair<string, string> pair in DRTemporaryGameData.ResourceManifestInfo.SavedFileDict)
			{
				savedFiles.Add(pair.Key, pair.Value);
			}
			JSONObject manifest = new JSONObject();
			manifest.Add("data", savedFiles);
			File.WriteAllBytes(SysGame.File.FileContentPath + DRConstant.ManifestName, Crypto.Encryptor(Encoding.UTF8.GetBytes(manifest.ToString()), ""));
		}

		// マスターをDBへ反映してデータを初期化
		DRDatabaseManager.Instance.FileLoadAllToDB(true);
		DRDataManager.Instance.Initialize();

		// ログインボーナスを受け取っていたら、そのシーンを順に見せる
		DRTemporaryGameData.SceneSchedule.Scenes = new Queue<string>();
		if (DRTemporaryGameData.BonusData.GotLoginBoardBonus)
		{
			DRTemporaryGameData.SceneSchedule.Scenes.Enqueue(LoginBoardBonusSceneName);
		}
		if (DRTemporaryGameData.BonusData.GotLoginTotalBonus)
		{
			DRTemporaryGameData.SceneSchedule.Scenes.Enqueue(LoginTotalBonusSceneName);
		}

		// GetNextSceneName may dequeue the first scheduled scene, leaving the rest in the queue.
		DRCommonUIUtility.ChangeScene(GetNextSceneName());
	}

	/// <summary>
	/// チュートリアル中は新規ユーザーなら名前の登録、それ以降はクエストへ(バトルの後と同じ)
	/// 終わっていればシーンスケジュールの先頭、なければホーム
	/// </summary>
	private string GetNextSceneName()
	{
		DRDataTutorial tutorial = DRDataManager.Instance.MiscManager.Tutorial;
		if (!tutorial.IsFinishedTutorial)
		{
			// Progress00 goes to name registration; any other unfinished tutorial state goes to
			// the quest category.
			return (tutorial.TutorialProgress == ETutorialProgress.Progress00) ? DRConstant.Scene.UserNameRegistrationScene.ToString() : DRConstant.Scene.MainQuestCategoryScene.ToString();
		}

		// With both bonuses received, HomeLoginBonusScene is opened now and TotalLoginBonusScene
		// stays queued. An empty queue goes to HomeScene.
		return (DRTemporaryGameData.SceneSchedule.Scenes.Count > 0) ? DRTemporaryGameData.SceneSchedule.Scenes.Dequeue() : "HomeScene";
	}
}
