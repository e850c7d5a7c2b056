using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Threading;
using DRData;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs that stopped on a join or a slip in the added classes: each runs from the handler that its
/// screen calls, on objects made as the scene holds them, and the replies come from a loopback
/// listener that answers each endpoint with the reply queued for it (encrypted as the server does).
/// </summary>
[Collection("engine")]
public class SlipTests : IDisposable
{
	/// <summary>Answers each request with the next reply queued for its path; records the paths asked.</summary>
	sealed class Replies : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly Dictionary<string, Queue<string>> queued = new Dictionary<string, Queue<string>>();
		public readonly List<string> Asked = new List<string>();

		public Replies()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			new Thread(Loop) { IsBackground = true }.Start();
			Environment.SetEnvironmentVariable(Preferences.SERVER_PORT_VARIABLE, port.ToString());
		}

		/// <summary>data: the reply's "data" object as JSON.</summary>
		public void Queue(string path, string data)
		{
			lock (queued)
			{
				if (!queued.ContainsKey(path)) queued[path] = new Queue<string>();
				queued[path].Enqueue("{\"code\":1,\"message\":\"\",\"data\":" + data + "}");
			}
		}

		public bool WasAsked(string path) { lock (queued) return Asked.Contains(path); }

		void Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); } catch (Exception) { return; }
				string path = ctx.Request.Url.AbsolutePath.Trim('/');
				string content = null;
				lock (queued)
				{
					Asked.Add(path);
					if (queued.ContainsKey(path) && queued[path].Count > 0) content = queued[path].Dequeue();
				}
				string iv = Crypto.RandomIV();
				byte[] body = Encoding.UTF8.GetBytes(content == null ? "{}" : JsonSerializer.Serialize(new Dictionary<string, string> {
					{ "content", Crypto.Encryptor(content, GameServerStandIn.GameServer.RESPONSE_KEY, iv) }, { "iv", Crypto.GetBase64(iv) } }));
				ctx.Response.StatusCode = content == null ? 404 : 200;
				ctx.Response.OutputStream.Write(body, 0, body.Length);
				ctx.Response.OutputStream.Close();
			}
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable(Preferences.SERVER_PORT_VARIABLE, null);
			listener.Close();
		}
	}

	readonly Replies server = new Replies();

	static string SourcePath([CallerFilePath] string path = null) { return path; }

	public SlipTests()
	{
		EngineHost.Reset();
		EngineHost.ResourcesRoot = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(SourcePath()), "..", "..", "Resources"));
		EngineHost.DataRoot = Path.Combine(Path.GetTempPath(), "slip-tests-" + Guid.NewGuid().ToString("N"));
		PlayerPrefs.DeleteAll();

		SysGame.CommunicationEnabled = true;
		SysGame.File = new GameObject("SysFile").AddComponent<SysFile>();
		SysGame.Config = new Preferences();
		SysGame.Config.Init();
		WWWTemplete.ChangeServer(WWWTemplete.urlList[0]);
		DRDataUserManager.SetPlayerID(1);
		DRDataUserManager.SetUserRole(0);
		DRDatabaseManager.Instance.Start();
	}

	public void Dispose()
	{
		server.Dispose();
	}

	/// <summary>
	/// The player (id 1, past the tutorial, 50 stones, boxes of 100 units and 30 friends) and the given
	/// rows in the tables' own form (a column line, then SQL values), then every manager loaded from
	/// them as the start does.
	/// </summary>
	static void Load(params string[] tablesAndRows)
	{
		DRDatabaseManager.Instance.InsertRecordWithColumnName("users", "id,name,level,magic_stone_amount,max_unit_amount,max_friend_amount\n1,'Alice',10,50,100,30");
		DRDatabaseManager.Instance.InsertRecordWithColumnName("user_tutorials", "id,progress\n1,100");
		DRDatabaseManager.Instance.InsertRecordWithColumnName("gachas", "id,type,name,description,consume_type,max_draw_count,image_id,end_at\n5,12,'First draw','',1,1,3,'2099/12/31 23:59:59'");
		DRDatabaseManager.Instance.InsertRecordWithColumnName("shops", "id,name\n1,'Stones'\n2,'Packs'\n3,'Feedback'");
		for (int i = 0; i < tablesAndRows.Length; i += 2)
		{
			DRDatabaseManager.Instance.InsertRecordWithColumnName(tablesAndRows[i], tablesAndRows[i + 1]);
		}
		DRDataManager.Instance.InitializeParameterManager();
		DRDataManager.Instance.Initialize();
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	static T Add<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name).AddComponent<T>();
	}

	static void Set(object target, string name, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo field = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (field != null) { field.SetValue(target, value); return; }
		}
		throw new MissingMemberException(target.GetType().Name, name);
	}

	/// <summary>The common pop-up root (with its message box) and the communication pop-up maker of the common UI scene.</summary>
	static DRPopUpUIManager PopUps()
	{
		DRPopUpUIManager manager = Add<DRPopUpUIManager>(null, "02_CommonPopUpRoot");
		manager.RefPopupRootNormal = Child(manager.gameObject, "Normal");
		manager.RefPopupRootGame = Child(manager.gameObject, "Game");
		manager.RefPopupRootSystem = Child(manager.gameObject, "System");
		manager.RefPopupRootCommunication = Child(manager.gameObject, "Communication");
		manager.RefAttachmentBoxPrefab = EngineHost.CreateAsset("AttachmentBox");
		manager.RefAttachmentBoxPrefab.AddComponent<DRPopUpAttachmentBox>();
		manager.RefMessageBoxPrefab = EngineHost.CreateAsset("MessageBox");
		DRCommonPopUpMessageBox box = manager.RefMessageBoxPrefab.AddComponent<DRCommonPopUpMessageBox>();
		box.RefTitleLabel = Add<UILabel>(box.gameObject, "Title");
		box.RefMessageLabel = Add<UILabel>(box.gameObject, "Message");
		box.RefButton1 = Add<UIButton>(box.gameObject, "Button1");
		box.RefButton1Label = Add<UILabel>(box.RefButton1.gameObject, "Label");
		box.RefButton2 = Add<UIButton>(box.gameObject, "Button2");
		box.RefButton2Label = Add<UILabel>(box.RefButton2.gameObject, "Label");

		DRCommunicationPopUpUtility maker = Add<DRCommunicationPopUpUtility>(null, "CommunicationPopUp");
		maker.RefCommonErrorPopUpObj = EngineHost.CreateAsset("CommonErrorPopUp");
		maker.RefCommonErrorPopUpObj.AddComponent<UIPanel>();
		maker.RefCommonErrorPopUpObj.AddComponent<DRCommonErrorPopUpWindow>().RefErrorMessageLabel = Add<UILabel>(maker.RefCommonErrorPopUpObj, "Message");
		EngineHost.Step();
		return manager;
	}

	[Fact]
	public void The_notice_pop_up_lists_the_notices_of_now_for_this_device_newest_first()
	{
		Load("messages", "id,description,start_at,end_at,platform_type\n" +
			"1,'Old news',  '2020/01/01 00:00:00','2099/01/01 00:00:00','all'\n" +
			"2,'Ended',     '2020/01/01 00:00:00','2020/02/01 00:00:00','all'\n" +
			"3,'iOS only',  '2021/01/01 00:00:00','2099/01/01 00:00:00','ios'\n" +
			"4,'Fresh\\nnews','2022/01/01 00:00:00','2099/01/01 00:00:00','android'\n");

		DRServerTime.Time = new DateTime(2026, 1, 1);
		PopUps();
		GameObject entry = EngineHost.CreateAsset("NoticeData");
		DRNoticeData notice = entry.AddComponent<DRNoticeData>();
		notice.RefDateLabel = Add<UILabel>(entry, "Date");
		notice.RefMessageLabel = Add<UILabel>(entry, "Message");
		notice.RefMessageLabelTransform = notice.RefMessageLabel.transform;
		notice.RefUnderLineTransform = Add<UISprite>(entry, "UnderLine").transform;
		PathologicalGames.SpawnPool pool = Add<PathologicalGames.SpawnPool>(null, "NoticeDataPool");

		DRNoticePopUpWindow window = Add<DRNoticePopUpWindow>(null, "NoticePopUp");
		window.NoticeData = entry.transform;
		window.NoticeLabelListTransform = pool.transform;
		EngineHost.Run(30, () => pool.transform.childCount > 0);

		DRNoticeData[] shown = pool.GetComponentsInChildren<DRNoticeData>();
		Assert.Equal(new[] { "Fresh\nnews", "Old news" }, Array.ConvertAll(shown, n => n.RefMessageLabel.text));
		Assert.Equal("2022/01/01", shown[0].RefDateLabel.text);
		Assert.Equal(window.StartHeight, shown[0].transform.localPosition.y);
		Assert.Equal(window.StartHeight + shown[0].GetNoticeDataHeight(), shown[1].transform.localPosition.y);

		window.OnCloseButtonClick();
		Assert.All(shown, n => Assert.False(n.gameObject.activeSelf));
	}

	[Fact]
	public void The_main_quest_category_scene_lists_the_main_categories_that_have_a_quest_open()
	{
		Load("quest_categories", "id,name,kind,order_number\n1,'Forest',1,1\n2,'Cave',1,2\n3,'Ruins',1,3\n4,'Friends',4,4",
			"quest_groups", "id,quest_category_id,order_number,name,kind,trademark\n10,1,1,'Forest',1,3\n20,2,1,'Cave',1,1\n30,3,1,'Ruins',1,1\n40,4,1,'Friends',4,1",
			"quests", "id,name,quest_group_id,order_number,difficulty,consumption_stamina,wave_count,map_x,map_y,bg_id\n" +
				"101,'Forest 1',10,1,1,5,3,0,0,1\n201,'Cave 1',20,1,1,5,3,0,0,1\n301,'Ruins 1',30,1,1,5,3,0,0,1\n401,'Friends 1',40,1,1,5,3,0,0,1",
			"user_quest_groups", "id,user_id,quest_group_id,clear\n1,1,10,1\n2,1,20,0",
			"user_quests", "id,quest_id,clear_count,user_id\n1,101,3,1\n2,201,0,1");

		// The row prefab of the list and the scene's list objects.
		GameObject row = EngineHost.CreateAsset("QuestCategoryData");
		DRQuestCategoryDataWindow window = row.AddComponent<DRQuestCategoryDataWindow>();
		DRQuestDataSpecialMover mover = row.AddComponent<DRQuestDataSpecialMover>();
		mover.RefQuestDataWindow = window;
		Set(window, "RefTweenPos", row.AddComponent<TweenPosition>());
		Set(window, "RefSceneChanger", row.AddComponent<DRSceneChange>());
		Set(window, "RefSpecialMover", mover);
		Set(window, "RefQuestHeadNameLabel", Add<UILabel>(row, "Head"));
		Set(window, "RefQuestNameLabel", Add<UILabel>(row, "Name"));

		GameObject scene = new GameObject("MainQuestCategoryScene");
		DRQuestCategoryDataManager list = Add<DRQuestCategoryDataManager>(scene, "QuestList");
		list.RefQuestListType = DRQuestDataListManagerBase.QuestDataListType.QuestCategory;
		list.RefQuestDataObj = row;
		list.RefScrollData = Add<UIScrollBar>(scene, "ScrollBar");
		list.RefSlideFadeUIData = Add<DRUIMoveSceneStart>(scene, "SlideFade");
		list.RefQuestPanel = Add<UIPanel>(scene, "QuestPanel");
		list.RefScrollView = list.RefQuestPanel.gameObject.AddComponent<UIScrollView>();
		list.PoolName = "QuestCategoryDataPool";
		PathologicalGames.SpawnPool pool = Add<PathologicalGames.SpawnPool>(list.RefQuestPanel.gameObject, list.PoolName);
		EngineHost.Step();

		// DRSceneTransCtrl broadcasts this to the loaded scene.
		scene.BroadcastMessage("OnStartScene", SendMessageOptions.DontRequireReceiver);

		// Each row shows its category's name (first letter apart), the last category at the top.
		List<string> shown = new List<string>();
		foreach (DRQuestCategoryDataWindow entry in pool.GetComponentsInChildren<DRQuestCategoryDataWindow>())
		{
			UILabel[] name = entry.GetComponentsInChildren<UILabel>();
			shown.Add(name[0].text + name[1].text + "@" + entry.transform.localPosition.y);
		}
		Assert.Equal(new[] { "Cave@255", "Forest@133" }, shown.ToArray());
	}

	[Fact]
	public void A_sent_friend_request_joins_the_players_list_of_sent_requests()
	{
		Load("users", "id,name,level\n2,'Bob',20");
		DRDataPlayer bob = DRDataManager.Instance.UserManager.GetPlayer(2, true);
		DRPopUpRequestFriendUserUtility.IsRequestSuccess = false;
		server.Queue("user_friend_requests", "{\"user_friend_request\":\"7,1,1,'2026/01/01 10:00:00',2\"," +
			"\"users\":[{\"id\":1,\"friend_amount\":0,\"friend_pending_amount\":1},{\"id\":2,\"friend_amount\":0,\"friend_pending_amount\":1}]," +
			"\"leader_units\":[],\"leader_unit_ids\":\"\"}");

		// The request pop-up of a searched player: its registration button.
		PopUps();
		DRPopUpRequestFriendUserManager popUp = Add<DRPopUpRequestFriendUserManager>(null, "PopUpRequestFriendUser");
		Set(popUp, "PlayerData", bob);
		popUp.OnRegistrationButtonClick();
		EngineHost.Run(300, () => DRPopUpRequestFriendUserUtility.IsRequestSuccess);

		Assert.True(DRPopUpRequestFriendUserUtility.IsRequestSuccess);
		DRDataFriendRequest sent = Assert.Single(DRDataManager.Instance.UserManager.FriendRequestIncomingList);
		Assert.Equal(7L, sent.ID);
		Assert.Same(bob, sent.Player);
	}

	[Fact]
	public void A_bought_unit_box_expansion_shows_the_new_box_size()
	{
		Load();
		var product = new DRDataShopProduct(7, 2, "android", "Unit box", EShopItemDisplayType.Normal, EConsumeType.PaidCurrency, 10, "", 1, 1, EItemType.UnitIncrease, 5, null);
		DRDataManager.Instance.EconomyManager.ProductExpansionUnitsDict.Add(EPlatformType.Android, product);
		string[] user = DRDatabaseManager.Instance.SelectRecord("users", 1).Split(',');
		user[3] = "40";
		user[11] = "105";
		server.Queue("shop/exchanges/7", "{\"transaction_id\":55}");
		server.Queue("shop/exchanges/55", "{\"shop_item_id\":7,\"user\":\"" + string.Join(",", user) + "\",\"user_parties\":[],\"user_party_units\":[],\"user_support_slot_units\":[]}");

		// The shop's unit box button; the player answered yes on its pop-up.
		DRPopUpUIManager popUps = PopUps();
		GameObject shop = new GameObject("MagicStoneShopScene");
		DRBootPurchaseUnitButton button = Add<DRBootPurchaseUnitButton>(shop, "UnitBoxButton");
		button.RefButton = button.gameObject.AddComponent<UIButton>();
		button.RefIconSprite = Add<UISprite>(button.gameObject, "Icon");
		button.RefLabel = Add<UILabel>(button.gameObject, "Label");
		shop.BroadcastMessage("OnStartScene", SendMessageOptions.DontRequireReceiver);
		Set(button, "PushButtonYesNo", DRBootPurchaseButtonBase.EMSPopUpPushButtonYesNo.Yes);
		button.OnPurchasePopUpClose();
		EngineHost.Run(300, () => popUps.IsCreatedSystemPopUp());

		// The success pop-up reads the box size when it opens.
		Assert.True(popUps.IsCreatedSystemPopUp());
		Assert.Equal(105, DRDataManager.Instance.UnitManager.UnitCountMyMax);
		Assert.Equal(40, DRDataManager.Instance.EconomyManager.MagicStones);
	}

	[Fact]
	public void A_refused_purchase_shows_its_failure_and_the_next_one_gets_the_stones_and_presents_of_its_receipt()
	{
		Load();
		var product = new DRDataShopProduct(7, 1, "android", "Stones", EShopItemDisplayType.Normal, EConsumeType.RealMoney, 120, "stone.7", 1, 1, EItemType.PaidCurrency, 50, null);
		DRDataManager.Instance.EconomyManager.ShopPaidCurrency.ProductListDict.Add(EPlatformType.Android, new List<DRDataShopProduct> { product });
		string[] user = DRDatabaseManager.Instance.SelectRecord("users", 1).Split(',');
		user[3] = "60";
		const string draft = "shop/purchases/magic_stone/draft";
		const string candidates = "{\"transaction_id\":9,\"next_status_candidates\":[4000,4100,4200,4300]}";

		// The stone shop's entry for the product: its buy button, then yes on the confirm pop-up.
		DRPopUpUIManager popUps = PopUps();
		DRBootPurchaseMagicStoneButton button = Add<DRBootPurchaseMagicStoneButton>(null, "MagicStoneButton");
		button.MagicStoneLabel = Add<UILabel>(button.gameObject, "Name");
		button.MagicStoneNumLabel = Add<UILabel>(button.gameObject, "Amount");
		button.ValueLabel = Add<UILabel>(button.gameObject, "Value");
		Set(button, "ShopProductData", product);
		Func<Func<bool>, bool> buy = until =>
		{
			server.Queue(draft, "{\"transaction_id\":9,\"next_status_candidates\":[1500]}");
			server.Queue(draft + "/9", candidates);
			server.Queue(draft + "/9", candidates);
			button.OnClickPurchaseButton();
			popUps.RefPopupRootCommunication.GetComponentInChildren<DRCommonPopUpMessageBox>().RefButton1.gameObject.SendMessage("OnClick");
			EngineHost.Run(600, until);
			// The purchase has ended: its communication stopped and the next one may start.
			return until() && UnityEngine.Object.FindObjectOfType<DRPostMagicStonePurchaseNetworkCtrl>() == null;
		};

		// Billing refuses: the failure is shown and the purchase ends.
		Assert.True(buy(() => popUps.RefPopupRootCommunication.GetComponentInChildren<DRCommonErrorPopUpWindow>() != null));
		Assert.Equal("Communication_Purchase_Failed", popUps.RefPopupRootCommunication.GetComponentInChildren<DRCommonErrorPopUpWindow>().RefErrorMessageLabel.text.Split('\n')[0]);
		DRPopUpUtility.CloseAll();
		EngineHost.Run(30, () => popUps.RefPopupRootCommunication.transform.childCount == 0);

		// The next purchase goes through; the receipt's reply brings the stones and a present.
		Prime31.GoogleIAB.QueuePurchaseForTest(new Prime31.GooglePurchase { productId = "stone.7", signature = "sig", originalJson = "{}" });
		server.Queue("shop/purchases/magic_stone/9", "{\"user\":\"" + string.Join(",", user) + "\",\"user_presents\":[\"31,'Bonus',1,1,5,'2026/01/01 00:00:00','2099/01/01 00:00:00'\"]," +
			"\"user_shop_item_set_bonuses\":[],\"transaction_id\":9,\"dpoint\":{\"free_point\":10,\"paid_point\":50}}");
		int presents = DRTemporaryGameData.Network.PresentCount;
		Assert.True(buy(() => DRDataManager.Instance.EconomyManager.MagicStones == 60));

		Assert.Equal(60, DRDataManager.Instance.EconomyManager.MagicStones);
		Assert.Equal(50, DRDataManager.Instance.EconomyManager.PaidMagicStones);
		Assert.NotNull(DRDataManager.Instance.EconomyManager.GetPresent(31));
		Assert.Equal(presents + 1, DRTemporaryGameData.Network.PresentCount);
	}

	[Fact]
	public void The_sortie_sends_its_quest_prepare_once_the_party_and_helper_images_are_fetched()
	{
		const string UserUnitColumns = "id,unit_id,user_id,level,exp,hp,attack,recovery_capacity,hp_plus,attack_plus,recovery_plus,favorite,price,skill_level,composition_exp,created_at,trusty,status_point\n";
		Load("users", "id,name,level\n2,'Bob',20",
			"base_units", "id,order_number,name,arousal_level,flavor,rank,unit_main_trademark_id,unit_class_id,unit_body,skeleton_id,is_model_casting,is_use_model_face_texture,is_humanoid,show_model\n1,1,'Knight',0,'',3,1,1,1,'s1',0,0,1,1",
			"units", "id,base_unit_id,over_rank,max_level,hp,attack,recovery_capacity,cost,growth_up_exp_type,growth_up_hp_type,growth_up_attack_type,growth_up_recovery_capacity_type," +
				"price,price_plus,growth_up_price_type,composition_exp,growth_up_composition_gold_type,growth_up_composition_exp_type,over_max_level_wildcard\n11,1,0,50,100,50,20,5,1,1,1,1,100,0,1,10,1,1,0",
			"user_units", UserUnitColumns + "100,11,1,10,0,100,50,20,0,0,0,0,100,1,0,'2026/01/01 00:00:00',0,0\n200,11,2,20,0,100,50,20,0,0,0,0,100,1,0,'2026/01/01 00:00:00',0,0",
			"user_parties", "id,order_number\n1,1",
			"user_party_units", "user_unit_id,user_party_id,order_number\n100,1,1");
		DRDataUnitManager units = DRDataManager.Instance.UnitManager;
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerData = DRDataManager.Instance.UserManager.GetPlayer(2, true);
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData = units.GetOtherPlayerUnit(200, true);

		// As the sortie button does once the server state is back.
		var prepare = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutQuestPrepare, false, false) as DRPutQuestPrepareNetworkCtrl;
		prepare.Init(new DRNetworkEventQuestResume(), 2, 200, 1, 101, 1, false, 0);
		EngineHost.Run(300, () => server.WasAsked("quests/101/user_quests"));

		Assert.True(server.WasAsked("quests/101/user_quests"));
	}
}
