using System;
using System.Collections.Generic;
using System.IO;
using DRData;
using UnityEngine;
using WebApi;
using Xunit;

/// <summary>
/// The friend and quest controllers against the server stand-in, each user a client of its own login.
/// </summary>
[Collection("engine")]
public class ServerFriendQuestTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public ServerFriendQuestTests(ServerFixture server)
	{
		this.server = server;
		// quest 101 of group 11 on route 10101: one wave whose enemy drops unit 1 (its doping unit), a treasure of group 21,
		// and reward set 7 for the first clear and the treasure group
		server.WriteTable("quests", "id,name,difficulty,consumption_stamina,wave_count,reward_set_id,order_number,map_x,map_y,bg_id,quest_group_id\n" +
			"101,'Meadow',1,3,1,7,1,0,0,1,11\n");
		server.WriteTable("quest_groups", "id,name,kind,order_number,trademark\n11,'Fields',1,1,1\n");
		server.WriteTable("quest_routes", "id,grade,gold_amount_limit,reward_set_id\n10101,1,500,NULL\n");
		server.WriteTable("quest_routes_waves", "quest_route_id,wave_id\n10101,1\n");
		server.WriteTable("waves", "id,wave_type,exp\n1,1,30\n");
		server.WriteTable("battle_schedules", "id,wave_id\n1,1\n");
		server.WriteTable("battle_schedule_lots", "id,battle_schedule_id,line,enemy_count,unit_priority\n1,1,1,1,1\n");
		server.WriteTable("wave_enemies", "id,enemy_grid,enemy_id,level,drop_unit,reinforcement,fever,reinforcement_when_discreate,fill_reinforcement,boss,wave_id\n" +
			"1,1,1,1,1,0,0,0,0,0,1\n");
		server.WriteTable("enemies", "id,base_unit_id,model_size,hp,attack,defense,hp_calculate_1,hp_calculate_2,attack_calculate_1,attack_calculate_2," +
			"defense_calculate_1,defense_calculate_2,doping_unit_id,resistance_set_id\n1,1,1,100,10,1,0,0,0,0,0,0,1,1\n");
		server.WriteTable("doping_units", "id,unit_id\n1,1\n");
		server.WriteTable("units", "id,base_unit_id,over_rank,max_level,hp,attack,recovery_capacity,cost,growth_up_exp_type,growth_up_hp_type,growth_up_attack_type," +
			"growth_up_recovery_capacity_type,price,price_plus,growth_up_price_type,composition_exp,growth_up_composition_gold_type,growth_up_composition_exp_type," +
			"over_max_level_wildcard\n1,1,0,50,100,10,10,5,1,1,1,1,100,0,1,10,1,1,0\n");
		server.WriteTable("base_units", "id,order_number,name,arousal_level,flavor,rank,unit_main_trademark_id,unit_class_id,skeleton_id,show_model\n" +
			"1,1,'Knight',0,'A knight',1,1,1,'s1',1\n");
		server.WriteTable("rewards", "id,reward_set_id,parent_type,parent_id,amount\n1,7,1001,5,100\n");
		server.WriteTable("quest_treasures", "treasure_id,quest_id\n1,101\n");
		server.WriteTable("treasures", "id,name,quest_id,quest_group_id,treasure_group_id\n1,'Gem',101,11,21\n");
		server.WriteTable("treasure_groups", "id,name,description,reward_set_id\n21,'Gems','',7\n");
	}

	/// <summary>A fresh client that starts as the user of this uuid.</summary>
	bool StartAs(string uuid)
	{
		server.ResetClient();
		DRPlayerPrefs.SetString("EditorGUID", uuid);
		return server.StartSession();
	}

	static object Scalar(string sql)
	{
		return DRDatabaseManager.Instance.ExecuteScalar(sql);
	}

	static DRDataUserManager Users { get { return DRDataManager.Instance.UserManager; } }

	/// <summary>The other user of this invite code, as the friend search screen finds it.</summary>
	static DRDataPlayer Search(string code)
	{
		DRDataPlayer found = null;
		Assert.True(ServerFixture.Run(ok => ServerFixture.Ctrl<DRGetUserSearchByInviteCodeNetworkCtrl>(DRConstant.ECommunicationType.GetUserSearchByInviteCode)
			.Init(code, new DRNetworkEvent<DRDataPlayer> { OnSuccess = p => { found = p; ok(); } })));
		return found;
	}

	/// <summary>Quest 101 as the sortie screen sends it, past the tutorial, with a party of one unit that is also the helper.
	/// No route of the stand-in gives units or parties before a quest's drop, so the client holds this unit alone; the server
	/// checks the helper's user and the party, not their units.</summary>
	static void Sortie()
	{
		DRDataManager.Instance.MiscManager.SetFinishedTutorialProgress();
		DRDataUnitManager units = DRDataManager.Instance.UnitManager;
		units.ReplacePlayerUnit("900,1," + DRDataUserManager.PlayerID + ",1,0,100,10,10,0,0,0,0,100,1,10,'2020/01/01 00:00:00',NULL,0,0,NULL");
		DRDatabaseManager.Instance.ReplaceRecord("user_party_units", "900," + Users.Player.CurrentSelectParty + ",1");
		units.UpdateParties(null, null, null, false);
		DRDataPlayerUnitInstance helper = units.GetPlayerUnitOwned(900);
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerData = Users.Player;
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData = helper;
		Assert.True(ServerFixture.Run(ok => ServerFixture.Ctrl<DRPutQuestPrepareNetworkCtrl>(DRConstant.ECommunicationType.PutQuestPrepare)
			.Init(new DRNetworkEventQuestResume { OnSuccess = ok }, Users.Player.ID, 900, helper.UnitBase.ID, 101, Users.Player.CurrentSelectParty, false, 0)));
	}

	/// <summary>The clear of quest 101 as the battle's clear window sends it, wave enemy 1 dropping its unit.</summary>
	static DRPutQuestResultNetworkData Clear()
	{
		var drop = new DRBattleDropData.GetBattleDropInfo { EnemyId = 1, Type = DRBattleDropData.GetBattleDropInfo.BattleDropType.Unit,
			DropUnit = new DRBattleDropUnitData { UnitData = DRDataManager.Instance.UnitManager.GetPlayerUnitBase(1) } };
		DRPutQuestResultNetworkData result = null;
		Assert.True(ServerFixture.Run(ok => ServerFixture.Ctrl<DRPutQuestResultNetworkCtrl>(DRConstant.ECommunicationType.PutQuestResult)
			.Init(101, 50, 1234L, new long[0], DRPutQuestResultNetworkCtrl.ResultType.Clear, new List<DRBattleDropData.GetBattleDropInfo> { drop }, null,
				new DRNetworkEvent<DRPutQuestResultNetworkData> { OnSuccess = r => { result = r; ok(); } })));
		return result;
	}

	[Fact]
	public void Friends_are_found_requested_accepted_favoured_yelled_and_deleted_and_points_charged()
	{
		string settings = Path.Combine(server.MasterFolder, "settings.csv");
		if (!File.ReadAllText(settings).Contains("max_friend_point_charge"))
		{
			File.AppendAllText(settings, "'max_friend_point_charge','100'\n'friend_point_recovery_second','60'\n'sender_stamina_recovery_value','5'\n");
		}
		// B's unit (searches and invitations show the other user's leader unit) comes from a quest's drop
		Assert.True(StartAs("friend-b"));
		long b = DRDataUserManager.PlayerID;
		string code = Users.Player.InviteCode;
		Sortie();
		Clear();

		// A finds B, asks to be friends and registers B's invitation
		Assert.True(StartAs("friend-a"));
		long a = DRDataUserManager.PlayerID;
		Assert.Equal(b, Search(code).ID);
		Assert.True(ServerFixture.Run(ok => ServerFixture.Ctrl<DRPostFriendRequestNetworkCtrl>(DRConstant.ECommunicationType.PostFriendRequest)
			.Init(b, new DRNetworkEventFriend { OnSuccess = () => ok() })));
		Assert.Equal(b, Convert.ToInt64(Scalar("SELECT requested_user_id FROM user_friend_requests WHERE user_id = " + a)));
		Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT friend_pending_amount FROM users WHERE id = " + b)));
		DRDataPlayer inviter = null;
		Assert.True(ServerFixture.Run(ok => ServerFixture.Ctrl<DRPostUserInviteRegistNetworkCtrl>(DRConstant.ECommunicationType.PostUserInviteRegistNetwork)
			.Init(code, new DRNetworkEvent<DRDataPlayer> { OnSuccess = p => { inviter = p; ok(); } })));
		Assert.Equal(b, inviter.ID);
		Assert.True(Users.Player.InviteFlag);

		// B's home data holds A's request; the game has no controller for the answer, so its template goes out as it is
		Assert.True(StartAs("friend-b"));
		Assert.Equal(a, Assert.Single(Users.FriendRequestOutgoingList).Player.ID);
		var accept = new WWWTemplete.UserFriendsRequestAccept();
		WWW www = accept.GetWWW(Users.FriendRequestOutgoingList[0].ID);
		EngineHost.Run(3000, () => www.isDone);
		Assert.True(accept.DeserializeJSON(www).isOk<PutFriendRequestAccept>());
		Assert.True(ServerFixture.Run(ok => ServerFixture.Ctrl<DRPutUserFriendPointChargeNetworkCtrl>(DRConstant.ECommunicationType.PutUserFriendPointCharge).Init(ServerFixture.Event(ok))));
		Assert.Equal(100L, Convert.ToInt64(Scalar("SELECT friend_point FROM users WHERE id = " + b)));

		// now friends: B favours A, yells to A, then ends the friendship
		Assert.True(StartAs("friend-b"));
		Assert.True(Users.FriendDict.ContainsKey(a));
		Assert.True(ServerFixture.Run(ok => ServerFixture.Ctrl<DRPutFriendFavoriteNetworkCtrl>(DRConstant.ECommunicationType.PutFriendFavorite)
			.Init(a, DRPutFriendFavoriteNetworkCtrl.EState.Regist, ServerFixture.Event(ok))));
		Assert.True(Users.GetFriend(a).Favorite);
		int stamina = Users.Player.Stamina;
		Assert.True(ServerFixture.Run(ok => ServerFixture.Ctrl<DRPostFriendYellNetworkCtrl>(DRConstant.ECommunicationType.PostFriendYell).Init(a, ServerFixture.Event(ok))));
		Assert.True(Users.GetFriend(a).IsYellTransmited);
		Assert.Equal(stamina + 5, Users.Player.Stamina);
		Assert.True(ServerFixture.Run(ok => ServerFixture.Ctrl<DRDeleteFriendNetworkCtrl>(DRConstant.ECommunicationType.DeleteFriend).Init(a, ServerFixture.Event(ok))));
		Assert.False(Users.FriendDict.ContainsKey(a));
		Assert.True(StartAs("friend-a"));
		Assert.Empty(Users.FriendDict);
	}

	[Fact]
	public void A_sortie_is_prepared_continued_and_cleared_and_its_treasure_group_completed()
	{
		Assert.True(StartAs("quest-a"));
		DRBattleResumeManager.Delete();
		Sortie();
		DRBattleResumeManager.Load();
		Assert.True(DRBattleResumeManager.IsExists);
		Assert.Equal(DRConstant.BattleResumeType.New, DRBattleResumeManager.BattleResumeType);
		Assert.Equal(10101, DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Route.ID);
		Assert.Equal(7, Users.Player.Stamina);
		Assert.True(ServerFixture.Run(ok => ServerFixture.Ctrl<DRPutQuestContinueNetworkCtrl>(DRConstant.ECommunicationType.PutQuestContinue).Init(101, 0, ServerFixture.Event(ok))));

		int presents = DRTemporaryGameData.Network.PresentCount;
		DRPutQuestResultNetworkData result = Clear();
		Assert.True(result.Cleared);
		Assert.Equal(DRPutQuestResultNetworkData.EDropType.Unit, Assert.Single(result.DropInfos).Type);
		Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM user_units WHERE unit_id = 1 AND id != 900")));
		Assert.Equal(50L, Convert.ToInt64(Scalar("SELECT gold_amount FROM users WHERE id = " + DRDataUserManager.PlayerID)));
		Assert.Equal(30L, Convert.ToInt64(Scalar("SELECT exp FROM users WHERE id = " + DRDataUserManager.PlayerID)));
		Assert.Equal(presents + 1, DRTemporaryGameData.Network.PresentCount);

		List<DRDataPresent> got = null;
		Assert.True(ServerFixture.Run(ok => ServerFixture.Ctrl<DRPutTreasureGroupCompleteNetworkCtrl>(DRConstant.ECommunicationType.PutTreasureGroupComplete)
			.Init(21, new DRNetworkEvent<List<DRDataPresent>> { OnSuccess = p => { got = p; ok(); } })));
		Assert.Single(got);
	}
}
