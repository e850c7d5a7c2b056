using System;
using System.Collections.Generic;
using System.Linq;
using DRData;
using UnityEngine;
using Xunit;
using static DRConstant;
using static ServerFixture;
using static SceneObjects;

/// <summary>
/// A user's progress against the server stand-in: the main quests that open, the trust and status points of a clear and the
/// support slots of a new user, each through the game's own controllers and screens.
/// </summary>
[Collection("engine")]
public class ServerProgressTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public ServerProgressTests(ServerFixture server)
	{
		this.server = server;
		// quest 101 (ServerFixture) of group 11 follows no quest and gives 30 trust; quest 102 of group 12 follows it
		server.WriteTable("quest_groups", "id,name,kind,order_number,trademark\n11,'Fields',1,1,1\n12,'Hills',1,2,1\n");
		server.WriteTable("quests", "id,name,difficulty,consumption_stamina,wave_count,reward_set_id,order_number,map_x,map_y,bg_id,quest_group_id," +
			"previous_quest_id,trusty\n101,'Meadow',1,3,1,7,1,0,0,1,11,NULL,30\n102,'Hill',1,3,1,7,2,0,0,1,12,101,0\n");
	}

	/// <summary>The clear of a quest's sortie as the battle's clear window sends it, with nothing dropped.</summary>
	static DRPutQuestResultNetworkData Clear(long questId)
	{
		DRPutQuestResultNetworkData result = null;
		Assert.True(Sortie(questId));
		Assert.True(Run(ok => Ctrl<DRPutQuestResultNetworkCtrl>(ECommunicationType.PutQuestResult)
			.Init(questId, 0, 1000L, new long[0], DRPutQuestResultNetworkCtrl.ResultType.Clear, new List<DRBattleDropData.GetBattleDropInfo>(), null,
				new DRNetworkEvent<DRPutQuestResultNetworkData> { OnSuccess = r => { result = r; ok(); } })));
		return result;
	}

	[Fact]
	public void A_new_user_finds_the_first_main_quest_open_and_its_clear_opens_the_next()
	{
		Assert.True(server.NewUser("progress-quests"));
		DRDataQuestManager quests = DRDataManager.Instance.QuestManager;
		Assert.Equal(EQuestStatus.New, quests.GetQuest(101).Status);
		Assert.Equal(new long[] { 11 }, quests.GetActiveMainQuestGroupList().Select(g => g.ID));

		Assert.Equal(12, Assert.Single(Clear(101).OpenedQuestGroups).ID);
		Assert.Equal(EQuestStatus.New, quests.GetQuest(102).Status);
		Assert.Equal(new long[] { 11, 12 }, quests.GetActiveMainQuestGroupList().Select(g => g.ID).OrderBy(id => id));
	}

	[Fact]
	public void A_clear_raises_the_party_s_trust_and_status_points_which_the_status_point_request_spends()
	{
		// the second trust rank, at 20, unlocks the 3D zoom (1)
		server.WriteTable("trusties", "id,point,unlock_function\n1,0,NULL\n2,20,1\n");
		Assert.True(server.NewUser("progress-trust"));
		DRPutQuestResultNetworkData result = Clear(101);
		DRDataPlayerUnitInstance leader = DRDataManager.Instance.UnitManager.PlayerMainParty.PlayerUnitList[0];
		Assert.Equal(30, leader.Trusty);
		Assert.Equal(30, leader.StatusPoint);
		Assert.Equal(new[] { DRDataTrusty.EUnlockFunction.Zoom3D }, result.UnlockedFunctionUnits[leader]);

		// the status point screen puts 10 of them into HP
		Assert.True(Run(ok => Ctrl<DRPutUseStatusPointNetworkCtrl>(ECommunicationType.PutUseStatusPoint)
			.Init(leader.ID, DRDataStatusPoint.EKind.Hp, 10, new DRNetworkEvent<DRPutUseStatusPointNetworkCtrl.Result> { OnSuccess = r => ok() })));
		DRDataPlayerUnitInstance spent = DRDataManager.Instance.UnitManager.GetPlayerUnitOwned(leader.ID, false);
		Assert.Equal(20, spent.StatusPoint);
		Assert.Equal(10, spent.DopingNumHP);
	}

	/// <summary>The formation scene's party list, started as a scene load starts it, with the objects that it, its auto support and
	/// the reload after it use: one party page, the page dots, the scroll list, the party window and the buttons.</summary>
	static DRPartyListManager PartyList()
	{
		GameObject scene = new GameObject("FormationScene");
		scene.SetActive(false);
		DRPartyListManager list = Add<DRPartyListManager>(scene, "PartyList");
		UIPanel panel = Add<UIPanel>(scene, "Panel");
		var scroll = new DRScrollListData { ListScrollView = panel.gameObject.AddComponent<UIScrollView>(), ListScrollBar = Add<UIScrollBar>(scene, "ScrollBar"),
			WrapContent = Add<UIWrapContent>(panel.gameObject, "Grid") };
		scroll.ListScrollBar.backgroundWidget = Add<UISprite>(scroll.ListScrollBar.gameObject, "Background");
		scroll.ListScrollBar.foregroundWidget = Add<UISprite>(scroll.ListScrollBar.gameObject, "Foreground");
		DRPartyListData page = Add<DRPartyListData>(scroll.WrapContent.gameObject, "Party");
		Set(page, "RefPartyOrderLabel", Add<UILabel>(page.gameObject, "Order"));
		Set(page, "RefPartyLeaderIconSprite", Add<UISprite>(page.gameObject, "Leader"));
		Set(page, "RefSortieData", new DRPartyListData.SortieData());
		Set(page, "RefSupportUnitNumDataList", new List<DRPartyListData.SupportUnitNumData> {
			new DRPartyListData.SupportUnitNumData { SupportUnitNumButtonObj = Child(page.gameObject, "Supports"), SupportUnitNumLabel = Add<UILabel>(page.gameObject, "SupportCount") } });
		Set(list, "RefPartyList", new List<DRPartyListData> { page });
		Set(list, "RefScrollListData", scroll);
		Set(list, "RefPartyListObj", panel.gameObject);
		Set(list, "RefUICenterOfChild", scroll.WrapContent.gameObject.AddComponent<UICenterOnChild>());
		Set(list, "RefDotIconObj", EngineHost.CreateAsset("PageDot").AddComponent<UISprite>().gameObject);
		Add<PathologicalGames.SpawnPool>(scene, "UIDataPool");
		Set(list, "RefDotIconParentTransform", Child(scene, "Dots").transform);
		foreach (string tween in new[] { "RefLeftButtonArrowTweenPosition", "RefRightButtonArrowTweenPosition", "RefSlideMoveTweenPosition" }) Set(list, tween, Add<TweenPosition>(scene, tween));
		var window = Add<DRFormationTopPartyWindowData>(scene, "PartyWindow");
		window.WindowData = new DRFormationTopPartyWindowData.PartyWindowData { TotalHpLabel = Add<UILabel>(scene, "Hp"), TotalRecoveryLabel = Add<UILabel>(scene, "Recovery"),
			LeaderSkillNameLabel = Add<UILabel>(scene, "Skill"), LeaderSkillDescriptionLabel = Add<UILabel>(scene, "SkillText"), TotalCostLabel = Add<UILabel>(scene, "Cost") };
		Set(list, "RefFormationTopPartyWindowData", window);
		foreach (string button in new[] { "RefPartyDissolveButtonObj", "RefSupportDissolveButtonObj", "RefAutoSupportFormationButtonObj", "RefSupportFormationButtonObj" })
		{
			Set(list, button, Child(scene, button));
		}
		Set(list, "RefSupportFormationButtonCautionLabel", Add<UILabel>(scene, "Caution"));
		scene.SetActive(true);
		// the formation top's start keeps the parties to edit; DRSceneTransCtrl broadcasts the scene's start
		DRTemporaryGameData.SelectPartyUnitData.CachePartyListData();
		scene.BroadcastMessage("OnStartScene", SendMessageOptions.DontRequireReceiver);
		EngineHost.Step();
		return list;
	}

	[Fact]
	public void Auto_support_formation_fills_the_slot_that_a_new_user_holds_and_the_server_keeps_its_unit()
	{
		// level 1 releases the first support slot of the leader's place; the second needs level 10
		server.WriteTable("support_slot_levels", "id,level,slot_row_number,slot_column_number\n1,1,0,0\n2,10,1,0\n");
		Assert.True(server.NewUser("progress-support"));
		DRDataUnitManager units = DRDataManager.Instance.UnitManager;
		long drawn = units.PlayerUnitOwnedDict.Keys.Single(id => id != units.PlayerMainParty.PlayerUnitList[0].ID);

		// the auto support button, then the confirmation pop-up's yes
		DRPopUpUIManager popUps = CommonUI();
		PartyList().OnAutoSupportFormationButtonClick();
		EngineHost.Run(30, () => popUps.GetComponentInChildren<DRCommonPopUpMessageBox>() != null);
		popUps.GetComponentInChildren<DRCommonPopUpMessageBox>().RefButton1.gameObject.SendMessage("OnClick");
		EngineHost.Run(3000, () => units.PlayerMainParty.SupportSlots[0][0].DBData?.PlayerUnit != null);
		Assert.Equal(drawn, units.PlayerMainParty.SupportSlots[0][0].DBData.PlayerUnit.ID);
		Assert.False(units.PlayerMainParty.SupportSlots[0][1].IsReleased);

		Assert.True(server.StartAs("progress-support"));
		Assert.Equal(drawn, Convert.ToInt64(Scalar("SELECT user_unit_id FROM user_support_slot_units WHERE slot_row_number = 0 AND slot_column_number = 0")));
		Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM user_support_slot_units")));
	}
}
