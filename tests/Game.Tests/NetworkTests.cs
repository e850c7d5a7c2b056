using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using UnityEngine;
using WebApi;
using Xunit;

/// <summary>
/// The game's network controllers on the engine stand-in's frame loop against the server stand-in
/// (stubs/GameServer, started in the test's process on a free loopback port; the client finds it through
/// Preferences, which reads the port from GAME_SERVER_PORT).
/// </summary>
[Collection("engine")]
public class NetworkTests : IClassFixture<NetworkTests.Server>
{
	public const string TABLE = "kuma_tips";

	public class Server : IDisposable
	{
		public readonly int Port;
		public readonly string Repo;
		public readonly string MasterFolder;
		readonly GameServerStandIn.GameServer process;

		public Server()
		{
			Repo = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(SourcePath()), "..", ".."));
			MasterFolder = Path.Combine(Path.GetTempPath(), "network-tests-" + Guid.NewGuid().ToString("N"), "masters");
			Directory.CreateDirectory(MasterFolder);
			// The tables in the client's form: the column line, then SQL values. The settings ask for
			// the master tables deflated and in Base64.
			File.WriteAllText(Path.Combine(MasterFolder, "settings.csv"), "key,value\n'app_url_ios','-'\n'app_url_android','-'\n'date_change_time','4'\n" +
				"'last_sync_time','2020-01-01 00:00:00'\n'asset_update_time','2020-01-01 00:00:00'\n'master_data_encrypt','1'\n");
			File.WriteAllText(Path.Combine(MasterFolder, TABLE + ".csv"), "id,description\n1,'alpha'\n2,'beta'\n3,'gamma'\n");

			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();

			process = new GameServerStandIn.GameServer(Port, MasterFolder);
			process.Start();
			Environment.SetEnvironmentVariable(Preferences.SERVER_PORT_VARIABLE, Port.ToString());
		}

		static string SourcePath([CallerFilePath] string path = null) { return path; }

		public void Dispose()
		{
			Environment.SetEnvironmentVariable(Preferences.SERVER_PORT_VARIABLE, null);
			process.Stop();
			try { Directory.Delete(Path.GetDirectoryName(MasterFolder), true); } catch (Exception) { }
		}
	}

	public NetworkTests(Server server)
	{
		EngineHost.Reset();
		EngineHost.ResourcesRoot = Path.Combine(server.Repo, "Resources");
		EngineHost.DataRoot = Path.Combine(Path.GetDirectoryName(server.MasterFolder), "unity-data-" + Guid.NewGuid().ToString("N"));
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

	static bool Login()
	{
		bool done = false;
		var ctrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostLogin, false, true) as DRPostLoginNetworkCtrl;
		var ev = new DRNetworkEventDefault();
		ev.OnSuccess = () => done = true;
		ctrl.Init(false, ev);
		EngineHost.Run(3000, () => done);
		return done;
	}

	[Fact]
	public void Login_stores_the_session_and_the_master_download_writes_tables_that_the_database_loads()
	{
		Assert.True(Login());
		Assert.False(string.IsNullOrEmpty(HttpRequest.SessionID));
		Assert.False(string.IsNullOrEmpty(DRTemporaryGameData.Network.SecretCode));
		Assert.Equal("127.0.0.1", DRTemporaryGameData.Network.GlobalIpAddress);

		// As the start does: the settings, then the master tables that they describe.
		bool done = false;
		var settings = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetSettings, false, true) as DRGetSettingsNetworkCtrl;
		var ev = new DRNetworkEventDefault();
		ev.OnSuccess = () => done = true;
		settings.Init(ev);
		EngineHost.Run(3000, () => done);
		Assert.True(done);
		DRData.DRDataManager.Instance.InitializeParameterManager();

		done = false;
		var master = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetMasterTable, false, true) as DRGetMasterNetworkCtrl;
		ev = new DRNetworkEventDefault();
		ev.OnSuccess = () => done = true;
		master.Init(TABLE, DRData.DRDataManager.Instance.ParameterManager.ServerInfos.LastSyncTime, ev);
		EngineHost.Run(3000, () => done);
		Assert.True(done);

		Assert.True(DRDatabaseManager.Instance.FileLoadTableToDB(TABLE));
		Assert.Equal(3L, Convert.ToInt64(DRDatabaseManager.Instance.ExecuteScalar("SELECT COUNT(*) FROM " + TABLE)));
		Assert.Equal("beta", DRDatabaseManager.Instance.ExecuteScalar("SELECT description FROM " + TABLE + " WHERE id = 2"));
	}

	[Fact]
	public void An_encrypted_request_body_reaches_the_server_and_comes_back_in_the_home_data()
	{
		Assert.True(Login());

		var put = new WWWTemplete.PutUser();
		WWW www = put.GetWWW("Alice");
		EngineHost.Run(3000, () => www.isDone);
		Assert.IsType<WebApi.PutUser>(put.DeserializeJSON(www));

		var get = new WWWTemplete.GetUser();
		www = get.GetWWW();
		EngineHost.Run(3000, () => www.isDone);
		var home = Assert.IsType<WebApi.GetUser>(get.DeserializeJSON(www));
		Assert.Contains(",'Alice',", home.user);
	}

	[Fact]
	public void A_lost_session_logs_in_again_and_the_request_is_retried()
	{
		Assert.True(Login());
		string first = HttpRequest.SessionID;
		HttpRequest.SessionID = "expired";

		bool done = false;
		var ctrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetServerState, false, true) as DRGetServerStateNetworkCtrl;
		var ev = new DRNetworkEventFailed();
		ev.OnSuccess = () => done = true;
		ctrl.Init(ev);
		EngineHost.Run(3000, () => done);

		Assert.True(done);
		Assert.False(string.IsNullOrEmpty(HttpRequest.SessionID));
		Assert.NotEqual("expired", HttpRequest.SessionID);
		Assert.NotEqual(first, HttpRequest.SessionID);
	}
}
