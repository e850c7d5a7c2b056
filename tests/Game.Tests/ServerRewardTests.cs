using System;
using System.Collections.Generic;
using System.Linq;
using DRData;
using UnityEngine;
using Xunit;
using static DRConstant;
using static SceneObjects;
using static ServerFixture;

/// <summary>
/// The login bonuses, the equipment gacha, the gacha winners and the missions, through the game's own controllers and screens
/// against the server stand-in.
/// </summary>
[Collection("engine")]
public class ServerRewardTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public ServerRewardTests(ServerFixture server)
	{
		this.server = server;
		// the tutorial's gacha (ServerFixture), friend gacha 1 for no points, equipment gacha 2 for one ticket 3 and unit ticket gacha 3
		// for one ticket 8: unit 1001 is the lottery of gachas 99999 and 1, unit 3 of gacha 3, sword 7 the equipment gacha's
		server.WriteTable("gachas", "id,type,name,description,consume_type,ticket_id,consume_amount_per_draw,max_draw_count,image_id,end_at\n" +
			"99999,12,'First draw','Tutorial gacha',2,NULL,0,1,1,'2099/12/31 23:59:59'\n1,1,'Friends','',3,NULL,0,10,1,'2099/12/31 23:59:59'\n" +
			"2,15,'Arms','',4,3,1,10,1,'2099/12/31 23:59:59'\n3,3,'Heroes','',4,8,1,10,1,'2099/12/31 23:59:59'\n");
		server.WriteTable("gacha_topics", "id,gacha_id,unit_id,order_number,image_id\n1,99999,1001,1,1\n2,1,1001,1,1\n3,3,3,1,1\n");
		server.WriteTable("equipments", "id,order_number,name,rarity,cost,hp,attack,recovery_capacity,equipment_type,target_trademark,target_class," +
			"image_icon,flavor,price,fragment_soul_value,equipping_cost,detach_cost\n7,1,'Sword',1,3,10,10,0,1,'1','1',1,'A sword',50,1,100,20\n");
		server.WriteTable("items", "id,name,body,icon_id\n5,'Gold','',1\n7,'Stone','',1\n");
		server.WriteTable("tickets", "id,name,body,icon_id,expired_at\n3,'Arms ticket','',1,NULL\n8,'Hero ticket','',1,NULL\n");
		// 100 gold, 5 stones, the ticket, 10 stones, ten hero tickets
		server.WriteTable("reward_sets", "id,name\n1,'Day one'\n2,'First login'\n3,'Ticket'\n4,'Two draws'\n5,'Ten tickets'\n");
		server.WriteTable("rewards", "id,reward_set_id,parent_type,parent_id,amount\n1,1,1001,5,100\n2,2,1001,7,5\n3,3,1003,3,1\n4,4,1001,7,10\n" +
			"5,5,1003,8,10\n");
	}

	/// <summary>A draw of the gacha as its screen sends it: what it gave (null on a failure).</summary>
	static DRPostGachaResultNetworkData Draw(long gachaId)
	{
		DRPostGachaResultNetworkData result = null;
		Run(ok => Ctrl<DRPostGachaFreeResultNetworkCtrl>(ECommunicationType.PostGachaFreeResult)
			.Init(gachaId, 1, false, new DRNetworkEvent<DRPostGachaResultNetworkData> { OnSuccess = r => { result = r; ok(); } }));
		return result;
	}

	/// <summary>Every present of the box received, as the present box screen lists and receives them.</summary>
	static void ReceivePresents()
	{
		Assert.True(Run(ok => Ctrl<DRGetUserPresentsNetworkCtrl>(ECommunicationType.GetUserPresents).Init(Event(ok))));
		Assert.True(Run(ok => Ctrl<DRPutUserPresentReceiveNetworkCtrl>(ECommunicationType.PutUserPresentsReceive).Init(
			DRDataManager.Instance.EconomyManager.PresentBox.Keys.ToList(), new DRNetworkEvent<DRPutUserPresentReceiveNetworkCtrl.Result> { OnSuccess = r => ok() })));
	}

	[Fact]
	public void The_days_first_home_data_gives_the_login_bonuses_that_the_download_scene_queues()
	{
		server.WriteTable("login_boards", "id,end_at,name,start_at\n1,'2099/12/31 23:59:59','Board','2020/01/01 00:00:00'\n");
		server.WriteTable("login_board_bonuses", "number,reward_set_id,login_board_id\n1,1,1\n2,1,1\n");
		server.WriteTable("login_total_bonuses", "id,play_day_count,reward_set_id\n1,1,2\n");
		// the home data after the tutorial is the day's first
		Assert.True(server.NewUser("bonus"));
		Assert.Equal("HomeLoginBonusScene", StartFromTheTitle());
		Assert.Equal(new[] { "TotalLoginBonusScene" }, DRTemporaryGameData.SceneSchedule.Scenes);
		// the board scene stamps day 1, the total scene shows the bonus of the first login day, and both rewards wait in the box
		var economy = DRDataManager.Instance.EconomyManager;
		Assert.Equal(1, economy.ActiveLoginBonusTable.LastRewardIndex);
		Assert.True(economy.GetSortedLoginTotalBonus().Single(b => b.Count == economy.LoginTotalCount).Received);
		Assert.Equal(2, DRTemporaryGameData.Network.PresentCount);

		// the day's next home data gives nothing, and the download scene goes on to the home
		Assert.True(server.StartAs("bonus"));
		Assert.False(DRTemporaryGameData.BonusData.GotLoginBoardBonus || DRTemporaryGameData.BonusData.GotLoginTotalBonus);
		Assert.Equal("HomeScene", StartFromTheTitle());
	}

	/// <summary>The title's end as a start with nothing new to download leaves it (DRBootTitleStartTap.ChangeScene after the update
	/// check), which takes the title to the download scene: the scene that the download scene goes on to.</summary>
	static string StartFromTheTitle()
	{
		DRTemporaryGameData.DownloadData.MasterTableNames = new List<string>();
		DRTemporaryGameData.DownloadData.LocalMasterTableUpdateDict = new Dictionary<string, DateTime>();
		DRTemporaryGameData.DownloadData.DownloadResources = null;
		EngineHost.SceneLoading += DownloadSceneTests.SupplyScene;
		try
		{
			DownloadSceneTests.SupplyScene("BootTitleScene");
			EngineHost.Run(30, () => DRSceneTransCtrl.Inst.NowSceneName == "BootTitleScene");
			UnityEngine.Object.FindObjectOfType<DRBootTitleStartTap>().ChangeScene();
			EngineHost.Run(300, () => DRSceneTransCtrl.Inst.NextSceneName != "ResourceDownloadScene");
			return DRSceneTransCtrl.Inst.NextSceneName;
		}
		finally
		{
			EngineHost.SceneLoading -= DownloadSceneTests.SupplyScene;
		}
	}

	[Fact]
	public void An_equipment_gacha_draw_gives_the_equipment_that_the_result_shows()
	{
		// exchange reward 4, for no souls: the ticket
		server.WriteTable("fragment_soul_exchange_rewards", "id,exchange_type,priority,reward_set_id,banner_id,consume_fragment_soul,max_exchange_count," +
			"period_type,period_count\n4,1,1,3,1,0,3,0,1\n");
		Assert.True(server.NewUser("arms"));
		Assert.NotNull(ExchangeSouls(4));
		ReceivePresents();

		// the gacha top's ticket draw button, then the pop-up's draw
		DRGachaTopSummonButtonMessageReceiver button = null;
		DRGachaTopGachaCommunicationController gacha = null;
		SceneManager("GachaTopSceneRoot", root => {
			button = root.AddComponent<DRGachaTopSummonButtonMessageReceiver>();
			gacha = root.AddComponent<DRGachaTopGachaCommunicationController>();
		});
		button._OnClickTicketGachaButton(button.gameObject, DRDataManager.Instance.EconomyManager.GetGachaTable(2));
		gacha.StartCommunication();
		EngineHost.Run(3000, () => DRTemporaryGameData.GachaResultData.Equipment != null);
		Assert.Equal(7, DRTemporaryGameData.GachaResultData.Equipment.MasterEquipMent.ID);
		Assert.Equal(0, DRDataManager.Instance.EconomyManager.GetTicketOwned(3).Amount);
	}

	/// <summary>What the draw's scenes hold: the demo scene its manager and route, the result scene its manager with ten unit
	/// icons, the item acquisition scene its manager.</summary>
	static void SupplyDrawScene(string sceneName)
	{
		GameObject root = new GameObject(sceneName + "Root");
		root.AddComponent<DRSceneRootComp>();
		if (sceneName == "GachaGetDemoScene")
		{
			DRGachaGetDemoUIManager demo = root.AddComponent<DRGachaGetDemoUIManager>();
			demo.Ref2DDefaultObj = Child(root, "2D");
			demo.Ref2DMiddleObj = Child(root, "2DMiddle");
			demo.Ref3DDefaultObj = Child(root, "3D");
			demo.Ref2DDefaultCameraObj = Child(root, "2DCamera");
			demo.Ref3DDefaultCameraObj = Add<Camera>(root, "3DCamera").gameObject;
			demo.GachaDirectionRouteObj = EngineHost.CreateAsset("Route");
			demo.GachaDirectionRouteObj.AddComponent<DRGachaDemoRouteCreator>();
			demo.RefRareGachaChargeButtonObj = Child(root, "Charge");
		}
		else if (sceneName == "ContinuityGachaResultScene")
		{
			DRContinuityGachaResultManager result = root.AddComponent<DRContinuityGachaResultManager>();
			for (int i = 0; i < 10; i++)
			{
				DRGachaResultUnitData icon = Add<DRGachaResultUnitData>(root, "Unit" + i);
				icon.IconTweenRotation = icon.gameObject.AddComponent<TweenRotation>();
				icon.GetUnitData = new DRGachaResultUnitData.UnitData { UnitIconObj = Add<UITexture>(icon.gameObject, "Icon").gameObject,
					UnitSoulIconSprite = Add<UISprite>(icon.gameObject, "Soul"), UnitNewGetIconObj = Child(icon.gameObject, "New") };
				result.RefResultUnitDataList.Add(icon);
			}
		}
		else if (sceneName == "ItemAcquisitionScene")
		{
			DRItemAcquisitionSceneManager acquisition = root.AddComponent<DRItemAcquisitionSceneManager>();
			Set(acquisition, "refPlayerUnitBaseObserver", root.AddComponent<DRPlayerUnitBaseObserver>());
			Set(acquisition, "refPlaySE", root.AddComponent<DRPlaySEFromId>());
			Set(root.GetComponent<DRPlaySEFromId>(), "labelList", new List<string> { "SE_Get_N" });
		}
	}

	[Fact]
	public void A_ten_unit_draws_result_screen_shows_the_ten_units_and_a_new_one_opens_its_detail()
	{
		// exchange reward 5, for no souls: ten hero tickets
		server.WriteTable("fragment_soul_exchange_rewards", "id,exchange_type,priority,reward_set_id,banner_id,consume_fragment_soul,max_exchange_count," +
			"period_type,period_count\n5,1,1,5,1,0,1,0,1\n");
		Assert.True(server.NewUser("heroes"));
		Assert.NotNull(ExchangeSouls(5));
		ReceivePresents();

		EngineHost.SceneLoading += SupplyDrawScene;
		try
		{
			// the gacha top's continuous ticket draw: ten of unit 3, which the user does not own; its demo goes on to the results
			SysGame.Sound = new GameObject("SysSound").AddComponent<SysSound>();
			SysGame.Bundle = new GameObject("SysBundle").AddComponent<SysBundle>();
			CommonUI();
			DRGachaTopSummonButtonMessageReceiver button = null;
			DRGachaTopGachaCommunicationController gacha = null;
			SceneManager("GachaTopSceneRoot", root => {
				button = root.AddComponent<DRGachaTopSummonButtonMessageReceiver>();
				gacha = root.AddComponent<DRGachaTopGachaCommunicationController>();
				root.AddComponent<DRGachaTopTemporaryDataController>();
				root.AddComponent<DRGachaTopSceneTransitioner>();
			});
			EngineHost.Run(30, () => DRSceneTransCtrl.Inst.NowSceneName == "GachaTopScene");
			button._OnClickContinuityTicketGachaButton(button.gameObject, DRDataManager.Instance.EconomyManager.GetGachaTable(3));
			gacha.StartCommunication();
			EngineHost.Run(3000, () => DRSceneTransCtrl.Inst.NowSceneName == "ContinuityGachaResultScene");
			// ten icons show the unit's rank (base unit 3, rank 1)
			Assert.Equal(10, UnityEngine.Object.FindObjectsOfType<DRGachaResultUnitData>().Count(icon => icon.gameObject.activeSelf
				&& icon.GetUnitData.UnitSoulIconSprite.spriteName == "Cmn_Icon_UnitRarity_N"));

			// the first icon opens as a new unit: the item acquisition scene, whose skip opens the unit's detail
			EngineHost.Run(600, () => DRSceneTransCtrl.Inst.NowSceneName == "ItemAcquisitionScene" && !DRFadeUtility.CheckEnableFadeCollision());
			UnityEngine.Object.FindObjectOfType<DRItemAcquisitionSceneManager>().OnSceneSkip();
			Assert.Equal("UnitDetailScene", DRSceneTransCtrl.Inst.NextSceneName);
			Assert.Same(DRTemporaryGameData.GachaResultData.GachaResultUnitList[0], DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail());
			Assert.Equal("ContinuityGachaResultScene", DRTemporaryGameData.SelectDetailUnitData.PreviousSceneName);
		}
		finally
		{
			EngineHost.SceneLoading -= SupplyDrawScene;
		}
	}

	[Fact]
	public void A_draws_reply_carries_the_winners_that_the_gacha_top_lists()
	{
		Assert.True(server.NewUser("winner"));
		var economy = DRDataManager.Instance.EconomyManager;
		// each draw's reply lists every winner of the server, this draw's too
		Assert.NotNull(Draw(1));
		int before = economy.GetGachaWinnerList.Count;
		Assert.NotEqual(0, before);
		Assert.NotNull(Draw(1));
		Assert.Equal(before + 1, economy.GetGachaWinnerList.Count);
	}

	[Fact]
	public void Draws_achieve_a_mission_whose_reward_is_received_from_the_present_box()
	{
		server.WriteTable("missions", "id,name,term,type,target_id,target_count,reward_set_id,description,next_mission_id\n1,'Two draws',0,2,1,2,4,'',NULL\n");
		Assert.True(server.NewUser("missions"));
		var achieved = DRTemporaryGameData.Network.AchievedMissionIDs;
		achieved.Clear();
		Assert.NotNull(Draw(1));
		Assert.Empty(achieved);
		Assert.NotNull(Draw(1));
		Assert.Equal(new[] { 1L }, achieved);

		// the mission list shows it achieved, and its reward comes from the present box
		var economy = DRDataManager.Instance.EconomyManager;
		Assert.True(Run(ok => Ctrl<DRGetUserMissionNetworkCtrl>(ECommunicationType.GetUserMission).Init(Event(ok))));
		Assert.NotNull(economy.GetMissionStatuses().Single().AchievedAt);
		ReceivePresents();
		Assert.Equal(10, economy.MagicStones);
	}
}
