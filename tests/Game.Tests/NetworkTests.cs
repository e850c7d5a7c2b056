/*
 * Runs the game's network controllers against the in-process server of ServerFixture: login,
 * settings and master table downloads, a user name update, and session recovery. Each controller
 * is started through DRCommunicationManager.StartCommunication or the fixture's Ctrl helper and
 * given an event whose OnSuccess sets a flag. EngineHost.Run then steps frames until the flag is
 * set or the frame limit is reached. A master download needs the settings fetched and
 * InitializeParameterManager run first, because it passes ServerInfos.LastSyncTime. The
 * constructor resets the client before each test.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using WebApi;
using Xunit;

/// <summary>
/// The game's network controllers on the engine stand-in's frame loop against the server stand-in
/// (stubs/GameServer, started in the test's process on a free loopback port; the client finds it through
/// Preferences, which reads the port from GAME_SERVER_PORT).
/// </summary>
[Collection("engine")]
public class NetworkTests : IClassFixture<ServerFixture>
{
	/// <summary>
	/// The master table the tests download; the server must hold three rows for it, with 'beta' at
	/// id 2.
	/// </summary>
	public const string TABLE = "kuma_tips";

	readonly ServerFixture server;

	public NetworkTests(ServerFixture server)
	{
		this.server = server;
		// Runs for every test, since xUnit builds a new instance per test while the fixture is
		// shared by the whole class.
		server.ResetClient();
	}

	static bool Login()
	{
		return ServerFixture.Login();
	}

	[Fact]
	public void Login_stores_the_session_and_the_master_download_writes_tables_that_the_database_loads()
	{
		Assert.True(Login());
		Assert.False(string.IsNullOrEmpty(HttpRequest.SessionID));
		// Login also fills the network secret and the client's reported address.
		Assert.False(string.IsNullOrEmpty(DRTemporaryGameData.Network.SecretCode));
		Assert.Equal("127.0.0.1", DRTemporaryGameData.Network.GlobalIpAddress);

		// As the start does: the settings, then the master tables that they describe.
		bool done = false;
		var settings = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetSettings, false, true) as DRGetSettingsNetworkCtrl;
		var ev = new DRNetworkEventDefault();
		ev.OnSuccess = () => done = true;
		settings.Init(ev);
		// Stops after 3000 frames at most; the assertion below fails if no success arrived by
		// then.
		EngineHost.Run(3000, () => done);
		Assert.True(done);
		// Reads the downloaded settings so that ServerInfos.LastSyncTime is ready for the master
		// request.
		DRData.DRDataManager.Instance.InitializeParameterManager();

		done = false;
		var master = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetMasterTable, false, true) as DRGetMasterNetworkCtrl;
		ev = new DRNetworkEventDefault();
		ev.OnSuccess = () => done = true;
		master.Init(TABLE, DRData.DRDataManager.Instance.ParameterManager.ServerInfos.LastSyncTime, ev);
		EngineHost.Run(3000, () => done);
		Assert.True(done);

		// The download only writes the table file; it has to be loaded into the database before it
		// can be queried.
		Assert.True(DRDatabaseManager.Instance.FileLoadTableToDB(TABLE));
		Assert.Equal(3L, Convert.ToInt64(DRDatabaseManager.Instance.ExecuteScalar("SELECT COUNT(*) FROM " + TABLE)));
		Assert.Equal("beta", DRDatabaseManager.Instance.ExecuteScalar("SELECT description FROM " + TABLE + " WHERE id = 2"));
	}

	[Fact]
	public void A_master_download_that_cannot_be_decoded_offers_a_retry_that_writes_the_tables()
	{
		// The error pop-up is built into the common UI, so that UI must exist first.
		SceneObjects.CommonUI();
		Assert.True(Login());
		Assert.True(ServerFixture.Run(ok => ServerFixture.Ctrl<DRGetSettingsNetworkCtrl>(DRConstant.ECommunicationType.GetSettings).Init(ServerFixture.Event(ok))));
		DRData.DRDataManager.Instance.InitializeParameterManager();

		// the server stops deflating the tables after the client has read the settings that say they are deflated
		server.WriteTable("settings", ServerFixture.SETTINGS.Replace("'master_data_encrypt','1'", "'master_data_encrypt','0'"));
		try
		{
			bool done = false;
			ServerFixture.Ctrl<DRGetMasterNetworkCtrl>(DRConstant.ECommunicationType.GetMasterTable)
				.Init(TABLE, DRData.DRDataManager.Instance.ParameterManager.ServerInfos.LastSyncTime, ServerFixture.Event(() => done = true));
			// The client still expects deflated data, so decoding fails and an error pop-up
			// appears instead of success.
			EngineHost.Run(3000, () => UnityEngine.Object.FindObjectOfType<DRCommonErrorPopUpWindow>() != null);
			DRCommonErrorPopUpWindow error = UnityEngine.Object.FindObjectOfType<DRCommonErrorPopUpWindow>();
			Assert.NotNull(error);
			Assert.False(done);

			// the server deflates them again, and the pop-up's retry button downloads them once more
			server.WriteTable("settings", ServerFixture.SETTINGS);
			// Button 1 of the box holding the error is the retry, which repeats the same download.
			error.GetComponentInParent<DRPopUpAttachmentBox>().OnClickButton1();
			EngineHost.Run(3000, () => done);
			Assert.True(done);
			Assert.True(DRDatabaseManager.Instance.FileLoadTableToDB(TABLE));
			Assert.Equal(3L, Convert.ToInt64(DRDatabaseManager.Instance.ExecuteScalar("SELECT COUNT(*) FROM " + TABLE)));
		}
		finally
		{
			// Restored even if an assertion fails, since the fixture and its settings are shared
			// by the class's tests.
			server.WriteTable("settings", ServerFixture.SETTINGS);
		}
	}

	[Fact]
	public void A_name_that_the_controller_sends_is_applied_and_comes_back_in_the_home_data()
	{
		Assert.True(server.StartSession());

		// The local player takes the new name as soon as the request succeeds.
		Assert.True(ServerFixture.Run(ok => ServerFixture.Ctrl<DRPutUserNetworkCtrl>(DRConstant.ECommunicationType.PutUser).Init("Alice", ServerFixture.Event(ok))));
		Assert.Equal("Alice", DRData.DRDataManager.Instance.UserManager.Player.Name);

		// Cleared so that the name checked next can only come from the home response.
		DRDatabaseManager.Instance.ClearTable("users");
		Assert.True(ServerFixture.Run(ok => ServerFixture.Ctrl<DRGetUserHomeNetworkCtrl>(DRConstant.ECommunicationType.GetUserHome).Init(ServerFixture.Event(ok))));
		Assert.Equal("Alice", ServerFixture.Scalar("SELECT name FROM users WHERE id = ?", DRData.DRDataUserManager.PlayerID));
	}

	[Fact]
	public void A_lost_session_logs_in_again_and_the_request_is_retried()
	{
		Assert.True(Login());
		string first = HttpRequest.SessionID;
		// The server does not know this session ID, so the next request is rejected.
		HttpRequest.SessionID = "expired";

		bool done = false;
		var ctrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetServerState, false, true) as DRGetServerStateNetworkCtrl;
		// Even with this event type, success after the automatic re-login and retry is reported
		// through OnSuccess.
		var ev = new DRNetworkEventFailed();
		ev.OnSuccess = () => done = true;
		ctrl.Init(ev);
		EngineHost.Run(3000, () => done);

		Assert.True(done);
		Assert.False(string.IsNullOrEmpty(HttpRequest.SessionID));
		Assert.NotEqual("expired", HttpRequest.SessionID);
		// The new session differs from both the replaced ID and the one from the first login.
		Assert.NotEqual(first, HttpRequest.SessionID);
	}
}
