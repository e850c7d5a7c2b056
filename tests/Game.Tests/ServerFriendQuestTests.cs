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
		// quest 101 (ServerFixture) gives reward set 7 on its first clear, and its treasure of group 21 that set too
		server.WriteTable("rewards", "id,reward_set_id,parent_type,parent_id,amount\n1,7,1001,5,100\n");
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

	/// <summary>The clear of quest 101 as the battle's clear window sends it, wave enemy 1 dropping its unit.</summary>
	static DRPutQuestResultNetworkData Clear()
	{
		var drop = new DRBattleDropData.GetBattleDropInfo { EnemyId = 1, Type = DRBattleDropData.GetBattleDropInfo.BattleDropType.Unit,
			DropUnit = new DRBattleDropUnitData { UnitData = DRDataManager.Instance.UnitManager.GetPlayerUnitBase(1001) } };
		DRPutQuestResultNetworkData result = null;
		Assert.True(Run(ok => Ctrl<DRPutQuestResultNetworkCtrl>(ECommunicationType.PutQuestResult)
			.Init(101, 50, 1234L, new long[0], DRPutQuestResultNetworkCtrl.ResultType.Clear, new List<DRBattleDropData.GetBattleDropInfo> { drop }, null,
				new DRNetworkEvent<DRPutQuestResultNetworkData> { OnSuccess = r => { result = r; ok(); } })));
		return result;
	}

	[Fact]
	public void Friends_are_found_requested_accepted_favoured_yelled_and_deleted_and_points_charged()
	{
		server.WriteTable("settings", SETTINGS + "'max_friend_point_charge','100'\n'friend_point_recovery_second','60'\n'sender_stamina_recovery_value','5'\n");
		// B's unit (searches and invitations show the other user's leader unit) comes from the tutorial
		Assert.True(server.NewUser("friend-b"));
		long b = DRDataUserManager.PlayerID;
		string code = Users.Player.InviteCode;

		// A finds B, asks to be friends on the found user's request pop-up (the request joins A's sent requests) and registers
		// B's invitation
		Assert.True(server.StartAs("friend-a"));
		long a = DRDataUserManager.PlayerID;
		CommonUI();
		DRPopUpRequestFriendUserManager popUp = Add<DRPopUpRequestFriendUserManager>(null, "PopUpRequestFriendUser");
		Set(popUp, "PlayerData", Search(code));
		DRPopUpRequestFriendUserUtility.IsRequestSuccess = false;
		popUp.OnRegistrationButtonClick();
		EngineHost.Run(3000, () => DRPopUpRequestFriendUserUtility.IsRequestSuccess);
		Assert.Equal(b, Assert.Single(Users.FriendRequestIncomingList).Player.ID);
		Assert.Equal(b, Convert.ToInt64(Scalar("SELECT requested_user_id FROM user_friend_requests WHERE user_id = ?", a)));
		Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT friend_pending_amount FROM users WHERE id = ?", b)));
		DRDataPlayer inviter = null;
		Assert.True(Run(ok => Ctrl<DRPostUserInviteRegistNetworkCtrl>(ECommunicationType.PostUserInviteRegistNetwork)
			.Init(code, new DRNetworkEvent<DRDataPlayer> { OnSuccess = p => { inviter = p; ok(); } })));
		Assert.Equal(b, inviter.ID);
		Assert.True(Users.Player.InviteFlag);

		// B's home data holds A's request; the game has no controller for the answer, so its template goes out as it is
		Assert.True(server.StartAs("friend-b"));
		Assert.Equal(a, Assert.Single(Users.FriendRequestOutgoingList).Player.ID);
		var accept = new WWWTemplete.UserFriendsRequestAccept();
		WWW www = accept.GetWWW(Users.FriendRequestOutgoingList[0].ID);
		EngineHost.Run(3000, () => www.isDone);
		Assert.True(accept.DeserializeJSON(www).isOk<PutFriendRequestAccept>());
		Assert.True(Run(ok => Ctrl<DRPutUserFriendPointChargeNetworkCtrl>(ECommunicationType.PutUserFriendPointCharge).Init(Event(ok))));
		Assert.Equal(100L, Convert.ToInt64(Scalar("SELECT friend_point FROM users WHERE id = ?", b)));

		// now friends: B favours A, yells to A, then ends the friendship
		Assert.True(server.StartAs("friend-b"));
		Assert.True(Users.FriendDict.ContainsKey(a));
		Assert.True(Run(ok => Ctrl<DRPutFriendFavoriteNetworkCtrl>(ECommunicationType.PutFriendFavorite)
			.Init(a, DRPutFriendFavoriteNetworkCtrl.EState.Regist, Event(ok))));
		Assert.True(Users.GetFriend(a).Favorite);
		int stamina = Users.Player.Stamina;
		Assert.True(Run(ok => Ctrl<DRPostFriendYellNetworkCtrl>(ECommunicationType.PostFriendYell).Init(a, Event(ok))));
		Assert.True(Users.GetFriend(a).IsYellTransmited);
		Assert.Equal(stamina + 5, Users.Player.Stamina);
		Assert.True(Run(ok => Ctrl<DRDeleteFriendNetworkCtrl>(ECommunicationType.DeleteFriend).Init(a, Event(ok))));
		Assert.False(Users.FriendDict.ContainsKey(a));
		Assert.True(server.StartAs("friend-a"));
		Assert.Empty(Users.FriendDict);
	}

	[Fact]
	public void A_sortie_is_prepared_continued_and_cleared_and_its_treasure_group_completed()
	{
		Assert.True(server.NewUser("quest-a"));
		DRBattleResumeManager.Delete();
		Assert.True(Sortie(101));
		DRBattleResumeManager.Load();
		Assert.True(DRBattleResumeManager.IsExists);
		Assert.Equal(DRConstant.BattleResumeType.New, DRBattleResumeManager.BattleResumeType);
		Assert.Equal(10101, DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Route.ID);
		Assert.Equal(7, Users.Player.Stamina);
		Assert.True(Run(ok => Ctrl<DRPutQuestContinueNetworkCtrl>(ECommunicationType.PutQuestContinue).Init(101, 0, Event(ok))));

		int presents = DRTemporaryGameData.Network.PresentCount;
		DRPutQuestResultNetworkData result = Clear();
		Assert.True(result.Cleared);
		Assert.Equal(DRPutQuestResultNetworkData.EDropType.Unit, Assert.Single(result.DropInfos).Type);
		// the initial unit, the tutorial's draw and the drop
		Assert.Equal(3L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM user_units WHERE unit_id = 1001")));
		Assert.Equal(50L, Convert.ToInt64(Scalar("SELECT gold_amount FROM users WHERE id = ?", DRDataUserManager.PlayerID)));
		Assert.Equal(30L, Convert.ToInt64(Scalar("SELECT exp FROM users WHERE id = ?", DRDataUserManager.PlayerID)));
		Assert.Equal(presents + 1, DRTemporaryGameData.Network.PresentCount);

		List<DRDataPresent> got = null;
		Assert.True(Run(ok => Ctrl<DRPutTreasureGroupCompleteNetworkCtrl>(ECommunicationType.PutTreasureGroupComplete)
			.Init(21, new DRNetworkEvent<List<DRDataPresent>> { OnSuccess = p => { got = p; ok(); } })));
		Assert.Single(got);
	}
}
