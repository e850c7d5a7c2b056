using System;
using System.Collections.Generic;
using DRData;
using UnityEngine;
using Xunit;
using static DRConstant;
using static ServerFixture;

/// <summary>
/// The table definitions (Resources/Database/TableCreates) against the game's own SQL: saved master
/// tables load at the start with no SQL error, and the tutorial's steps write its shipped rows
/// (Resources/Database/TutorialDatas) into them.
/// </summary>
[Collection("engine")]
public class TableTests : IClassFixture<ServerFixture>, IDisposable
{
	const string UserColumns = "id,name,level,gold_amount,fragment_soul_amount,unit_amount,friend_amount,current_user_party_id";

	// the master columns that a unit's reader needs (cost 0: no support-unit correction)
	const string MasterUnitColumns = "id,base_unit_id,over_rank,max_level,cost,hp,attack,recovery_capacity,growth_up_exp_type,growth_up_hp_type,growth_up_attack_type," +
		"growth_up_recovery_capacity_type,price,price_plus,growth_up_price_type,composition_exp,growth_up_composition_gold_type,growth_up_composition_exp_type,over_max_level_wildcard";
	const string MasterUnitStats = ",500,100,50,1,1,1,1,100,0,1,0,1,1,0";

	readonly List<string> sqlErrors = new List<string>();
	readonly ServerFixture fixture;

	public TableTests(ServerFixture fixture)
	{
		this.fixture = fixture;
		Application.RegisterLogCallback((message, stack, type) =>
		{
			if (message.StartsWith("Failed to execute")) sqlErrors.Add(message);
		});
	}

	public void Dispose()
	{
		Application.RegisterLogCallback(null);
	}

	/// <summary>
	/// The start of a client without the server, as SysInitializer runs it on the saved table files: the
	/// player, the tutorial state, the three shops and the tutorial gacha that the linking needs, then these.
	/// </summary>
	static void StartFromSavedTables(Dictionary<string, string> tables)
	{
		TestSetup.ResetOfflineClient("table-tests");
		DRDatabaseManager db = DRDatabaseManager.Instance;
		db.SaveTableToFile("users", UserColumns + "\n1,'Alice',12,1000,5,2,3,1\n");
		db.SaveTableToFile("user_tutorials", "id,progress\n1,100\n");
		db.SaveTableToFile("shops", "id,name\n1,'Stones'\n2,'Packs'\n3,'Feedback'\n");
		db.SaveTableToFile("gachas", "id,type,name,description,consume_type,max_draw_count,image_id,end_at\n5,12,'First draw','Tutorial gacha',1,1,3,'2099/12/31 23:59:59'\n");
		foreach (KeyValuePair<string, string> table in tables)
		{
			db.SaveTableToFile(table.Key, table.Value);
		}
		db.Start();
		DRUtility.Data.SetupInitializeFromLocalData();
	}

	[Fact]
	public void Master_tables_of_every_kind_load_at_the_start_without_an_sql_error()
	{
		var tables = new Dictionary<string, string>
		{
			{ "shop_items", "id,shop_id,platform_type,name,display_type,consume_type,consume_amount,product_id,priority\n11,1,'android','60 stones',1,1,120,'stone.60',1\n" },
			{ "shop_item_sets", "id,shop_item_id,item_id,amount\n21,11," + (int)EItemType.PaidCurrency + ",60\n" },
			{ "gacha_bonus_steps", "id,gacha_id,count,loop_count,name\n31,5,10,0,'Tenth draw'\n" },
			{ "missions", "id,name,term,type,target_id,target_count,reward_set_id,description,next_mission_id\n116,'Clear 5 quests',1,2,NULL,5,1,'',NULL\n" },
			{ "user_missions", "mission_id,value,achieved_at\n116,3,NULL\n" },
			{ "user_quest_reward_conditions", "id,quest_id,quest_reward_condition_id,count\n1,100,2,3\n" },
			{ "battle_abilities", "id,priority,count,enemy_skill_id,weapon_id,servant_ids,need_seconds\n1,1,2,3,4,'5,6',30\n" },
		};
		string[] growthTables = { "exp", "hp", "attack", "recovery_capacity", "composition_exp", "price", "composition_gold" };
		foreach (string kind in growthTables)
		{
			string table = "growth_up_" + (kind == "recovery_capacity" ? "recovery_capacities" : kind + "s");
			tables.Add(table, "id,name,growth_up_" + kind + "_type,level,value\n1,'Normal',4,1,0\n2,'Normal',4,2,100\n");
		}

		StartFromSavedTables(tables);

		Assert.Empty(sqlErrors);
		DRDataTableManager growth = DRDataManager.Instance.TableManager;
		foreach (DRDataGrowthUpTable table in new[] { growth.GetExpTable(4), growth.GetHPTable(4), growth.GetAttackTable(4),
			growth.GetRecoveryTable(4), growth.GetCombineExpTable(4), growth.GetPriceTable(4), growth.GetCombineGoldTable(4) })
		{
			Assert.Equal(100, table.ValueDict[2]);
		}
		DRDataEconomyManager economy = DRDataManager.Instance.EconomyManager;
		DRDataShopProduct product = Assert.Single(economy.GetShopProductByShopID(1));
		Assert.Equal(21, product.ShopItemSetID);
		Assert.Equal(60, product.Item.Amount);
		DRDataGachaBonusStep step = Assert.Single(economy.GetGachaBonusStepByGachaID(5));
		Assert.Equal(10, step.Count);
		Assert.Equal("Tenth draw", step.Name);
		Assert.Equal(3, Assert.Single(economy.GetMissionStatuses()).CurrentCount);
	}

	[Fact]
	public void The_tutorial_gacha_counts_its_draws_from_the_paid_currency()
	{
		StartFromSavedTables(new Dictionary<string, string>
		{
			{ "users", UserColumns + ",magic_stone_amount\n1,'Alice',12,1000,5,2,3,1,12\n" },
		});

		// five stones a draw: twelve stones give two draws
		Assert.Equal(2, DRDataManager.Instance.EconomyManager.GachaTutorialTable.PossibleCount);
	}

	[Fact]
	public void A_gacha_without_an_end_date_is_loaded_and_open()
	{
		StartFromSavedTables(new Dictionary<string, string>
		{
			{ "gachas", "id,type,name,description,consume_type,max_draw_count,image_id,end_at\n5,12,'First draw','Tutorial gacha',1,1,3,'2099/12/31 23:59:59'\n" +
				"6,1,'Friend draw','Always open',1,1,4,NULL\n" },
		});

		DRDataGachaTable friendGacha = DRDataManager.Instance.EconomyManager.ActiveGachaFriendPointTable;
		Assert.NotNull(friendGacha);
		Assert.Equal(6L, friendGacha.ID);
	}

	[Fact]
	public void A_recommended_quest_without_a_time_condition_is_always_active()
	{
		StartFromSavedTables(new Dictionary<string, string>
		{
			{ "recommend_quests", "id,quest_group_id,priority,time_condition_set_id,message,balloon_id\n1,9001,1,NULL,'Try this',NULL\n" },
		});

		Assert.Equal(1L, DRDataManager.Instance.MiscManager.GetActiveRecommendQuest().ID);
	}

	[Fact]
	public void A_special_group_not_yet_played_is_new_when_a_quest_is_open_and_hidden_when_none_is()
	{
		StartFromSavedTables(new Dictionary<string, string>
		{
			{ "quest_categories", "id,name,kind,order_number\n80,'Events',2,1\n" },
			{ "quest_groups", "id,quest_category_id,order_number,name,kind,trademark\n8001,80,20,'Open',2,1\n8002,80,21,'Locked',2,1\n" },
			{ "quests", "id,name,quest_group_id,order_number,difficulty,consumption_stamina,wave_count,map_x,map_y,bg_id,previous_quest_id\n" +
				"800101,'Open 1',8001,1,1,5,1,0,0,1,NULL\n800201,'Locked 1',8002,1,1,5,1,0,0,1,800101\n" },
		});

		// no user status for either group: the first has a quest open to all, the second none until its previous quest is cleared
		DRDataQuestGroup open = Assert.Single(DRDataManager.Instance.QuestManager.GetActiveSpecialQuestGroupList());
		Assert.Equal(8001L, open.ID);
		Assert.Equal(EQuestStatus.New, open.Status);
	}

	[Fact]
	public void A_ratio_heal_set_only_for_a_chain_keeps_its_chain_amount()
	{
		StartFromSavedTables(new Dictionary<string, string>
		{
			{ "enemy_skills", "id,kind,skill_motion,combo_condition_number,rec_fix_normal_value,rec_percentage_normal_value,rec_percentage_combo_base_value\n" +
				"51," + (int)EEnemySkillType.Recover + ",1,3,NULL,NULL,500\n" },
		});

		var heal = (DRDataActiveSkillActionEnemyHeal)DRDataManager.Instance.SkillManager.GetEnemyActiveSkillAction(51);
		Assert.Equal(EAmountType.Ratio, heal.AmountType);
		Assert.Equal(0.5f, heal.AmountChainBase);
	}

	[Fact]
	public void Units_that_share_a_leader_skill_without_a_row_both_read_no_leader_skill()
	{
		StartFromSavedTables(new Dictionary<string, string>
		{
			{ "base_units", "id,order_number,name,arousal_level,flavor,rank,unit_main_trademark_id,unit_class_id,skeleton_id,show_model\n1,1,'Unit',0,'',1,1,1,'S1',1\n" },
			{ "units", MasterUnitColumns + ",leader_skill_id\n1001,1,0,10,0" + MasterUnitStats + ",'99'\n1002,1,0,10,0" + MasterUnitStats + ",'99'\n" },
		});

		DRDataUnitManager units = DRDataManager.Instance.UnitManager;
		Assert.Empty(units.GetPlayerUnitBase(1001).LeaderSkills);
		Assert.Empty(units.GetPlayerUnitBase(1002).LeaderSkills);
	}

	/// <summary>
	/// The tutorial's masters (a base unit of each element, the base and evolved forms, the materials, the enhance cost, the
	/// Water group's initial unit) and these tables, then its first step, the Water unit chosen. One user for these tests, the
	/// server's first: its party is party 1, which the tutorial's shipped rows fill.
	/// </summary>
	void StartTheTutorialWithWater(params string[] tables)
	{
		string baseUnits = "id,order_number,name,arousal_level,flavor,rank,unit_main_trademark_id,unit_class_id,skeleton_id,show_model";
		foreach (int element in new[] { 1, 2, 3, 6 })
		{
			baseUnits += "\n" + element + "," + element + ",'Unit',0,'',1," + element + ",1,'S1',1";
		}
		string units = MasterUnitColumns;
		foreach (int unit in new[] { 1001, 1002, 1101, 2001, 2002, 3001, 3002, 6001 })
		{
			units += "\n" + unit + "," + unit / 1000 + "," + (unit % 10 == 2 ? 1 : 0) + ",10,0" + MasterUnitStats;
		}
		fixture.WriteTable("base_units", baseUnits);
		fixture.WriteTable("units", units);
		fixture.WriteTable("initial_units", "id,unit_id,trademark\n1,2001,2\n");
		fixture.WriteTable("growth_up_composition_golds", "id,name,growth_up_composition_gold_type,level,value\n1,'Normal',1,1,100\n");
		for (int i = 0; i < tables.Length; i += 2)
		{
			fixture.WriteTable(tables[i], tables[i + 1]);
		}
		Assert.True(fixture.StartAs("tutorial"));
		// the Play Games utility that the scene holds; the enhance and evolve steps report achievements
		PlayGames();
		Assert.True(Run(ok => Ctrl<DRPutTutorialInitialUnitNetworkCtrl>(ECommunicationType.PutTutorialInitialUnit).Init(EInitialUnitsType.Water, Event(ok))));
	}

	static long[] Ids(IEnumerable<long> ids)
	{
		var list = new List<long>(ids);
		list.Sort();
		return list.ToArray();
	}

	[Fact]
	public void The_tutorials_party_and_enhance_steps_apply_the_shipped_rows_of_folder_3()
	{
		StartTheTutorialWithWater();
		DRDataUnitManager units = DRDataManager.Instance.UnitManager;
		int gold = DRDataManager.Instance.EconomyManager.Gold;

		// the party step sends no request in the tutorial: the party keeps the leader's element only
		bool partySet = false;
		Ctrl<DRPutUserPartyNetworkCtrl>(ECommunicationType.PutUserParty).Init(1, new DRNetworkEventDefault { OnSuccess = () => partySet = true });
		Assert.True(partySet);
		Assert.Equal(new long[] { 2001 }, units.GetPlayerParty(1).PlayerUnitList.ConvertAll(unit => unit.ID).ToArray());

		DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData = units.GetPlayerUnitOwned(2001);
		DRPutUnitsGrownNetworkCtrl.Result grown = null;
		Ctrl<DRPutUnitsGrownNetworkCtrl>(ECommunicationType.PutUnitsGrown).Init(2001, new List<long> { 6001, 6002, 6003 },
			new DRNetworkEvent<DRPutUnitsGrownNetworkCtrl.Result> { OnSuccess = result => grown = result });
		Assert.Equal(2001, grown.Unit.ID);
		Assert.Equal(5, grown.Unit.Level);
		Assert.Equal(new long[] { 2001, 6001, 6002, 6003 }, Ids(units.PlayerUnitOwnedDict.Keys));
		Assert.Equal(gold - 100, DRDataManager.Instance.EconomyManager.Gold);
	}

	[Fact]
	public void The_tutorials_evolve_step_applies_the_shipped_rows_of_folder_4()
	{
		StartTheTutorialWithWater();
		DRDataUnitManager units = DRDataManager.Instance.UnitManager;

		// the party step comes first in the tutorial: it leaves the leader alone in the party
		Ctrl<DRPutUserPartyNetworkCtrl>(ECommunicationType.PutUserParty).Init(1, new DRNetworkEventDefault { OnSuccess = () => { } });

		DRTemporaryGameData.EvolutionData.EvolutionUnitData = units.GetPlayerUnitBase(2002);
		DRDataPlayerUnitInstance evolved = null;
		Ctrl<DRPutUnitsEvolvedNetworkCtrl>(ECommunicationType.PutUnitsEvolved).Init(2001, 0, new List<long> { 1101, 1102 },
			new DRNetworkEvent<DRDataPlayerUnitInstance> { OnSuccess = unit => evolved = unit });
		Assert.Equal(2001, evolved.ID);
		Assert.Equal(2002, evolved.PlayerUnitBase.ID);
		Assert.Equal(new long[] { 1001, 1101, 1102, 2001 }, Ids(units.PlayerUnitOwnedDict.Keys));
		Assert.Equal(new long[] { 2001, 1001 }, units.GetPlayerParty(1).PlayerUnitList.ConvertAll(unit => unit.ID).ToArray());
		Assert.Equal(2L, Scalar("SELECT unit_amount FROM users WHERE id = ?", DRDataUserManager.PlayerID));
	}

	[Fact]
	public void The_tutorial_quests_routes_waves_enemies_and_clears_load_from_the_shipped_tables()
	{
		StartTheTutorialWithWater(
			"quest_categories", "id,name,kind,order_number\n90,'Tutorial',1,1",
			"quest_groups", "id,quest_category_id,order_number,name,kind,trademark\n9001,90,1,'Tutorial',1,1",
			"quests", "id,name,quest_group_id,order_number,difficulty,consumption_stamina,wave_count,map_x,map_y,bg_id\n900101,'Tutorial 1',9001,1,1,0,1,0,0,1",
			"enemies", "id,base_unit_id,model_size,hp,attack,defense,hp_calculate_1,hp_calculate_2,attack_calculate_1,attack_calculate_2," +
				"defense_calculate_1,defense_calculate_2,resistance_set_id\n1,1,1,300,20,5,1000,100,1000,100,1000,100,0");
		DRDataQuestManager quests = DRDataManager.Instance.QuestManager;
		DRDataTutorial tutorial = DRDataManager.Instance.MiscManager.Tutorial;

		// the sortie screen's button on the tutorial's quest with the tutorial's party 1, whose preparation takes the tutorial's
		// routes, then the tutorial's result, which sends only the next progress with the gold: it reloads the enemies and the
		// clears
		DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = DRDataManager.Instance.UnitManager.GetPlayerParty(1);
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerData = DRDataManager.Instance.UserManager.Player;
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData = DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.PlayerUnitList[0];
		DRTemporaryGameData.DRQuestSelectData.SelectQuestData = quests.GetQuest(tutorial.CurrentTutorialQuestId);
		SceneObjects.Add<DRQuestSortieBottomMenu>(null, "QuestSortieBottomMenu").OnQuestSortieButtonClick();
		Assert.True(Run(ok => Ctrl<DRPutQuestResultNetworkCtrl>(ECommunicationType.PutQuestResult).Init(900101, 0, null, new long[0], DRPutQuestResultNetworkCtrl.ResultType.Clear,
			new List<DRBattleDropData.GetBattleDropInfo>(), new List<DRDataBattleItemManager.FormationItem>(),
			new DRNetworkEvent<DRPutQuestResultNetworkData> { OnSuccess = result => ok() })));

		DRDataRoute route = quests.PlayerCurrentQuest.Route;
		Assert.Equal(90010101L, route.ID);
		DRDataWave wave = Assert.Single(route.WaveList);
		Assert.Equal(9001L, wave.ID);
		Assert.Equal(1, Assert.Single(Assert.Single(wave.BattleScheduleList).EntryList).UnitCount);
		DREnemyBattleInfo enemy = Assert.Single(wave.Formation.EnemyBattleInfoDict).Value;
		Assert.Equal(300, enemy.HP);
		Assert.Equal(1, quests.GetQuest(900101).ClearCount);
		Assert.Empty(sqlErrors);
	}
}
