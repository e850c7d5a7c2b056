/*
 * Runs a fixed chain of requests before resource downloads: login, settings, user info, user home,
 * master update times, early master fetch, then stopping background downloads and checking for
 * resource updates. The constructor fills DownloadProcessList and clears the shared download data
 * in DRTemporaryGameData. Init runs the first step, and each success handler calls
 * ExecuteNextProcess to advance CurrentProcess. When the list runs out, a download-size popup
 * appears if resources are pending, and CallWhenFinished runs after it. A failure's popup button
 * routes to OnFailed, which calls CallWhenFailed and clears both callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static DRConstant;
using DRData;

/// <summary>
/// リソースのアップデートチェック処理に必要な通信を行う
/// </summary>
public class DRPreResourceDownloadSceneCommunication
{
	// ===========================================
	// variables : private
	// ===========================================
	//
	private int MasterDownloadCount;

	/// <summary>
	/// Index of the running step in DownloadProcessList; it starts at 0, only ever increases, and
	/// neither Reset nor OnFailed changes it.
	/// </summary>
	private int CurrentProcess;
	private delegate void DownloadProcess();
	/// <summary>
	/// List order is the execution order, and later steps read data that earlier steps store.
	/// </summary>
	private List<DownloadProcess> DownloadProcessList;

	// -------------------------------------------
	// constants : private
	// -------------------------------------------
	//
	private string[] LOAD_AHEAD_MASTERS = new string[] {
		"tips"
	};
	
	// ===========================================
	// properties
	// ===========================================
	//
	public Action CallWhenFinished
	{
		get;
		private set;
	}

	/// <summary>
	/// 通信処理が失敗した時のコールバックを取得・設定
	/// </summary>
	public Action CallWhenFailed
	{
		get;
		private set;
	}

	// ===========================================
	// public methods
	// ===========================================
	//
	public DRPreResourceDownloadSceneCommunication(Action callWhenFinished, Action callWhenFailed)
	{
		// GetSettings must come before GetMasterAhead, which reads ParameterManager after
		// OnSuccessGetSettings initialises it. GetUpdateMaster must also come before it, since it
		// fills MasterTableNames and the server timestamps. CheckResourceUpdate comes last,
		// because it fills the DownloadResources list that CheckDownloadNotification reads.
		DownloadProcessList = new List<DownloadProcess>();
		DownloadProcessList.Add(Login);
		DownloadProcessList.Add(GetSettings);
		DownloadProcessList.Add(PutUserInformation);
		DownloadProcessList.Add(GetUserHome);
		DownloadProcessList.Add(GetUpdateMaster);
		DownloadProcessList.Add(GetMasterAhead);
		DownloadProcessList.Add(CheckResourceUpdate);

		// Clearing the download list here means the final popup only appears if this run's update
		// check stores paths.
		DRTemporaryGameData.DownloadData.DownloadResources = null;
	    DRTemporaryGameData.DownloadData.downloadTotalSize = 0;
	    DRTemporaryGameData.DownloadData.downloadTotalSizeText = string.Empty;

		CallWhenFinished = callWhenFinished;
		CallWhenFailed = callWhenFailed;
	}
	
	/// <summary>
	/// スタート
	/// </summary>
	public void Init()
	{
		// On a new instance CurrentProcess is 0, so this starts Login.
		DownloadProcessList[CurrentProcess]();
	}
	
	/// <summary>
	/// ログイン成功
	/// </summary>
	private void OnSuccessLogin()
	{
		ExecuteNextProcess();
	}
	
	/// <summary>
	/// GetSettings成功
	/// </summary>
	private void OnSuccessGetSettings()
	{
		// ParameterManagerの初期化
		DRDataManager.Instance.InitializeParameterManager();

		// マスターデータのクリアチェック
		DeleteCacheWithRevisionCheck();

		// 次の処理
		ExecuteNextProcess();
	}
	
	/// <summary>
	/// BGResourceDownloadManager.StopDownload処理成功
	/// </summary>
	private void OnSuccessStopBackGroundProcess()
	{
		// The resource update check only starts after background downloads have stopped.
		DRResourceUpdateCheck.Instance.StartCheck(OnSuccessCheckResourceUpdate, false);
	}
	
	/// <summary>
	/// リソースのアップデートチェック成功
	/// </summary>
	private void OnSuccessCheckResourceUpdate()
	{
		// With a null or empty path list, DownloadResources stays null from the constructor, so no
		// download popup is shown.
		if (DRResourceUpdateCheck.Instance.ShouldDLPaths != null && DRResourceUpdateCheck.Instance.ShouldDLPaths.Count > 0)
		{
			DRTemporaryGameData.DownloadData.DownloadResources = DRResourceUpdateCheck.Instance.ShouldDLPaths;
			DRTemporaryGameData.DownloadData.ShouldSoundDownloadResourcesCount = DRResourceUpdateCheck.Instance.ShouldSoundDLCount;
		}

		ExecuteNextProcess();
	}
	
	/// <summary>
	/// マスター更新確認成功
	/// </summary>
	private void OnSuccessGetUpdateMaster(Dictionary<string, DateTime> serverMasterUpdateDict)
	{
		// サーバーのマスターデータのタイムスタンプを保持
		DRTemporaryGameData.DownloadData.ServerMasterTableUpdateDict = serverMasterUpdateDict;
		// Both collections are rebuilt on each master check, so nothing from an earlier run
		// remains.
		DRTemporaryGameData.DownloadData.MasterTableNames = new List<string>();
		DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict = new Dictionary<string, DateTime>();

		DRDatabaseManager dBManager = DRDatabaseManager.Instance;

		// ローカルのマスターデータのタイムスタンプ一覧、テーブル数を調べる
		if (DRPlayerPrefs.HasKey("MasterDataUpdateTimes"))
		{
			// Stored as entries separated by ';', each holding a table name and a time separated
			// by ','; this is the same format that OnSuccessGetMasterAhead writes.
			string masterDataUpdateTimes = DRPlayerPrefs.GetString("MasterDataUpdateTimes");

			string[] masterDataUpdateTimeStrings = masterDataUpdateTimes.Split(';');
			foreach (string masterDataUpdateTimeString in masterDataUpdateTimeStrings)
			{
				// Blank pieces are skipped, for example the empty piece after a trailing ';'.
				string trimString = masterDataUpdateTimeString.Trim();
				if (0 == trimString.Length)
				{
					continue;
				}

				string[] splits = trimString.Split(',');
				string tableName = splits[0];
				DateTime tableUpdateTime = DRUtility.Data.StringToDateTime(splits[1]);

				// A recorded table whose file and directory are both gone is left out, so it
				// counts as missing locally and gets requested again.
				bool existTable = dBManager.FileDoesTableExist(tableName) || dBManager.FileDoesTableDirectoryExist(tableName);
				if (!existTable)
				{
					continue;
				}

				DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict.Add(tableName, tableUpdateTime);
			}
		}

		// ローカルにだけ残ったデータを削除する処理。
		// DownloadManagerのFileDeleteUnusedExistingFilesの処理で
		// ファイルシステム上からは削除されているのでdb上からも削除しておく
		foreach(string tableName in dBManager.FileGetAllDatabaseFileTableNames())
		{
			// Tables present in the database but absent from the local timestamp list are deleted
			// from it.
			if (DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict.ContainsKey(tableName))
			{
				continue;
			}

			dBManager.FileDeleteTable(tableName);
		}

		// 必要なリクエストを設定する
		// ローカルのタイムスタンプを見て、現行と違う物だけ対象に
		foreach(KeyValuePair<string, DateTime> pair in DRTemporaryGameData.DownloadData.ServerMasterTableUpdateDict)
		{
			DateTime localTableUpdateTime;

			string tableName = pair.Key;
			DateTime serverTableUpdateTime = pair.Value;

			bool localUpdateExit = DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict.TryGetValue(tableName, out localTableUpdateTime);
			
			// A table is queued when it is missing locally or its time differs. For example, if
			// the server lists A and B and the local list has A with the same time, only B is
			// added.
			if (!localUpdateExit || localTableUpdateTime != serverTableUpdateTime)
			{
				// GetMasterの処理を行うために、テーブルのリストを更新
				DRTemporaryGameData.DownloadData.MasterTableNames.Add(tableName);
			}
		}
		
		// 次の処理へ。
		ExecuteNextProcess();
	}
	
	/// <summary>
	/// GetMasterAhead成功
	/// </summary>
	private void OnSuccessGetMasterAhead()
	{
		// The count is raised before the comparison. With the single entry in LOAD_AHEAD_MASTERS,
		// the first call raises it to 1, which is not below 1, so the else branch runs.
		if (++MasterDownloadCount < LOAD_AHEAD_MASTERS.Length)
		{
			ExecuteNextProcess();
		}
		else
		{
			// 先読みを行うマスターデータを読み込む
			DRDatabaseManager dBManager = DRDatabaseManager.Instance;
			// Each ahead table is loaded into the database, and the server time is recorded
			// locally, whether or not it was fetched in this run.
			foreach (string tableName in LOAD_AHEAD_MASTERS)
			{
				// DBへ反映
				dBManager.FileLoadTableToDB(tableName);

				// ローカルのデータアップデートリストを更新
				DateTime tableUpdateTime = DRTemporaryGameData.DownloadData.ServerMasterTableUpdateDict[tableName];
				if (DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict.ContainsKey(tableName))
				{
					DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict[tableName] = tableUpdateTime;
				}
				else
				{
					DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict.Add(tableName, tableUpdateTime);
				}
			}

			// アップデートリスト更新
			Dictionary<string, string> updateTimesDict = new Dictionary<string, string>();
			// The whole local list is written back under the key that OnSuccessGetUpdateMaster
			// reads, with ',' inside entries and ';' between them.
			foreach(KeyValuePair<string, DateTime> pair in DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict)
			{
				updateTimesDict.Add(pair.Key, DRUtility.Data.DateTimeToString(pair.Value));
			}
			DRUtility.Data.PlayerPrefsWriteDictionary(updateTimesDict, ',', ';', "MasterDataUpdateTimes");
			
			// マスターの初期化
			DRDataManager.Instance.PreInitialize();
			
			// 次の処理へ
			ExecuteNextProcess();
		}
	}
	
	/// <summary>
	/// PutUserInformation成功
	/// </summary>
	private void OnSuccessPutUserInfo()
	{
		ExecuteNextProcess();
	}
	
	/// <summary>
	/// GetUserHome成功
	/// </summary>
	private void OnSuccessGetUserHome()
	{
		ExecuteNextProcess();
	}

	/// <summary>
	/// リセット
	/// </summary>
	private void Reset()
	{
		// Only the ahead-master counter is reset; CurrentProcess keeps its value.
		MasterDownloadCount = 0;
	}
	
	/// <summary>
	/// コールバックのクリア
	/// </summary>
	private void ClearDelegates()
	{
		CallWhenFinished = null;
		CallWhenFailed = null;
	}

	/// <summary>
	/// 任意の処理が失敗した時
	/// </summary>
	private void OnFailed()
	{
		// The counter is reset before the failure callback, and both callbacks are cleared
		// afterwards.
		Reset();
		if (CallWhenFailed != null)
		{
			CallWhenFailed();
		}
		ClearDelegates();
	}
	
	/// <summary>
	/// 次の処理に進む
	/// </summary>
	private void ExecuteNextProcess()
	{
		// The index is increased before the bounds test. With seven steps, success at index 6
		// makes it 7, which ends the chain.
		CurrentProcess++;
		if (CurrentProcess >= DownloadProcessList.Count)
		{
			CheckDownloadNotification();
		}
		else
		{
			DownloadProcessList[CurrentProcess]();
		}
	}
	
	/// <summary>
	/// ログイン
	/// </summary>
	private void Login()
	{
		// Each request step follows this pattern: start a communication, attach a success handler
		// that advances the chain, and attach OnFailed to the notice popup button.
		DRPostLoginNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(ECommunicationType.PostLogin, false, true) as DRPostLoginNetworkCtrl;
		DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
		networkEvent.OnSuccess = OnSuccessLogin;
		networkEvent.OnClickNoticePopUpButton = OnFailed;
		networkCtrl.Init(false, networkEvent);
	}
	
	/// <summary>
	/// GetSettings処理
	/// </summary>
	private void GetSettings()
	{
		DRGetSettingsNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(ECommunicationType.GetSettings, false, true) as DRGetSettingsNetworkCtrl;
		DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
		networkEvent.OnSuccess = OnSuccessGetSettings;
		networkEvent.OnClickNoticePopUpButton = OnFailed;
		networkCtrl.Init(networkEvent);
	}
	
	/// <summary>
	/// BGResourceDownloadManager.StopDownload処理
	/// </summary>
	private void CheckResourceUpdate()
	{
		// The resource update check is started from the success callback of this stop request, not
		// here.
		DRBGResourceDownloadManager.Instance.StopDownload(OnSuccessStopBackGroundProcess);
	}
	
	/// <summary>
	/// マスター更新確認
	/// </summary>
	private void GetUpdateMaster()
	{
		DRGetUpdateMasterNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(ECommunicationType.GetUpdateMasterTable, false, true) as DRGetUpdateMasterNetworkCtrl;
		DRNetworkEvent<Dictionary<string, DateTime>> networkEvent = new DRNetworkEvent<Dictionary<string, DateTime>>();
		networkEvent.OnSuccess = OnSuccessGetUpdateMaster;
		networkEvent.OnClickNoticePopUpButton = OnFailed;
		networkCtrl.Init(networkEvent);
	}
	
	/// <summary>
	/// マスター先行ダウンロード
	/// </summary>
	private void GetMasterAhead()
	{
		// When the ahead table needs no update, the request is skipped and the success handler is
		// called directly, so the step still completes and the chain moves on.
		if (MasterDownloadCount < LOAD_AHEAD_MASTERS.Length
		&&	DRTemporaryGameData.DownloadData.MasterTableNames.Contains(LOAD_AHEAD_MASTERS[MasterDownloadCount])) 
		{
			string tableName = LOAD_AHEAD_MASTERS[MasterDownloadCount];
			// Removing the name from the shared list keeps the table from being requested a second
			// time from that list.
			DRTemporaryGameData.DownloadData.MasterTableNames.Remove(tableName);

			DRGetMasterNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(ECommunicationType.GetMasterTable, false, true) as DRGetMasterNetworkCtrl;
			DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
			networkEvent.OnSuccess = OnSuccessGetMasterAhead;
			networkEvent.OnClickNoticePopUpButton = OnFailed;
			networkCtrl.Init(tableName, DRDataManager.Instance.ParameterManager.ServerInfos.LastSyncTime, networkEvent);
		}
		else
		{
			OnSuccessGetMasterAhead();
		}
	}
	
	/// <summary>
	/// PUTユーザ情報
	/// </summary>
	private void PutUserInformation()
	{
		// Like the other steps, OnFailed is wired as the OnClickNoticePopUpButton handler for this
		// request.
		DRPutUserInformationNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(ECommunicationType.PutUserInfo, false, true) as DRPutUserInformationNetworkCtrl;
		DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
		networkEvent.OnSuccess = OnSuccessPutUserInfo;
		networkEvent.OnClickNoticePopUpButton = OnFailed;
		networkCtrl.Init(networkEvent);
	}
	
	/// <summary>
	/// GetUserHome処理
	/// </summary>
	private void GetUserHome()
	{
		DRGetUserHomeNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(ECommunicationType.GetUserHome, false, true) as DRGetUserHomeNetworkCtrl;
		DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
		networkEvent.OnSuccess = OnSuccessGetUserHome;
		networkEvent.OnClickNoticePopUpButton = OnFailed;
		networkCtrl.Init(networkEvent, false);
	}

	/// <summary>
	/// アップデートチェックに必要な通信が完了した時に、表示すべきポップアップの処理
	/// </summary>
	private void CheckDownloadNotification()
	{
		// The size shown is downloadTotalSize divided by 1024 twice, so 5242880 is shown as 5.
		if (DRTemporaryGameData.DownloadData.DownloadResources != null
		&&	DRTemporaryGameData.DownloadData.DownloadResources.Count > 0) 
		{
			// Any open communication popup is closed first, before the alert.
			DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
	        DRPopUpUtility.CreateAlertPopup(string.Empty, Localization.Format("Login_Attention_DownloadSize", DRTemporaryGameData.DownloadData.downloadTotalSize / 1024f / 1024f), Localization.Get("Common_Ok"), DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.Game, OnCloseDownloadNotificationPopup);
		}
		else
		{
			OnFinishedAllCommunication();
		}
	}

	/// <summary>
	/// SIMダウンロードの確認ポップアップを閉じた時に呼ばれるコールバック
	/// 最後に行う処理
	/// </summary>
	private void OnCloseDownloadNotificationPopup()
	{
		OnFinishedAllCommunication();
	}

	/// <summary>
	/// 全ての通信が正常に完了した時に呼ばれる処理
	/// </summary>
	private void OnFinishedAllCommunication()
	{
		// The finished callback runs first; the callbacks and step list are cleared afterwards.
		CallWhenFinished();

		ClearDelegates();
		DownloadProcessList.Clear();
	}

	// ===========================================
	// private methods
	// ===========================================
	//
	/// <summary>
	/// キャッシュデータを削除
	/// 
	/// アップデートリストの確認を行ってから
	/// キャッシュデータを削除しても結果的に
	/// リクエストが行われるアップデートリストには
	/// 記載されないのでここで削除を行う。
	/// </summary>
	private void DeleteCacheWithRevisionCheck()
	{
		// Both checks read RevisionParameters, so they must run after the ParameterManager is
		// initialised in OnSuccessGetSettings.
		DeleteMasterDataWithRevisionCheck();
		DeleteResourceDataWithRevisionCheck();
	}
	
	/// <summary>
	/// リビジョンを確認しマスターデータを削除
	/// </summary>
	private void DeleteMasterDataWithRevisionCheck()
	{
		bool checkMaster = false;
		bool checkPrefs = false;

		RevisionParameters revisionParameters = DRDataManager.Instance.ParameterManager.RevisionParameters;
		checkMaster = TakeDifferenceBetweenPrefsRevisionAndInputRevision(DRResourceConstant.Const.SETTINGS_MASTER_CLEAR_REVISION, revisionParameters.MasterClearRevision);
		checkPrefs = TakeDifferenceBetweenPrefsRevisionAndInputRevision(DRResourceConstant.Const.PREFERENCES_MASTER_CLEAR_REVISION, SysGame.Config.PREFERENCES_MASTER_CLEAR_REVISION);
		// A mismatch in either revision wipes the master database. Only the revision that differed
		// is saved, so the next comparison for it finds them equal.
		if (checkMaster || checkPrefs)
		{
			DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			dbManager.DeleteDatabaseFiles();
			dbManager.ResetMasterDownloadTimes();
			dbManager.ResetTableDefinitions();
			if (checkMaster)
			{
				DRPlayerPrefs.SetInt(DRResourceConstant.Const.SETTINGS_MASTER_CLEAR_REVISION, revisionParameters.MasterClearRevision);
			}
			
			if (checkPrefs)
			{
				DRPlayerPrefs.SetInt(DRResourceConstant.Const.PREFERENCES_MASTER_CLEAR_REVISION, SysGame.Config.PREFERENCES_MASTER_CLEAR_REVISION);
			}
		}
	}
	
	/// <summary>
	/// リビジョンを確認しリソースを削除
	/// </summary>
	private void DeleteResourceDataWithRevisionCheck()
	{
		bool checkResource = false;
		bool checkPrefs = false;

		RevisionParameters revisionParameters = DRDataManager.Instance.ParameterManager.RevisionParameters;
		checkResource = TakeDifferenceBetweenPrefsRevisionAndInputRevision(DRResourceConstant.Const.SETTINGS_RESOURCE_CLEAR_REVISION, revisionParameters.ResourceClearRevision);
		checkPrefs = TakeDifferenceBetweenPrefsRevisionAndInputRevision(DRResourceConstant.Const.PREFERENCES_RESOURCE_CLEAR_REVISION, SysGame.Config.PREFERENCES_RESOURCE_CLEAR_REVISION);
		if (checkResource || checkPrefs)
		{
			// Both the cached resources and the stored resource files are cleared.
			DRNetworkUtility.Data.ClearAllResourceCache();
			DRNetworkUtility.Data.DeleteAllResourceCache();

			if (checkResource)
			{
				DRPlayerPrefs.SetInt(DRResourceConstant.Const.SETTINGS_RESOURCE_CLEAR_REVISION, revisionParameters.ResourceClearRevision);
			}

			if (checkPrefs)
			{
				DRPlayerPrefs.SetInt(DRResourceConstant.Const.PREFERENCES_RESOURCE_CLEAR_REVISION, SysGame.Config.PREFERENCES_RESOURCE_CLEAR_REVISION);
			}
		}
	}

	/// <summary>
	/// prefsKeyで保持されているキャッシュデータの最新とinputparamで差があるかを確認する。
	/// 返り値は差異があったら真。
	/// </summary>
	private bool TakeDifferenceBetweenPrefsRevisionAndInputRevision(string prefsKey, int revision)
	{
		// A missing key counts as a difference, so the first run clears the caches. For example, a
		// stored 3 against an input of 4 gives true, and a stored 4 gives false.
		bool existDifference = false;
		if (DRPlayerPrefs.HasKey(prefsKey))
		{
			int revisionValue = DRPlayerPrefs.GetInt(prefsKey);
			if (revisionValue != revision)
			{
				existDifference = true;
			}
		}
		else
		{
			existDifference = true;
		}

		return existDifference;
	}
}
