using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using UnityEngine;
using WebApi;

/// <summary>
/// The server stand-in (stubs/GameServer), started in the test's process on a free loopback port over a master folder of
/// its own; the client finds it through Preferences, which reads the port from GAME_SERVER_PORT.
/// </summary>
public class ServerFixture : IDisposable
{
	public const string SETTINGS = "key,value\n'app_url_ios','-'\n'app_url_android','-'\n'date_change_time','4'\n" +
		"'last_sync_time','2020-01-01 00:00:00'\n'asset_update_time','2020-01-01 00:00:00'\n'master_data_encrypt','1'\n";

	public readonly int Port;
	public readonly string Repo;
	public readonly string MasterFolder;
	readonly GameServerStandIn.GameServer process;

	/// <summary>The in-process server, for a test's own calls into its state.</summary>
	public GameServerStandIn.GameServer Server { get { return process; } }

	public ServerFixture()
	{
		Repo = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(SourcePath()), "..", ".."));
		MasterFolder = Path.Combine(Path.GetTempPath(), "network-tests-" + Guid.NewGuid().ToString("N"), "masters");
		Directory.CreateDirectory(MasterFolder);
		// The tables in the client's form: the column line, then SQL values. The settings ask for
		// the master tables deflated and in Base64.
		WriteTable("settings", SETTINGS);
		WriteTable(NetworkTests.TABLE, "id,description\n1,'alpha'\n2,'beta'\n3,'gamma'\n");
		// the data managers link the tutorial's gacha (type 12), whose id the tutorial draw sends
		WriteTable("gachas", "id,type,name,description,consume_type,max_draw_count,image_id,end_at\n99999,12,'First draw','Tutorial gacha',2,1,1,'2099/12/31 23:59:59'\n");
		// and the stones, packs and feedback shops (1, 2, 3)
		WriteTable("shops", "id,name\n1,'Stones'\n2,'Packs'\n3,'Feedback'\n");

		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();

		process = new GameServerStandIn.GameServer(Port, MasterFolder, null, Path.Combine(Repo, "Resources"));
		process.Start();
		Environment.SetEnvironmentVariable(Preferences.SERVER_PORT_VARIABLE, Port.ToString());
	}

	static string SourcePath([CallerFilePath] string path = null) { return path; }

	public void WriteTable(string table, string text)
	{
		File.WriteAllText(Path.Combine(MasterFolder, table + ".csv"), text);
	}

	/// <summary>A fresh client: engine, prefs, file system, server setting and database, as the start sets them up.</summary>
	public void ResetClient()
	{
		EngineHost.Reset();
		EngineHost.ResourcesRoot = Path.Combine(Repo, "Resources");
		EngineHost.DataRoot = Path.Combine(Path.GetDirectoryName(MasterFolder), "unity-data-" + Guid.NewGuid().ToString("N"));
		PlayerPrefs.DeleteAll();

		SysGame.CommunicationEnabled = true;
		SysGame.File = new GameObject("SysFile").AddComponent<SysFile>();
		SysGame.Config = new Preferences();
		SysGame.Config.Init();
		// The templates read the setting once; point them at it again for this test's port.
		WWWTemplete.ChangeServer(WWWTemplete.urlList[0]);
		WWWTemplete.ChangeMasterServer(WWWTemplete.masterUrlList[0]);
		WWWTemplete.ChangeResourceServer(WWWTemplete.resourceUrlList[0]);
		HttpRequest.SessionID = null;
		DRTemporaryGameData.Network.SecretCode = null;
		DRTemporaryGameData.Network.GlobalIpAddress = null;
		DRDatabaseManager.Instance.Start();
	}

	/// <summary>Runs the frame loop until the request that start made reports its success.</summary>
	public static bool Run(Action<DRNetworkEventDefault.SuccessEvent> start)
	{
		bool done = false;
		start(() => done = true);
		EngineHost.Run(3000, () => done);
		return done;
	}

	public static T Ctrl<T>(DRConstant.ECommunicationType type) where T : NetworkBase
	{
		return (T)DRCommunicationManager.StartCommunication(type, false, true);
	}

	public static DRNetworkEventDefault Event(DRNetworkEventDefault.SuccessEvent onSuccess)
	{
		var ev = new DRNetworkEventDefault();
		ev.OnSuccess = onSuccess;
		return ev;
	}

	public static bool Login()
	{
		return Run(ok => Ctrl<DRPostLoginNetworkCtrl>(DRConstant.ECommunicationType.PostLogin).Init(false, Event(ok)));
	}

	/// <summary>As the start does: login, the settings, every master table of the folder, the home data, then the data managers.</summary>
	public bool StartSession()
	{
		if (!Login() || !Run(ok => Ctrl<DRGetSettingsNetworkCtrl>(DRConstant.ECommunicationType.GetSettings).Init(Event(ok)))) return false;
		DRData.DRDataManager.Instance.InitializeParameterManager();
		// the folder's tables that the client defines (a server-only table such as banners stays on the server)
		string[] tables = Directory.GetFiles(MasterFolder, "*.csv").Select(Path.GetFileNameWithoutExtension)
			.Where(t => t != "settings" && File.Exists(Path.Combine(Repo, "Resources", "Database", "TableCreates", t + ".txt"))).ToArray();
		if (!Run(ok => Ctrl<DRGetMasterNetworkCtrl>(DRConstant.ECommunicationType.GetMasterTable).Init(string.Join(",", tables), DRData.DRDataManager.Instance.ParameterManager.ServerInfos.LastSyncTime, Event(ok)))) return false;
		foreach (string table in tables) DRDatabaseManager.Instance.FileLoadTableToDB(table);
		if (!Run(ok => Ctrl<DRGetUserHomeNetworkCtrl>(DRConstant.ECommunicationType.GetUserHome).Init(Event(ok)))) return false;
		DRData.DRDataManager.Instance.Initialize();
		return true;
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable(Preferences.SERVER_PORT_VARIABLE, null);
		process.Stop();
		try { Directory.Delete(Path.GetDirectoryName(MasterFolder), true); } catch (Exception) { }
	}
}
