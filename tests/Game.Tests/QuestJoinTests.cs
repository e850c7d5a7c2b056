using System;
using System.Collections.Generic;
using DRData;
using Xunit;
using static DRConstant;
using static ServerFixture;
using static SceneObjects;

/// <summary>
/// A gate party's result and the tutorial's sortie through the game's controllers against the server stand-in.
/// </summary>
[Collection("engine")]
public class QuestJoinTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public QuestJoinTests(ServerFixture server)
	{
		this.server = server;
		// gate quest 201's first clear gives unit 13 of base unit 3 (ServerFixture) as the party's possession (reward set 8); the
		// tutorial's first quest is 900101
		server.WriteTable("quests", "id,name,difficulty,consumption_stamina,wave_count,reward_set_id,order_number,map_x,map_y,bg_id,quest_group_id\n" +
			"101,'Meadow',1,3,1,7,1,0,0,1,11\n201,'Gate',1,3,1,8,1,0,0,1,12\n900101,'First battle',1,0,1,NULL,2,0,0,1,11\n");
		server.WriteTable("quest_groups", "id,name,kind,order_number,trademark\n11,'Fields',1,1,1\n12,'Gates',4,2,1\n");
		server.WriteTable("quest_routes", "id,grade,gold_amount_limit,reward_set_id\n10101,1,500,NULL\n20101,1,500,NULL\n");
		server.WriteTable("quest_routes_waves", "quest_route_id,wave_id\n10101,1\n20101,1\n");
		server.WriteTable("rewards", "id,reward_set_id,parent_type,parent_id,amount\n1,8,1002,13,1\n");
	}

	[Fact]
	public void A_party_back_from_a_gate_with_a_unit_of_another_base_reaches_the_result()
	{
		Assert.True(server.NewUser("joins-gate"));
		long party = DRDataManager.Instance.UserManager.Player.CurrentSelectParty;
		Assert.True(Sortie(201));
		Assert.True(Run(ok => Ctrl<DRPutQuestResultNetworkCtrl>(ECommunicationType.PutQuestResult)
			.Init(201, 0, null, new long[0], DRPutQuestResultNetworkCtrl.ResultType.Clear, new List<DRBattleDropData.GetBattleDropInfo>(), null, Event(ok))));
		Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM user_party_possessions")));
		Assert.True(Run(ok => Ctrl<DRPutUserPartyPossessionNetworkCtrl>(ECommunicationType.PutUserPartyPossession)
			.Init(party, DRPutUserPartyPossessionNetworkCtrl.EFeedbackType.Complete, new DRNetworkEvent<DRPutQuestResultNetworkData> { OnSuccess = r => ok() })));
		Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM user_party_possessions")));
	}

	[Fact]
	public void The_tutorials_first_sortie_takes_its_route_from_the_shipped_data()
	{
		// a new user who has chosen the initial units taps the sortie screen's button on the tutorial's quest
		Assert.True(server.StartAs("joins-tutorial"));
		Assert.True(Run(ok => Ctrl<DRPutTutorialInitialUnitNetworkCtrl>(ECommunicationType.PutTutorialInitialUnit).Init(EInitialUnitsType.Fire, Event(ok))));
		DRDataManager data = DRDataManager.Instance;
		// the tutorial's party 1 (TutorialDatas/1)
		DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = data.UnitManager.GetPlayerParty(1);
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerData = data.UserManager.Player;
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData = DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.PlayerUnitList[0];
		DRTemporaryGameData.DRQuestSelectData.SelectQuestData = data.QuestManager.GetQuest(900101);
		Add<DRQuestSortieBottomMenu>(null, "QuestSortieBottomMenu").OnQuestSortieButtonClick();
		DRDataRoute route = data.QuestManager.PlayerCurrentQuest.Route;
		Assert.Equal(90010101, route.ID);
		Assert.Equal(9001, Assert.Single(route.WaveList).ID);
	}
}
