/*
 * Checks screen logic that runs without a scene, and one quest group screen built by hand against
 * the server fixture. xUnit makes a new ScreensTests instance for each test, so the engine is
 * reset before every test. Helpers such as StartDatabase, LoadMissions, LoadPlayerMagicStones and
 * StartUnits write rows into the game's database or put new managers on the shared DRDataManager
 * by reflection. The code under test then reads from those managers. Static state such as
 * DRServerTime.Time, DRTemporaryGameData and the saved sort settings is set by the tests that
 * depend on it. QuestGroupScreenTests starts a user with master tables in place, wires the list
 * objects and broadcasts OnStartScene to the scene root.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using static SceneObjects;

/// <summary>
/// The screens' logic that needs no scene: exchange-shop limits, sort settings of the lists, the
/// cost to bring a sortie party back early, the input clean-up of the invitation screen, the rare
/// gacha's draw counts, the mission list, the stone shop's products, the auto support formation,
/// the unit and equipment lists and the gacha demos.
/// </summary>
[Collection("engine")]
public class ScreensTests
{
	/// <summary>
	/// A plain, settable IExchangeReward, so a test can build a reward with exactly the count,
	/// limit, time and period it needs and change one field afterwards.
	/// </summary>
	class ExchangeReward : IExchangeReward
	{
		public int ExchangeCount { get; set; }
		public int? MaxExchangeCount { get; set; }
		public DateTime? ExchangedAt { get; set; }
		public DRData.EExchangePeriodType PeriodType { get; set; }
		public int PeriodCount { get; set; }
		public DateTime EndDateTime { get; set; }
		public DRData.DRDataTimeConditionGroupSet TimeConditionGroupSet { get; set; }
	}

	/// <summary>
	/// Builds a reward exchanged count times out of max at exchangedAt, with a period length of one
	/// and an end date a year after the exchange.
	/// </summary>
	static ExchangeReward Reward(DRData.EExchangePeriodType period, int count, int max, DateTime exchangedAt)
	{
		return new ExchangeReward
		{
			ExchangeCount = count,
			MaxExchangeCount = max,
			ExchangedAt = exchangedAt,
			PeriodType = period,
			PeriodCount = 1,
			EndDateTime = exchangedAt.AddYears(1),
			// One time-condition group or none: the limit is counted per period.
			TimeConditionGroupSet = new DRData.DRDataTimeConditionGroupSet(1, new List<long>()),
		};
	}

	public ScreensTests()
	{
		// Because xUnit constructs the class once per test, this reset runs before every test in
		// it.
		TestSetup.ResetEngine("screens-tests");
	}

	[Fact]
	public void A_daily_exchange_that_reached_its_limit_opens_again_the_next_day_and_resets_the_count()
	{
		// Server time is 10:00 the day after a 15:00 exchange. That is only 19 hours later, yet
		// the daily limit opens again, so the period is judged by calendar day and not by 24 hours
		// elapsed.
		DRServerTime.Time = new DateTime(2026, 12, 13, 10, 0, 0);
		var reward = Reward(DRData.EExchangePeriodType.Daily, 3, 3, new DateTime(2026, 12, 12, 15, 0, 0));

		// The ref overload reports through reset whether the stored count should go back to zero.
		// It starts false, so a true value can only come from the call.
		bool reset = false;
		Assert.True(ExchangeRewardChecker.IsExchangeable(reward, ref reset));
		Assert.True(reset);
	}

	[Fact]
	public void Within_the_same_day_the_exchange_count_decides()
	{
		// Same calendar day as a 9:00 exchange, 14 hours later, so the period has not rolled over
		// and only count against max decides: 3 of 3 is closed and 2 of 3 is open.
		DRServerTime.Time = new DateTime(2026, 12, 13, 23, 0, 0);
		var full = Reward(DRData.EExchangePeriodType.Daily, 3, 3, new DateTime(2026, 12, 13, 9, 0, 0));
		var open = Reward(DRData.EExchangePeriodType.Daily, 2, 3, new DateTime(2026, 12, 13, 9, 0, 0));

		bool reset = false;
		Assert.False(ExchangeRewardChecker.IsExchangeable(full, ref reset));
		// A closed reward leaves reset untouched at false.
		Assert.False(reset);
		// The overload without ref gives the same answer for the open reward.
		Assert.True(ExchangeRewardChecker.IsExchangeable(open));
	}

	[Fact]
	public void A_weekly_limit_opens_on_the_monday_after_the_period()
	{
		// Exchanged on Wednesday 2026-12-09: the period runs until Monday 2026-12-14.
		var reward = Reward(DRData.EExchangePeriodType.Weekly, 1, 1, new DateTime(2026, 12, 9, 12, 0, 0));

		// Sunday 23:59, one minute before the weekly boundary: still closed. The next open date is
		// the following Monday at midnight, with no time part.
		DRServerTime.Time = new DateTime(2026, 12, 13, 23, 59, 0);
		Assert.False(ExchangeRewardChecker.IsExchangeable(reward));
		Assert.Equal(new DateTime(2026, 12, 14), ExchangeRewardChecker.GetNextExchangeableDate(reward));

		// Two minutes later, just past Monday midnight, the week has rolled over and the same 1 of
		// 1 reward opens.
		DRServerTime.Time = new DateTime(2026, 12, 14, 0, 1, 0);
		Assert.True(ExchangeRewardChecker.IsExchangeable(reward));
	}

	[Fact]
	public void A_monthly_limit_opens_on_the_first_of_the_next_month()
	{
		var reward = Reward(DRData.EExchangePeriodType.Monthly, 5, 5, new DateTime(2026, 11, 30, 20, 0, 0));

		// The exchange was made on the evening of a month's last day. Three hours later, still
		// that day, the reward is closed, and the next date is midnight on the first of the next
		// month rather than a fixed number of days on.
		DRServerTime.Time = new DateTime(2026, 11, 30, 23, 0, 0);
		Assert.False(ExchangeRewardChecker.IsExchangeable(reward));
		Assert.Equal(new DateTime(2026, 12, 1), ExchangeRewardChecker.GetNextExchangeableDate(reward));
	}

	[Fact]
	public void A_forever_limit_never_resets_and_an_unlimited_or_unused_reward_is_always_open()
	{
		// Years after the exchange, a forever limit is still closed, and the max-count check
		// confirms the count has reached its limit.
		DRServerTime.Time = new DateTime(2030, 1, 1);
		var reward = Reward(DRData.EExchangePeriodType.Forever, 1, 1, new DateTime(2026, 1, 1));
		Assert.False(ExchangeRewardChecker.IsExchangeable(reward));
		Assert.True(ExchangeRewardChecker.ExchangedItemForMaxCountInCurrentCondition(reward));

		// With no maximum, the count no longer limits anything, so the same reward opens.
		reward.MaxExchangeCount = null;
		Assert.True(ExchangeRewardChecker.IsExchangeable(reward));

		var unused = Reward(DRData.EExchangePeriodType.Daily, 0, 1, DateTime.MinValue);
		// A reward never exchanged has a null ExchangedAt. It is open, and its next exchangeable
		// date falls on today's server date.
		unused.ExchangedAt = null;
		Assert.True(ExchangeRewardChecker.IsExchangeable(unused));
		Assert.Equal(DRServerTime.Time.Date, ExchangeRewardChecker.GetNextExchangeableDate(unused).Date);
	}

	[Fact]
	public void A_limited_reward_without_time_conditions_cannot_be_exchanged_again()
	{
		DRServerTime.Time = new DateTime(2026, 12, 13);
		var reward = Reward(DRData.EExchangePeriodType.Daily, 0, 3, new DateTime(2026, 12, 1));
		// Count 0 of 3 would otherwise be open, so the closed result comes from the null
		// TimeConditionGroupSet alone.
		reward.TimeConditionGroupSet = null;
		Assert.False(ExchangeRewardChecker.IsExchangeable(reward));
	}

	[Fact]
	public void The_friend_list_sorts_by_registration_date_and_keeps_the_sort_chosen_last_time()
	{
		// Before any sort has been chosen, the friend list's saved sort type is Element.
		Assert.Equal(DRSortUtility.SortTypeID.Element, DRSortUtility.GetSaveSortType(DRSortUtility.ListTypeID.FriendList));
		// The player's friends as the home data leaves them in the database.
		EngineHost.ResourcesRoot = TestSetup.ResourcesFolder;
		// The database is started after the resources root is pointed at the test folder.
		StartDatabase();
		// By created_at, friend 2 is the newest, 1 is in the middle and 3 is the oldest. Friend 3
		// is a favorite, but both registration-date orders below ignore that.
		DRDatabaseManager.Instance.InsertRecordWithColumnName("user_friends", "id,friend_user_id,user_id,favorite,created_at\n"
			+ "1,11,1,0,'2026-12-01 10:00:00'\n2,12,1,0,'2026-12-10 10:00:00'\n3,13,1,1,'2026-11-20 10:00:00'");
		// A factory, so each sort gets fresh instances and the second sort never starts from the
		// first one's result.
		Func<List<DRData.DRDataFriend>> friends = () => new List<DRData.DRDataFriend> { new DRData.DRDataFriend(1), new DRData.DRDataFriend(2), new DRData.DRDataFriend(3) };

		// Descending by registration date gives 2, 1, 3; ascending gives 3, 1, 2.
		List<DRData.DRDataFriend> newest = DRSortUtility.SortFriendListData(DRSortUtility.SortTypeID.FriendRegistrationDate, DRSortUtility.ListOrderTypeID.DescendingOrder, friends());
		Assert.Equal(new long[] { 2, 1, 3 }, newest.ConvertAll(f => f.ID));
		List<DRData.DRDataFriend> oldest = DRSortUtility.SortFriendListData(DRSortUtility.SortTypeID.FriendRegistrationDate, DRSortUtility.ListOrderTypeID.AscendingOrder, friends());
		Assert.Equal(new long[] { 3, 1, 2 }, oldest.ConvertAll(f => f.ID));

		// Sorting saved the type and order it used for the friend list. The ascending call ran
		// last, so ascending is what is kept.
		Assert.Equal(DRSortUtility.SortTypeID.FriendRegistrationDate, DRSortUtility.GetSaveSortType(DRSortUtility.ListTypeID.FriendList));
		Assert.Equal(DRSortUtility.ListOrderTypeID.AscendingOrder, DRSortUtility.GetSaveSortOrderType(DRSortUtility.ListTypeID.FriendList));
		// Another list keeps its own default.
		Assert.Equal(DRSortUtility.SortTypeID.ObtainingDate, DRSortUtility.GetSaveSortType(DRSortUtility.ListTypeID.UnitDataList));
	}

	[Fact]
	public void Bringing_a_sortie_party_back_early_costs_one_unit_price_per_started_time_unit()
	{
		// 1 h 0 m 1 s is 3601 seconds. At 600 seconds per unit that is just over 6 units, so 7
		// units are started, and 7 × 10 = 70. Exactly 3600 s is 6 units, costing 60, and zero time
		// costs 0.
		Assert.Equal(70, DRSortieGateQuestRewardPopUp.GetForceFeedbackCost(new TimeSpan(1, 0, 1), 600, 10));
		Assert.Equal(60, DRSortieGateQuestRewardPopUp.GetForceFeedbackCost(new TimeSpan(1, 0, 0), 600, 10));
		Assert.Equal(0, DRSortieGateQuestRewardPopUp.GetForceFeedbackCost(TimeSpan.Zero, 600, 10));
	}

	[Fact]
	public void The_invitation_code_loses_characters_that_the_label_cannot_draw()
	{
		// The newline, the bell control character and the emoji (a surrogate pair) are removed,
		// while letters and digits are kept in order. The second argument is null here.
		Assert.Equal("AB12cd", cc2InputValidator.RemoveUnprintableDynamicFontCharacter("AB\n12\u0007cd\U0001F600", null));
	}

	/// <summary>
	/// Starts the game's database and puts a new economy manager in the data manager.
	/// </summary>
	static DRData.DRDataEconomyManager StartDatabase()
	{
		// Each call makes a new SysFile component for SysGame.File before the database starts.
		SysGame.File = new GameObject("SysFile").AddComponent<SysFile>();
		DRDatabaseManager.Instance.Start();
		var economy = new DRData.DRDataEconomyManager();
		// The property is set by reflection, so each call replaces the economy manager that later
		// helpers and the code under test read through DRDataManager.Instance.
		typeof(DRData.DRDataManager).GetProperty("EconomyManager").SetValue(DRData.DRDataManager.Instance, economy);
		return economy;
	}

	/// <summary>
	/// Loads the mission master and the player's mission progress into the game's database and the
	/// economy manager, the way the master download leaves them (rows as the server's csv).
	/// </summary>
	static void LoadMissions(string missionsCsv, string userMissionsCsv)
	{
		// The database's start creates the tables from the shipped definitions.
		DRData.DRDataEconomyManager economy = StartDatabase();
		DRDatabaseManager db = DRDatabaseManager.Instance;
		// The column lists are fixed here, so callers pass only data rows, in this column order.
		db.InsertRecordWithColumnName("missions", "id,name,term,type,target_id,target_count,reward_set_id,description,next_mission_id\n" + missionsCsv);
		db.InsertRecordWithColumnName("user_missions", "mission_id,value,achieved_at\n" + userMissionsCsv);
		// Reads both tables back into the new economy manager that the mission checks query.
		economy.InitializeFromDB();
	}

	/// <summary>
	/// The player's row as the login leaves it, read back into the economy manager.
	/// </summary>
	static void LoadPlayerMagicStones(int magicStones, int rings = 0)
	{
		DRData.DRDataEconomyManager economy = StartDatabase();
		DRDatabaseManager db = DRDatabaseManager.Instance;
		// The users table is created only if it does not exist yet. One row is then inserted for
		// DRDataUserManager.PlayerID, with 1000 gold and the given stones and rings.
		db.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS users (id INTEGER PRIMARY KEY, gold_amount INTEGER, friend_point INTEGER, magic_stone_amount INTEGER, fragment_soul_amount INTEGER, ring_amount INTEGER, sortie_number_parts_amount INTEGER, magic_coin_amount INTEGER, friend_point_complete_at TEXT)");
		db.InsertRecordWithColumnName("users", "id,gold_amount,friend_point,magic_stone_amount,fragment_soul_amount,ring_amount,sortie_number_parts_amount,magic_coin_amount,friend_point_complete_at\n"
			+ DRData.DRDataUserManager.PlayerID + ",1000,0," + magicStones + ",0," + rings + ",0,0,NULL");
		// Reads the currency amounts into the new economy manager; the gacha counts below are
		// computed from these.
		economy.ResetCurrencyParameters();
	}

	static DRData.DRDataGachaTable RareGacha(int? stonesPerDraw, int? ringsPerDraw, int maxDrawCount)
	{
		// A paid rare gacha table in which only the per-draw prices in stones and rings and the
		// draw cap vary. Its references are linked before it is returned.
		var table = new DRData.DRDataGachaTable(1, (int)DRData.EGachaType.Paid, "Rare", string.Empty, (int)DRData.EConsumeType.PaidCurrency, null,
			stonesPerDraw, ringsPerDraw, (int)DRData.EDrawType.BothDraw, (int)DRData.EDrawType.BothDraw, maxDrawCount, 0, null, null, string.Empty, false, 0, 0, 0, string.Empty, null);
		table.LinkDataReferences();
		return table;
	}

	[Fact]
	public void The_rare_gacha_offers_as_many_draws_as_the_magic_stones_pay_for_up_to_its_maximum()
	{
		// 250 stones at 50 per draw pay for 5 draws, which is under the cap of 10, so both counts
		// are 5.
		LoadPlayerMagicStones(250);
		DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData = RareGacha(50, 10, 10);
		DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaConsumeType = DRData.EGachaConsumptionAmountConsumeType.MagicStone;

		Assert.Equal(5, DRGachaUtility.PossibleRareGachaCount);
		Assert.Equal(5, DRGachaUtility.PossibleActiveRareGachaCount);

		// 1000 stones pay for 20 draws. PossibleRareGachaCount reports all 20, while
		// PossibleActiveRareGachaCount stops at the table's cap of 10.
		LoadPlayerMagicStones(1000);
		Assert.Equal(20, DRGachaUtility.PossibleRareGachaCount);
		Assert.Equal(10, DRGachaUtility.PossibleActiveRareGachaCount);
	}

	[Fact]
	public void The_ring_price_applies_when_rings_are_chosen_and_a_table_without_price_or_selection_offers_none()
	{
		// rings pay for ring draws: 30 rings at 10 per draw
		LoadPlayerMagicStones(250, 30);
		DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData = RareGacha(50, 10, 10);
		DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaConsumeType = DRData.EGachaConsumptionAmountConsumeType.Ring;
		// With rings chosen, 30 rings at 10 per draw give 3 draws, even though the 250 stones
		// would pay for 5.
		Assert.Equal(3, DRGachaUtility.PossibleRareGachaCount);

		DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData = RareGacha(50, null, 10);
		// A null ring price offers no draws when rings are the chosen payment.
		Assert.Equal(0, DRGachaUtility.PossibleRareGachaCount);

		DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData = null;
		// With no table selected, both counts are 0.
		Assert.Equal(0, DRGachaUtility.PossibleRareGachaCount);
		Assert.Equal(0, DRGachaUtility.PossibleActiveRareGachaCount);
	}

	[Fact]
	public void The_daily_quest_mission_tells_how_many_quests_are_left_today()
	{
		// Mission 116 has term 1, type 2, target 5 and value 3 and is not achieved. Mission 117
		// has term 1, type 1 and is achieved.
		LoadMissions("116,'Clear 5 quests',1,2,NULL,5,1,'',NULL\n117,'Login',1,1,NULL,1,1,'',NULL", "116,3,NULL\n117,1,'2026-12-13 09:00:00'");

		// 5 target minus 3 done leaves 2. The shown count is 3, and the status is available
		// because some remain.
		Assert.Equal(2, DRMissionStatusChecker.GetRemainingDailyMissionQuestCount());
		Assert.Equal(3, DRMissionStatusChecker.GetDailyMissionQuestCurrentCount());
		Assert.True(DRMissionStatusChecker.IsQuestMissionStatusAvailable());
	}

	[Fact]
	public void Progress_stops_at_the_target_and_a_finished_or_missing_daily_mission_shows_nothing_left()
	{
		LoadMissions("116,'Clear 5 quests',1,2,NULL,5,1,'',NULL", "116,9,'2026-12-13 09:00:00'");
		// Progress 9 is past the target of 5, so it is shown as 5, leaving 0. The achieved mission
		// is then no longer available.
		Assert.Equal(5, DRMissionStatusChecker.GetDailyMissionQuestCurrentCount());
		Assert.Equal(0, DRMissionStatusChecker.GetRemainingDailyMissionQuestCount());
		Assert.False(DRMissionStatusChecker.IsQuestMissionStatusAvailable());

		// Only the type 1 mission is loaded. With no type 2 daily mission there is nothing left,
		// and the status is not available.
		LoadMissions("117,'Login',1,1,NULL,1,1,'',NULL", "117,0,NULL");
		Assert.Equal(0, DRMissionStatusChecker.GetRemainingDailyMissionQuestCount());
		Assert.False(DRMissionStatusChecker.IsQuestMissionStatusAvailable());
	}

	[Fact]
	public void A_chained_mission_shows_once_the_one_before_is_achieved_and_carries_its_count()
	{
		// 200 -> 201 count the same thing (type 3, target 9): 201 starts from 200's count.
		LoadMissions("200,'Defeat 10',0,3,9,10,1,'',201\n201,'Defeat 20',0,3,9,20,1,'',NULL",
			"200,10,'2026-12-12 10:00:00'\n201,4,NULL");
		// Mission 200 is achieved, so 201 is listed after it. 201 shows 200's count of 10 instead
		// of its own value of 4, and is marked new.
		List<DRData.DRDataMissionStatus> shown = DRData.DRDataManager.Instance.EconomyManager.GetMissionStatuses();
		Assert.Equal(new long[] { 200, 201 }, shown.ConvertAll(m => m.ID).ToArray());
		Assert.Equal(10, shown[1].CurrentCount);
		Assert.True(shown[1].IsNew);

		// With 200 at 6 of 10 and no row for 201, only 200 is listed.
		LoadMissions("200,'Defeat 10',0,3,9,10,1,'',201\n201,'Defeat 20',0,3,9,20,1,'',NULL", "200,6,NULL");
		shown = DRData.DRDataManager.Instance.EconomyManager.GetMissionStatuses();
		Assert.Equal(new long[] { 200 }, shown.ConvertAll(m => m.ID).ToArray());
	}


	static DRData.DRDataShopProduct StoneProduct(long id, string platform, int priority, DRData.EShopItemDisplayType display = DRData.EShopItemDisplayType.Normal)
	{
		// A real-money product that gives paid currency, where only the id, platform, priority and
		// display type vary. Its store id string is built from the id.
		return new DRData.DRDataShopProduct(id, 1, platform, "stones " + id, display, DRData.EConsumeType.RealMoney, 120, "stone." + id, priority, 1, DRData.EItemType.PaidCurrency, 5, null);
	}

	[Fact]
	public void The_stone_shop_lists_the_products_sold_on_both_platforms_by_priority()
	{
		// The shop is set on the new economy manager by reflection, after StartDatabase has
		// replaced that manager.
		DRData.DRDataEconomyManager economy = StartDatabase();
		var shop = new DRData.DRDataShop(1, "stones");
		// Android ids are odd, their iOS partners the next even id (1-2, 3-4, 5-6, 7-8).
		shop.ProductListDict.Add(DRData.EPlatformType.Android, new List<DRData.DRDataShopProduct> {
			StoneProduct(1, "android", 1), StoneProduct(3, "android", 5), StoneProduct(5, "android", 9),
			StoneProduct(7, "android", 7, DRData.EShopItemDisplayType.Bonus) });
		shop.ProductListDict.Add(DRData.EPlatformType.iOS, new List<DRData.DRDataShopProduct> {
			StoneProduct(2, "ios", 1), StoneProduct(4, "ios", 5), StoneProduct(8, "ios", 7, DRData.EShopItemDisplayType.Bonus) });
		typeof(DRData.DRDataEconomyManager).GetProperty("ShopPaidCurrency").SetValue(economy, shop);

		// 3 (priority 5) is listed before 1 (priority 1), so a higher priority value comes first.
		List<DRData.DRDataShopProduct> listed = DRPurchaseMagicStoneListBase.GetShopProductList();

		// 5 has no iOS partner, 7 is a bonus product without an active bonus.
		Assert.Equal(new long[] { 3, 1 }, listed.ConvertAll(p => p.ID).ToArray());
	}


	/// <summary>
	/// A started database with new unit and user managers, whose player's parties may cost up to partyCostMax; Unit adds the
	/// player's units to the unit manager.
	/// </summary>
	static DRData.DRDataUnitManager StartUnits(int partyCostMax)
	{
		StartDatabase();
		var units = new DRData.DRDataUnitManager();
		var users = new DRData.DRDataUserManager();
		var player = new DRData.DRDataPlayer(1);
		// Each Set call writes the given value to a member named by the string, here the party
		// cost cap and the managers held by DRDataManager.
		Set(player, "PartyCostMax", partyCostMax);
		Set(users, "Player", player);
		Set(DRData.DRDataManager.Instance, "UnitManager", units);
		Set(DRData.DRDataManager.Instance, "UserManager", users);
		return units;
	}

	static DRData.DRDataPlayerUnitInstance Unit(DRData.DRDataUnitManager units, long id, DRData.EClass unitClass, int cost, float supportCorrection = 0f, bool cheap = false)
	{
		// The master unit base and player unit base share the owned unit's id, so the owned unit's
		// _masterPlayerUnitBaseID resolves to the class, cost and cheap flag given here.
		var unitBase = new DRData.DRDataUnitBase(id);
		Set(unitBase, "Class", unitClass);
		var playerUnitBase = new DRData.DRDataPlayerUnitBase(id);
		Set(playerUnitBase, "UnitBase", unitBase);
		Set(playerUnitBase, "Cost", cost);
		Set(playerUnitBase, "IsCheap", cheap);
		((DRData.DRDataDictionary<long, DRData.DRDataPlayerUnitBase>)typeof(DRData.DRDataUnitManager)
			.GetField("_playerUnitBaseDict", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(units)).Add(id, playerUnitBase);

		var unit = new DRData.DRDataPlayerUnitInstance(id);
		Set(unit, "_masterPlayerUnitBaseID", id);
		Set(unit, "SupportUnitLevelCorrection", supportCorrection);
		// The owned dictionary is where the auto formation looks for candidate supports.
		units.PlayerUnitOwnedDict.Add(id, unit);
		return unit;
	}

	static DRTemporaryGameData.SelectPartyUnitData.SupportUnitsData SupportSlots(params DRData.DRDataPlayerUnitInstance[] units)
	{
		// One row of three support slots, in which a null entry leaves that slot empty.
		var slots = new DRTemporaryGameData.SelectPartyUnitData.SupportUnitsData();
		slots.SupportUnitList.AddRange(units);
		// The third slot is still locked.
		slots.IsReleaseSlotList.AddRange(new[] { true, true, false });
		// The release ranks match the slots: 1 for the two open ones and 30 for the locked one.
		slots.ReleaseRankList.AddRange(new[] { 1, 1, 30 });
		return slots;
	}

	[Fact]
	public void Auto_support_formation_frees_the_open_slots_and_picks_the_strongest_support_that_fits_the_cost()
	{
		DRData.DRDataUnitManager units = StartUnits(40);
		DRData.DRDataPlayerUnitInstance leader = Unit(units, 1, DRData.EClass.Knight, 10);
		DRData.DRDataPlayerUnitInstance second = Unit(units, 2, DRData.EClass.Wizard, 10);
		DRData.DRDataPlayerUnitInstance small = Unit(units, 3, DRData.EClass.Ninja, 5, 0.3f);
		DRData.DRDataPlayerUnitInstance strong = Unit(units, 4, DRData.EClass.Dragon, 20, 0.5f);
		DRData.DRDataPlayerUnitInstance weak = Unit(units, 5, DRData.EClass.Beast, 3, 0.1f);

		// The support list is static and keeps its rows across tests, so it is cleared. Then two
		// rows are added: one with weak in slot 0 and small in the locked slot 2, and one empty
		// row.
		DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList.Clear();
		DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList.Add(new List<DRTemporaryGameData.SelectPartyUnitData.SupportUnitsData> {
			SupportSlots(weak, null, small), SupportSlots(null, null, null) });

		// Leader and second fill two party places and the third place is empty. The first argument
		// is passed as it stands.
		DRSupportUnitUtility.StartAutoFormation(1, new List<DRData.DRDataPlayerUnitInstance> { leader, second, null });

		// The open slot that held weak is freed.
		var row0 = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[0][0];
		Assert.Null(row0.SupportUnitList[0]);
		Assert.Same(small, row0.SupportUnitList[2]);

		// The party costs 20; the cap is 40. The unit in the locked slot stays where it is.
		Assert.Same(strong, DRSupportUnitUtility.GetAutoSelectUnitData(0, 20));
		// Strong, with cost 20 and the highest correction of 0.5, goes to place 0 because 20 + 20
		// reaches the cap of 40 exactly. For place 1 at cost 38, only a cost of 2 or less would
		// fit, and no free unit is that cheap.
		Assert.Null(DRSupportUnitUtility.GetAutoSelectUnitData(1, 38));
		// At cost 30, weak (cost 3) is chosen, while small, still held in the locked slot, is not
		// offered despite its higher correction.
		Assert.Same(weak, DRSupportUnitUtility.GetAutoSelectUnitData(1, 30));
		// Each free unit has now been given out once, so a further request finds none.
		Assert.Null(DRSupportUnitUtility.GetAutoSelectUnitData(0, 30));
	}

	[Fact]
	public void Auto_support_formation_never_uses_the_party_members_and_leaves_an_empty_party_place_without_support()
	{
		DRData.DRDataUnitManager units = StartUnits(100);
		// The leader has the highest correction, 0.9, but it is a party member, so it is never
		// offered.
		DRData.DRDataPlayerUnitInstance leader = Unit(units, 1, DRData.EClass.Knight, 10, 0.9f);
		DRData.DRDataPlayerUnitInstance other = Unit(units, 2, DRData.EClass.Angel, 10, 0.2f);
		DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList.Clear();

		DRSupportUnitUtility.StartAutoFormation(1, new List<DRData.DRDataPlayerUnitInstance> { leader, null });

		// Party place 1 is empty, so it gets no support. Place 0 gets other, and a second request
		// for place 0 finds nothing left.
		Assert.Null(DRSupportUnitUtility.GetAutoSelectUnitData(1, 10));
		Assert.Same(other, DRSupportUnitUtility.GetAutoSelectUnitData(0, 10));
		Assert.Null(DRSupportUnitUtility.GetAutoSelectUnitData(0, 10));
	}

	[Fact]
	public void The_unit_list_puts_each_unit_under_the_tab_of_its_class()
	{
		DRData.DRDataUnitManager units = StartUnits(100);
		// A Knight goes under Unit, the reinforcement sacrifice class under ReinforcedAndSaleUnit,
		// and the evolution sacrifice class under All. A cheap Knight goes under OtherUnit, so the
		// cheap flag wins over the class.
		Assert.Equal(DRFormationListTabManager.TabType.Unit, DRUnitSelectUIManager.GetTabType(Unit(units, 1, DRData.EClass.Knight, 10)));
		Assert.Equal(DRFormationListTabManager.TabType.ReinforcedAndSaleUnit, DRUnitSelectUIManager.GetTabType(Unit(units, 2, DRData.EClass.ReinforcementSacrifice, 1)));
		Assert.Equal(DRFormationListTabManager.TabType.All, DRUnitSelectUIManager.GetTabType(Unit(units, 3, DRData.EClass.EvolutionSacrificeA, 1)));
		Assert.Equal(DRFormationListTabManager.TabType.OtherUnit, DRUnitSelectUIManager.GetTabType(Unit(units, 4, DRData.EClass.Knight, 10, 0f, true)));
	}


	static DRData.DRDataEquipmentManager.DREquipData Equipment(long id, int rarity, DRData.EEquipmentType type, params DRData.EEquipmentSkillType[] skillTypes)
	{
		// An owned equipment with the given rarity and type. It gets one skill per listed skill
		// type: Buff makes a buff skill and any other type makes a wait-reduction skill.
		var master = new DRData.DRDataEquipment(id, (int)id, "equipment " + id, rarity, 5, 100, 100, 100, type,
			new List<DRData.EElement>(), new List<DRData.EClass>(), 0, string.Empty, 100, 1, string.Empty, 1f, 0, DRData.EOperatorType.Equal, 0, 0,
			null, null, new List<long>(), new List<long>(), null);
		foreach (DRData.EEquipmentSkillType skillType in skillTypes)
		{
			// id × 100 plus the type's value gives each skill type on one equipment its own id.
			long skillID = id * 100 + (int)skillType;
			DRData.DRDataEquipmentSkill skill = skillType == DRData.EEquipmentSkillType.Buff
				? (DRData.DRDataEquipmentSkill)new DRData.DRDataEquipmentSkillBuff(skillID) : new DRData.DRDataEquipmentSkillWaitReduction(skillID);
			Set(skill, "Type", skillType);
			master.EquipmentSkills.Add(skill);
		}
		var owned = new DRData.DRDataUserEquipment(id);
		Set(owned, "MasterEquipMent", master);
		return new DRData.DRDataEquipmentManager.DREquipData(owned);
	}

	static long[] SortedIDs(List<DRData.DRDataEquipmentManager.DREquipData> list, DRData.EEquipmentSkillType skillType, out Dictionary<long, bool> shown)
	{
		// Sorts a copy by descending rarity with the skill filter, so the caller's list keeps its
		// built order for the next call. Returns the ids in sorted order, and the shown flags
		// keyed by equipment id come back through the out parameter.
		List<DRData.DRDataEquipmentManager.DREquipData> sorted = DRSortUtility.SortEquipmentListData(DRSortUtility.SortTypeID.Rarity,
			DRSortUtility.ListOrderTypeID.DescendingOrder, new List<DRData.DRDataEquipmentManager.DREquipData>(list), false, out shown, skillType);
		return sorted.ConvertAll(e => e.UserEquip.ID).ToArray();
	}

	[Fact]
	public void The_equipment_list_sorts_by_rarity_and_puts_what_the_skill_and_type_filters_keep_first()
	{
		StartDatabase();
		var list = new List<DRData.DRDataEquipmentManager.DREquipData> {
			Equipment(1, 3, DRData.EEquipmentType.Sword, DRData.EEquipmentSkillType.Buff),
			Equipment(2, 5, DRData.EEquipmentType.Sword),
			Equipment(3, 4, DRData.EEquipmentType.Other, DRData.EEquipmentSkillType.Buff, DRData.EEquipmentSkillType.WaitReduction) };
		Dictionary<long, bool> shown;

		// "All skills" keeps everything: highest rarity first.
		Assert.Equal(new long[] { 2, 3, 1 }, SortedIDs(list, DRData.EEquipmentSkillType.None, out shown));
		// Rarities 5, 4 and 3 give the order 2, 3, 1, and no item is hidden.
		Assert.True(shown[1] && shown[2] && shown[3]);

		// With the Buff filter, the two buff holders come first by rarity (3 at rarity 4, then 1
		// at rarity 3). The hidden 2 follows them, so filtered-out items stay in the list after
		// the kept ones.
		Assert.Equal(new long[] { 3, 1, 2 }, SortedIDs(list, DRData.EEquipmentSkillType.Buff, out shown));
		Assert.False(shown[2]);
		// The skill filter just used is saved as the list's setting.
		Assert.Equal(DRData.EEquipmentSkillType.Buff, DRSortUtility.GetSaveEquipmentSkillType());

		DRSortUtility.SaveFilterEquipmentType(DRSortUtility.ListTypeID.EquipmentList, DRData.EEquipmentType.Other);
		// With the type filter set to Other and no skill filter, only 3 is kept and it leads. The
		// hidden 2 and 1 follow in rarity order, 5 then 3.
		Assert.Equal(new long[] { 3, 2, 1 }, SortedIDs(list, DRData.EEquipmentSkillType.None, out shown));
		Assert.False(shown[1] || shown[2]);
	}


	[Fact]
	public void The_summon_demo_ends_by_itself_while_the_rare_demo_waits_for_the_charge_and_cannot_be_skipped_during_it()
	{
		// A sound component is put on SysGame before any demo object is created.
		SysGame.Sound = new GameObject("SysSound").AddComponent<SysSound>();

		DRGachaDemoRouteCreator summon = new GameObject("route").AddComponent<DRGachaDemoRouteCreator>();
		EngineHost.Run(3, () => summon.IsAllEndDemo());
		// Three frames are too few for the summon demo to finish. Within 600 frames it ends with
		// no further call.
		Assert.False(summon.IsAllEndDemo());
		EngineHost.Run(600, () => summon.IsAllEndDemo());
		Assert.True(summon.IsAllEndDemo());

		DRGachaDemoRouteCreator rare = new GameObject("route").AddComponent<DRGachaDemoRouteCreator>();
		rare.RareGachaInitialize();
		EngineHost.Run(300, () => rare.IsAllEndDemo());
		// After RareGachaInitialize, the demo has not ended on its own after 300 frames.
		Assert.False(rare.IsAllEndDemo());

		rare.OnStartEnergyCharge();
		// Starting the energy charge enters the charge phase. Starting the drop demo leaves it,
		// and after that the demo ends within 600 frames.
		Assert.True(rare.IsNowRareGachaChargeDemo());
		rare.OnStartRareGachaDropDemo();
		Assert.False(rare.IsNowRareGachaChargeDemo());
		EngineHost.Run(600, () => rare.IsAllEndDemo());
		Assert.True(rare.IsAllEndDemo());
	}

}

/// <summary>
/// The quest group screen, made as its scene holds it, after the start's session with the server stand-in.
/// </summary>
[Collection("engine")]
public class QuestGroupScreenTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture fixture;

	public QuestGroupScreenTests(ServerFixture fixture)
	{
		// The fixture is shared by the class's tests, and its client is reset for each new
		// instance.
		this.fixture = fixture;
		fixture.ResetClient();
	}

	[Fact]
	public void The_triathlon_quest_group_screen_lists_the_triathlon_groups_and_shows_no_warning()
	{
		// quest 101 (ServerFixture) in the main group 11, quest 601 in the triathlon group 60 (kind 6)
		fixture.WriteTable("quest_groups", "id,name,kind,order_number,trademark\n11,'Fields',1,1,1\n60,'Sports day',6,2,1\n");
		// Each quest points at its group through the last column, quest_group_id.
		fixture.WriteTable("quests", "id,name,difficulty,consumption_stamina,wave_count,reward_set_id,order_number,map_x,map_y,bg_id,quest_group_id\n" +
			"101,'Meadow',1,3,1,7,1,0,0,1,11\n601,'Relay',1,3,1,7,1,0,0,1,60\n");
		Assert.True(fixture.NewUser("triathlon-groups"));

		// The row prefab of the list and the scene's list objects.
		GameObject scene = new GameObject("TriathlonQuestGroupScene");
		// An asset object serves as the list's row template. The window, mover and scene changer
		// are wired onto it before the list uses it.
		GameObject row = EngineHost.CreateAsset("QuestGroupData");
		DRQuestGroupDataWindow window = row.AddComponent<DRQuestGroupDataWindow>();
		DRQuestDataSpecialMover mover = row.AddComponent<DRQuestDataSpecialMover>();
		mover.RefQuestDataWindow = window;
		Set(window, "RefSceneChanger", row.AddComponent<DRSceneChange>());
		Set(window, "RefSpecialMover", mover);
		Fill(scene, window);

		DRQuestGroupDataManager list = Add<DRQuestGroupDataManager>(scene, "QuestList");
		// The QuestGroup list type and the Triathlon quest type decide which groups are listed.
		// Only group 60, of kind 6, is expected below.
		list.RefQuestListType = DRQuestDataListManagerBase.QuestDataListType.QuestGroup;
		list.RefQuestGroupType = DRData.EQuestType.Triathlon;
		list.RefQuestDataObj = row;
		list.RefSlideFadeUIData = Add<DRUIMoveSceneStart>(scene, "SlideFade");
		list.RefNoQuestWarningObj = Add<TweenAlpha>(scene, "NoQuestWarning").gameObject;
		list.RefQuestPanel = Add<UIPanel>(scene, "QuestPanel");
		list.RefScrollView = list.RefQuestPanel.gameObject.AddComponent<UIScrollView>();
		list.PoolName = "QuestGroupDataPool";
		// The spawn pool sits under the quest panel and carries the list's PoolName. The rows
		// shown are read from its children.
		PathologicalGames.SpawnPool pool = Add<PathologicalGames.SpawnPool>(list.RefQuestPanel.gameObject, list.PoolName);
		Fill(scene, list);
		EngineHost.Step();

		// DRSceneTransCtrl broadcasts this to the loaded scene.
		scene.BroadcastMessage("OnStartScene", SendMessageOptions.DontRequireReceiver);

		// Exactly one row is expected, so group 11 is not listed. The name may be in either label,
		// so the two texts are joined and compared with the group name.
		DRQuestGroupDataWindow shown = Assert.Single(pool.GetComponentsInChildren<DRQuestGroupDataWindow>());
		Func<string, string> text = name => shown.transform.Find(name).GetComponent<UILabel>().text;
		Assert.Equal("Sports day", text("RefQuestHeadNameLabel") + text("RefQuestNameLabel"));
		// With a group listed, the no-quest warning object stays inactive.
		Assert.False(list.RefNoQuestWarningObj.activeSelf);
	}
}
