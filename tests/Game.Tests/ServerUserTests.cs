/*
 * Checks user-level requests against a server fixture: the profile comment, the equipment records,
 * the tutorial's unit choice and draw, friend points and a friend draw, title banners, an option
 * toggle, secret questions, and account transfer registration. The constructor writes the
 * settings, gachas, lottery rows, units, initial units, options and banners, then resets the
 * client and starts a session, so every test begins logged in. Each test sends one request through
 * a controller or a screen handler, waits for the reply, then compares the client's managers with
 * the server's rows through Scalar.
 */
using System;
using DRData;
using UnityEngine;
using Xunit;
using static DRConstant;
using static ServerFixture;

/// <summary>
/// The user, tutorial, gacha and other requests of the server stand-in, each sent by the game's own controller (or the
/// screen's handler that starts it) after the start's session, and applied by it.
/// </summary>
[Collection("engine")]
public class ServerUserTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public ServerUserTests(ServerFixture server)
	{
		this.server = server;
		// SETTINGS is the fixture's base settings text; the charge cap of 100 is what the friend
		// point test expects, and question key 1 is what the secret question test reads.
		server.WriteTable("settings", SETTINGS + "'friend_point_recovery_second','60'\n'max_friend_point_charge','100'\n" +
			"'secret_question','{\"1\":\"First pet?\"}'\n");
		// Gacha 20 spends friend points (consume_type 3) at 10 per draw; the tutorial gacha 99999
		// costs 0.
		server.WriteTable("gachas", "id,type,name,description,consume_type,consume_amount_per_draw,max_draw_count,image_id,end_at\n" +
			"99999,12,'First draw','Tutorial gacha',2,0,1,1,'2099/12/31 23:59:59'\n20,1,'Friend draw','Friend points',3,10,10,2,'2099/12/31 23:59:59'\n");
		// every draw gives the gachas' first lottery row: unit 101
		server.WriteTable("gacha_topics", "id,gacha_id,unit_id,order_number,image_id\n1,99999,101,1,1\n2,20,102,2,1\n3,20,101,1,1\n");
		// The column list is shared by all four unit rows below.
		const string UnitColumns = "id,base_unit_id,over_rank,max_level,hp,attack,recovery_capacity,cost,growth_up_exp_type,growth_up_hp_type," +
			"growth_up_attack_type,growth_up_recovery_capacity_type,price,price_plus,growth_up_price_type,composition_exp," +
			"growth_up_composition_gold_type,growth_up_composition_exp_type,over_max_level_wildcard\n";
		// 1001 and 2001: the client's own tutorial rows for the Fire and Water groups; the server's Water group is unit 102
		server.WriteTable("units", UnitColumns + "101,11,1,30,500,120,80,5,1,1,1,1,300,0,1,50,1,1,0\n102,12,1,30,400,100,60,4,1,1,1,1,200,0,1,40,1,1,0\n" +
			"1001,11,1,30,500,120,80,5,1,1,1,1,300,0,1,50,1,1,0\n2001,12,1,30,400,100,60,4,1,1,1,1,200,0,1,40,1,1,0\n");
		// Trademark 2's initial unit is 102; the tutorial test later finds it in the current party
		// after the Water choice.
		server.WriteTable("initial_units", "id,unit_id,trademark\n1,102,2\n");
		// Base unit 11 is the Knight behind units 101 and 1001, so every draw here names a Knight.
		server.WriteTable("base_units", "id,order_number,name,arousal_level,flavor,rank,unit_main_trademark_id,unit_class_id,skeleton_id,show_model\n" +
			"11,1,'Knight',0,'-',1,1,1,'s1',1\n12,2,'Archer',0,'-',1,1,1,'s2',1\n");
		// Option 2 is the one that the winner name toggle test reads back.
		server.WriteTable("options", "id,name\n1,'Push'\n2,'Winner names'\n");
		server.WriteTable("banners", "url,resource_path\n'https://example.invalid/event','banner/event'\n");
		server.ResetClient();
		// An assert failing in the constructor fails every test of the class.
		Assert.True(server.StartSession());
	}

	/// <summary>
	/// Sends the home request and returns whether it succeeded; tests call it to have the server
	/// apply earlier changes or to reload the client.
	/// </summary>
	static bool Home()
	{
		return Run(ok => Ctrl<DRGetUserHomeNetworkCtrl>(ECommunicationType.GetUserHome).Init(Event(ok)));
	}

	[Fact]
	public void The_profile_comment_changes_the_users_row()
	{
		// the profile screen's greeting field and its submit button
		var window = new GameObject("ProfileTextInputWindow").AddComponent<DRProfileTextInputWindow>();
		window.ProfileTextType = DRProfileTextInputWindow.ProfileTextTypeID.Greeting;
		window.TextInput = new GameObject("Input").AddComponent<UIInput>();
		window.TextInput.value = "Hello, all";
		// OnSubmit sends the greeting from the input's value according to ProfileTextType.
		window.OnSubmit();
		EngineHost.Run(3000, () => DRDataManager.Instance.UserManager.Player.Greeting == "Hello, all");
		// Asserted after the wait, because the wait also ends when its limit runs out.
		Assert.Equal("Hello, all", DRDataManager.Instance.UserManager.Player.Greeting);

		// the server keeps it: the next home data carries it
		Assert.True(Home());
		// The server stores the comment URI-escaped, so the row holds "Hello%2C%20all".
		Assert.Equal(Uri.EscapeDataString("Hello, all"), Scalar("SELECT comment FROM users WHERE id = ?", DRDataUserManager.PlayerID));
	}

	[Fact]
	public void The_home_data_replaces_the_equipment_records()
	{
		// an equipment record that the server does not hold: the next home data leaves it out
		Assert.True(DRDatabaseManager.Instance.InsertRecord("user_equipment_records", "9999,1," + DRDataUserManager.PlayerID));
		Assert.True(Home());
		Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM user_equipment_records WHERE id = 9999")));
	}

	[Fact]
	public void The_tutorial_places_the_chosen_units_keeps_its_gold_and_its_draw_gives_the_first_lottery_unit_and_ends_it()
	{
		PlayGames();
		// the Water group's choice: the client places its own tutorial rows of Water and Fire, the server the group's initial unit
		Assert.True(Run(ok => Ctrl<DRPutTutorialInitialUnitNetworkCtrl>(ECommunicationType.PutTutorialInitialUnit)
			.Init(EInitialUnitsType.Water, Event(ok))));
		// The client places its own rows, Water's 2001 first and then Fire's 1001, in party 1.
		Assert.Equal(new long[] { 2001, 1001 }, DRDataManager.Instance.UnitManager.GetPlayerParty(1).PlayerUnitList.ConvertAll(unit => unit.ID).ToArray());
		Assert.Equal(2L, Convert.ToInt64(Scalar("SELECT trademark FROM users WHERE id = ?", DRDataUserManager.PlayerID)));

		// The tutorial step carries 1500 gold, which the draw below leaves unchanged.
		Assert.True(Run(ok => Ctrl<DRPutTutorialNetworkCtrl>(ECommunicationType.PutTutorial).Init(ETutorialProgress.Progress02, 1500, Event(ok))));

		DRPostGachaResultNetworkData result = null;
		var drawn = new DRNetworkEvent<DRPostGachaResultNetworkData>();
		drawn.OnSuccess = r => result = r;
		Ctrl<DRPostTutorialGachaResultNetworkCtrl>(ECommunicationType.PostTutorialGachaResult).Init(1500, drawn);
		EngineHost.Run(3000, () => result != null);
		Assert.NotNull(result);
		// One draw gives unit 101, whose base unit 11 is the Knight.
		Assert.Equal("Knight", Assert.Single(result.Units).UnitBase.Name);
		// The tutorial draw's consume amount is 0, so the gold stays at 1500.
		Assert.Equal(1500, DRDataManager.Instance.EconomyManager.Gold);
		Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM user_unit_records WHERE base_unit_id = 11")));

		Assert.True(Home());
		Assert.Equal((long)ETutorialProgress.Finished, Convert.ToInt64(Scalar("SELECT progress FROM user_tutorials")));
		Assert.NotEqual(DBNull.Value, Scalar("SELECT tutorial_ended_at FROM users WHERE id = ?", DRDataUserManager.PlayerID));
		// The next home data marks the tutorial finished, and the current party holds the server's
		// initial unit 102.
		Assert.Equal(102L, Convert.ToInt64(Scalar("SELECT unit_id FROM user_units WHERE id IN (SELECT user_unit_id FROM user_party_units WHERE user_party_id = " +
			"(SELECT current_user_party_id FROM users WHERE id = ?))", DRDataUserManager.PlayerID)));
	}

	[Fact]
	public void Charged_friend_points_pay_for_a_friend_draw()
	{
		Assert.True(Run(ok => Ctrl<DRPutUserFriendPointChargeNetworkCtrl>(ECommunicationType.PutUserFriendPointCharge).Init(Event(ok))));
		// The charge fills to max_friend_point_charge.
		Assert.Equal(100, DRDataManager.Instance.EconomyManager.FriendPoints);

		DRPostGachaResultNetworkData result = null;
		var drawn = new DRNetworkEvent<DRPostGachaResultNetworkData>();
		drawn.OnSuccess = r => result = r;
		// Gacha 20 drawn twice for the two units checked below, counted as one draw of size 2.
		Ctrl<DRPostGachaFreeResultNetworkCtrl>(ECommunicationType.PostGachaFreeResult).Init(20, 2, false, drawn);
		EngineHost.Run(3000, () => result != null);
		Assert.NotNull(result);
		Assert.Equal(new[] { "Knight", "Knight" }, result.Units.ConvertAll(u => u.UnitBase.Name));
		// 100 minus 2 draws × 10 points gives 80.
		Assert.Equal(80, DRDataManager.Instance.EconomyManager.FriendPoints);
		// The user's record counts one draw of size 2.
		Assert.Equal(1, DRDataManager.Instance.EconomyManager.GetUserGacha(20).GetDrewGachaCount(2));
	}

	[Fact]
	public void The_title_banners_come_from_the_server()
	{
		Assert.True(Run(ok => Ctrl<DRGetAdvertisementNetworkCtrl>(ECommunicationType.GetAdvertisement).Init(Event(ok))));
		Assert.True(DRTemporaryGameData.Advertisement.ViewTitleBanner);
		// The banner's path comes from the banners row's resource_path.
		Assert.Equal("banner/event", Assert.Single(DRTemporaryGameData.Advertisement.Banners).bannerPath);
	}

	[Fact]
	public void The_winner_name_toggle_turns_its_option_off()
	{
		// the options screen's winner-name toggle: on (1) from the start, the tap turns it off
		var options = new GameObject("Option").AddComponent<DROptionManager>();
		options.RefDummyUserNameButtonSprite = new GameObject("Sprite").AddComponent<UISprite>();
		// The toggle starts on, so this click turns it off and sends the change.
		options.OnDummyUserNameButtonClick();
		// The sprite turns to the off box once the reply is applied.
		EngineHost.Run(3000, () => options.RefDummyUserNameButtonSprite.spriteName == "Option_Checkbox_Off");
		// The user_options row is read after the home request.
		Assert.True(Home());
		Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT value FROM user_options WHERE option_id = 2")));
	}

	[Fact]
	public void The_secret_questions_come_from_the_settings()
	{
		Assert.True(Run(ok => Ctrl<DRGetSecretQuestionsNetworkCtrl>(ECommunicationType.GetSecretQuestions).Init(Event(ok))));
		// Key 1 of the settings' JSON maps to its question text.
		Assert.Equal("First pet?", DRTemporaryGameData.AccountTransfer.SecretQuestionDict[1]);
	}

	[Fact]
	public void A_transfer_registration_is_read_back()
	{
		DRPutMigrateRegistNetworkCtrl.Result registered = null;
		var register = new DRNetworkEvent<DRPutMigrateRegistNetworkCtrl.Result>();
		register.OnSuccess = r => registered = r;
		// The arguments are a mail address, secret question 1 and its answer.
		Ctrl<DRPutMigrateRegistNetworkCtrl>(ECommunicationType.PutMigrateRegist).Init("alice@example.invalid", 1, "Rex", register);
		EngineHost.Run(3000, () => registered != null);
		// The server's reply carries a 10-character password.
		Assert.Equal(10, registered.Password.Length);

		DRGetMigrateUserInfoNetworkCtrl.Result info = null;
		var read = new DRNetworkEvent<DRGetMigrateUserInfoNetworkCtrl.Result>();
		read.OnSuccess = r => info = r;
		Ctrl<DRGetMigrateUserInfoNetworkCtrl>(ECommunicationType.GetMigrateUserInfo).Init(read);
		EngineHost.Run(3000, () => info != null);
		Assert.True(info.Registed);
		Assert.Equal(1, info.SecretQuestion);
		// Registration alone does not clear the screenshot mission.
		Assert.False(info.IsScreenShotMissionClear);
	}
}
