using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Mono.Data.Sqlite;
using DRData;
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
	public readonly string MasterFolder;
	/// <summary>The folder of resource files that the server serves; none until a test writes it.</summary>
	public readonly string DownloadFolder;
	readonly GameServerStandIn.GameServer server;

	public ServerFixture()
	{
		MasterFolder = Path.Combine(Path.GetTempPath(), "network-tests-" + Guid.NewGuid().ToString("N"), "masters");
		Directory.CreateDirectory(MasterFolder);
		DownloadFolder = Path.Combine(Path.GetDirectoryName(MasterFolder), "downloads");
		// The tables in the client's form: the column line, then SQL values. The settings ask for
		// the master tables deflated and in Base64.
		WriteTable("settings", SETTINGS);
		WriteTable(NetworkTests.TABLE, "id,description\n1,'alpha'\n2,'beta'\n3,'gamma'\n");
		// the data managers link the tutorial's gacha (type 12), whose id the tutorial draw sends
		WriteTable("gachas", "id,type,name,description,consume_type,max_draw_count,image_id,end_at\n99999,12,'First draw','Tutorial gacha',2,1,1,'2099/12/31 23:59:59'\n");
		// and the stones, packs and feedback shops (1, 2, 3)
		WriteTable("shops", "id,name\n1,'Stones'\n2,'Packs'\n3,'Feedback'\n");
		// a new user's tutorial (NewUser): the initial unit of group Fire and the tutorial draw's unit, unit 1001 of base unit 1001
		// (the client's own tutorial rows hold unit 1001 for Fire); unit 13 of base unit 3, an enemy's drop; unit 3, base unit 3's own unit,
		// which its collection entry names
		WriteTable("units", "id,base_unit_id,over_rank,max_level,hp,attack,recovery_capacity,cost,growth_up_exp_type,growth_up_hp_type,growth_up_attack_type," +
			"growth_up_recovery_capacity_type,price,price_plus,growth_up_price_type,composition_exp,growth_up_composition_gold_type,growth_up_composition_exp_type," +
			"over_max_level_wildcard\n1001,1001,0,50,100,10,10,5,1,1,1,1,100,0,1,10,1,1,0\n13,3,0,50,100,10,10,5,1,1,1,1,100,0,1,10,1,1,0\n" +
			"3,3,0,50,100,10,10,5,1,1,1,1,100,0,1,10,1,1,0\n");
		WriteTable("base_units", "id,order_number,name,arousal_level,flavor,rank,unit_main_trademark_id,unit_class_id,skeleton_id,show_model\n" +
			"1001,1,'Knight',0,'A knight',1,1,1,'s1',1\n3,2,'Archer',0,'An archer',1,1,1,'s1',1\n");
		WriteTable("initial_units", "id,unit_id,trademark\n1,1001,1\n");
		WriteTable("gacha_topics", "id,gacha_id,unit_id,order_number,image_id\n1,99999,1001,1,1\n");
		// a quest that a sortie can take (Sortie): quest 101 of group 11 on route 10101 (reward set 7), one wave whose enemy drops
		// unit 13 (its doping unit)
		WriteTable("quests", "id,name,difficulty,consumption_stamina,wave_count,reward_set_id,order_number,map_x,map_y,bg_id,quest_group_id\n" +
			"101,'Meadow',1,3,1,7,1,0,0,1,11\n");
		WriteTable("quest_groups", "id,name,kind,order_number,trademark\n11,'Fields',1,1,1\n");
		WriteTable("quest_routes", "id,grade,gold_amount_limit,reward_set_id\n10101,1,500,NULL\n");
		WriteTable("quest_routes_waves", "quest_route_id,wave_id\n10101,1\n");
		WriteTable("waves", "id,wave_type,exp\n1,1,30\n");
		WriteTable("battle_schedules", "id,wave_id\n1,1\n");
		WriteTable("battle_schedule_lots", "id,battle_schedule_id,line,enemy_count,unit_priority\n1,1,1,1,1\n");
		WriteTable("wave_enemies", "id,enemy_grid,enemy_id,level,drop_unit,reinforcement,fever,reinforcement_when_discreate,fill_reinforcement,boss,wave_id\n" +
			"1,1,1,1,1,0,0,0,0,0,1\n");
		WriteTable("enemies", "id,base_unit_id,model_size,hp,attack,defense,hp_calculate_1,hp_calculate_2,attack_calculate_1,attack_calculate_2," +
			"defense_calculate_1,defense_calculate_2,doping_unit_id,resistance_set_id\n1,1001,1,100,10,1,0,0,0,0,0,0,1,1\n");
		WriteTable("doping_units", "id,unit_id\n1,13\n");

		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();

		server = new GameServerStandIn.GameServer(Port, MasterFolder, DownloadFolder, TestSetup.ResourcesFolder);
		server.Start();
		Environment.SetEnvironmentVariable(Preferences.SERVER_PORT_VARIABLE, Port.ToString());
	}

	public void WriteTable(string table, string text)
	{
		File.WriteAllText(Path.Combine(MasterFolder, table + ".csv"), text);
	}

	/// <summary>A fresh client: engine, prefs, file system, server setting and database, as the start sets them up.</summary>
	public void ResetClient()
	{
		TestSetup.ResetEngine(Path.Combine(Path.GetDirectoryName(MasterFolder), "unity-data"));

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

	/// <summary>A value of the client's database: the query's ? marks take values, in order.</summary>
	public static object Scalar(string sql, params object[] values)
	{
		var connection = (SqliteConnection)typeof(DRDatabaseManager).GetField("_dbConnectionMemory", BindingFlags.NonPublic | BindingFlags.Instance)
			.GetValue(DRDatabaseManager.Instance);
		using (var command = new SqliteCommand(sql, connection))
		{
			foreach (object value in values) command.Parameters.Add(new SqliteParameter { Value = value });
			return command.ExecuteScalar();
		}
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
		DRDataManager.Instance.InitializeParameterManager();
		// the folder's tables that the client defines (a server-only table such as banners stays on the server)
		string[] tables = Directory.GetFiles(MasterFolder, "*.csv").Select(Path.GetFileNameWithoutExtension)
			.Where(t => t != "settings" && File.Exists(Path.Combine(TestSetup.ResourcesFolder, "Database", "TableCreates", t + ".txt"))).ToArray();
		if (!Run(ok => Ctrl<DRGetMasterNetworkCtrl>(DRConstant.ECommunicationType.GetMasterTable).Init(string.Join(",", tables), DRDataManager.Instance.ParameterManager.ServerInfos.LastSyncTime, Event(ok)))) return false;
		foreach (string table in tables) DRDatabaseManager.Instance.FileLoadTableToDB(table);
		if (!Run(ok => Ctrl<DRGetUserHomeNetworkCtrl>(DRConstant.ECommunicationType.GetUserHome).Init(Event(ok)))) return false;
		DRDataManager.Instance.Initialize();
		return true;
	}

	/// <summary>A fresh client that starts as the user of this uuid.</summary>
	public bool StartAs(string uuid)
	{
		ResetClient();
		DRPlayerPrefs.SetString("EditorGUID", uuid);
		return StartSession();
	}

	/// <summary>A new user of this uuid through its tutorial as the screens send it, then started again: the initial unit group
	/// Fire, whose units the server places in the current party, and the tutorial draw, which ends the tutorial.</summary>
	public bool NewUser(string uuid)
	{
		if (!StartAs(uuid)) return false;
		PlayGames();
		return Run(ok => Ctrl<DRPutTutorialInitialUnitNetworkCtrl>(DRConstant.ECommunicationType.PutTutorialInitialUnit).Init(EInitialUnitsType.Fire, Event(ok)))
			&& Run(ok => Ctrl<DRPostTutorialGachaResultNetworkCtrl>(DRConstant.ECommunicationType.PostTutorialGachaResult)
				.Init(0, new DRNetworkEvent<DRPostGachaResultNetworkData> { OnSuccess = r => ok() }))
			&& StartAs(uuid);
	}

	/// <summary>The Play Games utility that the scene holds; the tutorial draw reports the tutorial's end to it as an achievement.</summary>
	public static void PlayGames()
	{
		var gpgs = new GameObject("GpgsUtility");
		gpgs.AddComponent<DRGpgsUtility>().RefGpgsModel = gpgs.AddComponent<DRGpgsModel>();
		EngineHost.Step();
	}

	/// <summary>A quest's sortie as the sortie screen sends it, with the current party, whose leader is also the helper.</summary>
	public static bool Sortie(long questId)
	{
		DRDataPlayer player = DRDataManager.Instance.UserManager.Player;
		DRDataPlayerUnitInstance helper = DRDataManager.Instance.UnitManager.GetPlayerParty(player.CurrentSelectParty).PlayerUnitList[0];
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerData = player;
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData = helper;
		return Run(ok => Ctrl<DRPutQuestPrepareNetworkCtrl>(DRConstant.ECommunicationType.PutQuestPrepare)
			.Init(new DRNetworkEventQuestResume { OnSuccess = ok }, player.ID, helper.ID, helper.UnitBase.ID, questId, player.CurrentSelectParty, false, 0));
	}

	/// <summary>A fragment soul exchange as the exchange screen sends it: the presents of the reward's set (null on a failure).</summary>
	public static List<DRDataPresent> ExchangeSouls(long rewardId)
	{
		List<DRDataPresent> presents = null;
		Run(ok => Ctrl<DRPutUserFragmentSoulExchangeNetworkCtrl>(DRConstant.ECommunicationType.PutUserFragmentSoulExchange)
			.Init(rewardId, new DRNetworkEvent<List<DRDataPresent>> { OnSuccess = p => { presents = p; ok(); } }));
		return presents;
	}

	/// <summary>A fragment soul exchange whose presents are then received, as the present box's button receives them.</summary>
	public static bool ReceiveSoulExchange(long rewardId)
	{
		return Run(ok => Ctrl<DRPutUserPresentReceiveNetworkCtrl>(DRConstant.ECommunicationType.PutUserPresentsReceive)
			.Init(ExchangeSouls(rewardId).ConvertAll(p => p.ID), new DRNetworkEvent<DRPutUserPresentReceiveNetworkCtrl.Result> { OnSuccess = r => ok() }));
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable(Preferences.SERVER_PORT_VARIABLE, null);
		server.Stop();
		try { Directory.Delete(Path.GetDirectoryName(MasterFolder), true); } catch (Exception) { }
	}
}
