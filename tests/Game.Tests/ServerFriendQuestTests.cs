using System;
using System.Collections.Generic;
using DRData;
using UnityEngine;
using WebApi;
using Xunit;
using static DRConstant;
using static ServerFixture;
using static SceneObjects;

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
		// quest 101 (ServerFixture) gives reward set 7 on its first clear, and its treasure of group 21 that set too; gate quest 201's
		// first clear gives unit 13 of base unit 3 (ServerFixture) as the party's possession (reward set 8)
		server.WriteTable("quests", "id,name,difficulty,consumption_stamina,wave_count,reward_set_id,order_number,map_x,map_y,bg_id,quest_group_id\n" +
			"101,'Meadow',1,3,1,7,1,0,0,1,11\n201,'Gate',1,3,1,8,1,0,0,1,12\n");
		server.WriteTable("quest_groups", "id,name,kind,order_number,trademark\n11,'Fields',1,1,1\n12,'Gates',4,2,1\n");
		server.WriteTable("quest_routes", "id,grade,gold_amount_limit,reward_set_id\n10101,1,500,NULL\n20101,1,500,NULL\n");
		server.WriteTable("quest_routes_waves", "quest_route_id,wave_id\n10101,1\n20101,1\n");
		server.WriteTable("rewards", "id,reward_set_id,parent_type,parent_id,amount\n1,7,1001,5,100\n2,8,1002,13,1\n");
		server.WriteTable("quest_treasures", "treasure_id,quest_id\n1,101\n");
		server.WriteTable("treasures", "id,name,quest_id,quest_group_id,treasure_group_id\n1,'Gem',101,11,21\n");
		server.WriteTable("treasure_groups", "id,name,description,reward_set_id\n21,'Gems','',7\n");
	}

	static DRDataUserManager Users { get { return DRDataManager.Instance.UserManager; } }

	/// <summary>The other user of this invite code, as the friend search screen finds it.</summary>
	static DRDataPlayer Search(string code)
	{
		DRDataPlayer found = null;
		Assert.True(Run(ok => Ctrl<DRGetUserSearchByInviteCodeNetworkCtrl>(ECommunicationType.GetUserSearchByInviteCode)
			.Init(code, new DRNetworkEvent<DRDataPlayer> { OnSuccess = p => { found = p; ok(); } })));
		return found;
	}

	/// <summary>The clear of quest 101 as the battle's clear window sends it, wave enemy 1 dropping its unit (13, whose base unit
	/// id differs).</summary>
	static DRPutQuestResultNetworkData Clear()
	{
		var drop = new DRBattleDropData.GetBattleDropInfo { EnemyId = 1, Type = DRBattleDropData.GetBattleDropInfo.BattleDropType.Unit,
			DropUnit = new DRBattleDropUnitData { UnitData = DRDataManager.Instance.UnitManager.GetPlayerUnitBase(13) } };
		DRPutQuestResultNetworkData result = null;
		Assert.True(Run(ok => Ctrl<DRPutQuestResultNetworkCtrl>(ECommunicationType.PutQuestResult)
			.Init(101, 50, 1234L, new long[0], DRPutQuestResultNetworkCtrl.ResultType.Clear, new List<DRBattleDropData.GetBattleDropInfo> { drop }, null,
				new DRNetworkEvent<DRPutQuestResultNetworkData> { OnSuccess = r => { result = r; ok(); } })));
		return result;
	}

	/// <summary>B, a user past the tutorial (searches and invitations show the other user's leader unit), and A, who finds B by its
	/// invite code and asks to be friends on the found user's request pop-up; A's client stays on. A's and B's ids.</summary>
	long[] Request(string name)
	{
		Assert.True(server.NewUser(name + "-b"));
		long b = DRDataUserManager.PlayerID;
		string code = Users.Player.InviteCode;
		Assert.True(server.StartAs(name + "-a"));
		CommonUI();
		DRPopUpRequestFriendUserManager popUp = Add<DRPopUpRequestFriendUserManager>(null, "PopUpRequestFriendUser");
		Set(popUp, "PlayerData", Search(code));
		DRPopUpRequestFriendUserUtility.IsRequestSuccess = false;
		popUp.OnRegistrationButtonClick();
		EngineHost.Run(3000, () => DRPopUpRequestFriendUserUtility.IsRequestSuccess);
		return new[] { DRDataUserManager.PlayerID, b };
	}

	/// <summary>A's request (Request) accepted by B from its home data, then B's client started again, A's friend now; the game
	/// has no controller for the answer, so its template goes out as it is. A's and B's ids.</summary>
	long[] Friends(string name)
	{
		long[] ids = Request(name);
		Assert.True(server.StartAs(name + "-b"));
		var accept = new WWWTemplete.UserFriendsRequestAccept();
		WWW www = accept.GetWWW(Users.FriendRequestOutgoingList[0].ID);
		EngineHost.Run(3000, () => www.isDone);
		Assert.True(accept.DeserializeJSON(www).isOk<PutFriendRequestAccept>());
		Assert.True(server.StartAs(name + "-b"));
		return ids;
	}

	[Fact]
	public void A_friend_request_from_the_found_users_pop_up_reaches_the_other_user()
	{
		long[] ids = Request("request");
		Assert.Equal(ids[1], Assert.Single(Users.FriendRequestIncomingList).Player.ID);
		Assert.Equal(ids[1], Convert.ToInt64(Scalar("SELECT requested_user_id FROM user_friend_requests WHERE user_id = ?", ids[0])));
		Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT friend_pending_amount FROM users WHERE id = ?", ids[1])));
		Assert.True(server.StartAs("request-b"));
		Assert.Equal(ids[0], Assert.Single(Users.FriendRequestOutgoingList).Player.ID);
	}

	[Fact]
	public void An_invitation_code_registers_its_inviter()
	{
		Assert.True(server.NewUser("inviter"));
		long inviterId = DRDataUserManager.PlayerID;
		string code = Users.Player.InviteCode;
		Assert.True(server.StartAs("invited"));
		DRDataPlayer inviter = null;
		Assert.True(Run(ok => Ctrl<DRPostUserInviteRegistNetworkCtrl>(ECommunicationType.PostUserInviteRegistNetwork)
			.Init(code, new DRNetworkEvent<DRDataPlayer> { OnSuccess = p => { inviter = p; ok(); } })));
		Assert.Equal(inviterId, inviter.ID);
		Assert.True(Users.Player.InviteFlag);
	}

	[Fact]
	public void An_accepted_request_makes_the_users_friends()
	{
		long a = Friends("accept")[0];
		Assert.True(Users.FriendDict.ContainsKey(a));
	}

	[Fact]
	public void A_friend_is_favoured()
	{
		long a = Friends("favourite")[0];
		Assert.True(Run(ok => Ctrl<DRPutFriendFavoriteNetworkCtrl>(ECommunicationType.PutFriendFavorite)
			.Init(a, DRPutFriendFavoriteNetworkCtrl.EState.Regist, Event(ok))));
		Assert.True(Users.GetFriend(a).Favorite);
	}

	[Fact]
	public void A_yell_to_a_friend_gives_the_settings_stamina()
	{
		server.WriteTable("settings", SETTINGS + "'sender_stamina_recovery_value','5'\n");
		long a = Friends("yell")[0];
		int stamina = Users.Player.Stamina;
		Assert.True(Run(ok => Ctrl<DRPostFriendYellNetworkCtrl>(ECommunicationType.PostFriendYell).Init(a, Event(ok))));
		Assert.True(Users.GetFriend(a).IsYellTransmited);
		Assert.Equal(stamina + 5, Users.Player.Stamina);
	}

	[Fact]
	public void An_ended_friendship_leaves_both_users_and_the_devices_table()
	{
		long a = Friends("delete")[0];
		Assert.True(Run(ok => Ctrl<DRDeleteFriendNetworkCtrl>(ECommunicationType.DeleteFriend).Init(a, Event(ok))));
		Assert.False(Users.FriendDict.ContainsKey(a));
		// nor is it back when the data managers start again from the device's tables, as the end of the download scene starts them
		DRDataManager.Instance.Initialize();
		Assert.False(Users.FriendDict.ContainsKey(a));
		Assert.True(server.StartAs("delete-a"));
		Assert.Empty(Users.FriendDict);
	}

	[Fact]
	public void A_sortie_is_prepared_and_cleared_and_its_treasure_group_completed()
	{
		Assert.True(server.NewUser("quest-a"));
		DRBattleResumeManager.Delete();
		Assert.True(Sortie(101));
		DRBattleResumeManager.Load();
		Assert.True(DRBattleResumeManager.IsExists);
		Assert.Equal(DRConstant.BattleResumeType.New, DRBattleResumeManager.BattleResumeType);
		Assert.Equal(10101, DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Route.ID);
		Assert.Equal(7, Users.Player.Stamina);

		int presents = DRTemporaryGameData.Network.PresentCount;
		DRPutQuestResultNetworkData result = Clear();
		Assert.True(result.Cleared);
		Assert.True(Assert.Single(result.DropInfos).IsNew);
		Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM user_units WHERE unit_id = 13")));
		Assert.Equal(50L, Convert.ToInt64(Scalar("SELECT gold_amount FROM users WHERE id = ?", DRDataUserManager.PlayerID)));
		Assert.Equal(30L, Convert.ToInt64(Scalar("SELECT exp FROM users WHERE id = ?", DRDataUserManager.PlayerID)));
		Assert.Equal(presents + 1, DRTemporaryGameData.Network.PresentCount);

		List<DRDataPresent> got = null;
		Assert.True(Run(ok => Ctrl<DRPutTreasureGroupCompleteNetworkCtrl>(ECommunicationType.PutTreasureGroupComplete)
			.Init(21, new DRNetworkEvent<List<DRDataPresent>> { OnSuccess = p => { got = p; ok(); } })));
		Assert.Single(got);
	}

	[Fact]
	public void A_sortie_over_the_resume_file_of_an_earlier_one_saves_a_new_battle()
	{
		Assert.True(server.NewUser("quest-again"));
		DRBattleResumeManager.Delete();
		Assert.True(Sortie(101));
		Assert.True(Sortie(101));
		DRBattleResumeManager.Load();
		Assert.Equal(DRConstant.BattleResumeType.New, DRBattleResumeManager.BattleResumeType);
	}

	[Fact]
	public void A_party_back_from_a_gate_with_a_unit_of_another_base_reaches_the_result()
	{
		Assert.True(server.NewUser("gate"));
		long party = DRDataManager.Instance.UserManager.Player.CurrentSelectParty;
		Assert.True(Sortie(201));
		Assert.True(Run(ok => Ctrl<DRPutQuestResultNetworkCtrl>(ECommunicationType.PutQuestResult)
			.Init(201, 0, null, new long[0], DRPutQuestResultNetworkCtrl.ResultType.Clear, new List<DRBattleDropData.GetBattleDropInfo>(), null, Event(ok))));
		Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM user_party_possessions")));
		Assert.True(Run(ok => Ctrl<DRPutUserPartyPossessionNetworkCtrl>(ECommunicationType.PutUserPartyPossession)
			.Init(party, DRPutUserPartyPossessionNetworkCtrl.EFeedbackType.Complete, new DRNetworkEvent<DRPutQuestResultNetworkData> { OnSuccess = r => ok() })));
		Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM user_party_possessions")));
	}
}
