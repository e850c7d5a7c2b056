using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static DRConstant;
using static ServerFixture;

/// <summary>
/// The unit, equipment and party requests, sent by the game's own controllers as their screens call them, against the server
/// stand-in (stubs/GameServer/GameServer.Unit.cs).
/// </summary>
[Collection("engine")]
public class ServerUnitTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public ServerUnitTests(ServerFixture server)
	{
		this.server = server;
		// the tutorial's unit (ServerFixture) worth 300 gold and 40 composition exp, its limit break 1002 (one over_rank up), and a
		// sword that costs 100 gold to equip
		server.WriteTable("units", "id,base_unit_id,over_rank,max_level,hp,attack,recovery_capacity,cost,weapon_set_id,growth_up_exp_type," +
			"growth_up_hp_type,growth_up_attack_type,growth_up_recovery_capacity_type,price,price_plus,growth_up_price_type,leader_skill_id,skill_id," +
			"composition_exp,growth_up_composition_gold_type,growth_up_composition_exp_type,fragment_soul_value,skill_composition_up_rate,root_unit_rank," +
			"unit_support_skill_id,skill_composition_wildcard,skill_composition_correction_to_base,skill_composition_correction_to_add,equipment_limit_id," +
			"party_unit_type,utmost_skill_id,arousal_ability_set_id,voice_set_id,is_cheap,can_stack,hint_url,over_max_level_wildcard,trusty\n" +
			"1001,1001,0,50,100,50,20,5,NULL,0,0,0,0,300,0,0,NULL,NULL,40,0,0,2,0,NULL,NULL,0,0,0,NULL,0,NULL,NULL,NULL,0,0,NULL,0,0\n" +
			"1002,1001,1,60,120,60,25,6,NULL,0,0,0,0,400,0,0,NULL,NULL,50,0,0,3,0,NULL,NULL,0,0,0,NULL,0,NULL,NULL,NULL,0,0,NULL,0,0\n");
		server.WriteTable("base_units", "id,order_number,name,arousal_level,flavor,rank,unit_main_trademark_id,unit_class_id,unit_body,skeleton_id," +
			"is_model_casting,is_use_model_face_texture,is_humanoid,show_model\n1001,1,'Knight',0,'A knight',1,1,1,NULL,'s1',0,0,1,1\n");
		server.WriteTable("equipments", "id,order_number,name,rarity,cost,hp,attack,recovery_capacity,equipment_type,target_trademark,target_class," +
			"image_icon,flavor,price,fragment_soul_value,equipment_limit_description,killer_damage_value_ratio,unit_rarity,unit_rarity_operator," +
			"equipping_cost,detach_cost,weapon_set_id,equipment_limit_id,equipment_skill_ids\n7,1,'Sword',1,3,10,10,0,1,'1','1',1,'A sword',50,1,NULL,NULL,NULL,NULL,100,20,NULL,NULL,NULL\n");
		// exchange reward 4, for no souls: one more of the unit and the sword (reward types 1002 and 1006)
		server.WriteTable("fragment_soul_exchange_rewards", "id,exchange_type,priority,reward_set_id,banner_id,consume_fragment_soul,max_exchange_count," +
			"period_type,period_count\n4,1,1,7,1,0,3,0,1\n");
		server.WriteTable("rewards", "id,reward_set_id,parent_type,parent_id,amount\n1,7,1002,1001,1\n2,7,1006,7,1\n");
	}

	static DRData.DRDataUnitManager Units { get { return DRData.DRDataManager.Instance.UnitManager; } }

	/// <summary>A user past the tutorial (whose unit requests go to the server): its initial unit, the party's leader, and the
	/// tutorial draw's unit.</summary>
	long[] NewUser(string uuid)
	{
		Assert.True(server.NewUser(uuid));
		long knight = Units.PlayerMainParty.PlayerUnitList[0].ID;
		return new[] { knight, Units.PlayerUnitOwnedDict.Keys.Single(id => id != knight) };
	}

	/// <summary>The sale pop-up's OnCommunicationUnitSale.</summary>
	static void Sell(long unit)
	{
		Assert.True(Run(ok => Ctrl<DRDeleteUnitNetworkCtrl>(ECommunicationType.DeleteUnit).Init(new List<long> { unit }, Event(ok))));
	}

	[Fact]
	public void An_enhance_gives_the_base_the_materials_exp_and_removes_the_materials()
	{
		long[] units = NewUser("enhance");
		// the synthesis screen's StartReinforcedSynthetic
		DRPutUnitsGrownNetworkCtrl.Result grown = null;
		Assert.True(Run(ok => Ctrl<DRPutUnitsGrownNetworkCtrl>(ECommunicationType.PutUnitsGrown).Init(units[0], new List<long> { units[1] },
			new DRNetworkEvent<DRPutUnitsGrownNetworkCtrl.Result> { OnSuccess = r => { grown = r; ok(); } })));
		Assert.Equal(40, grown.Unit.Experience);
		Assert.Equal(DRConstant.EGrownStatus.Good, grown.Status);
		Assert.Null(Units.GetPlayerUnitOwned(units[1], false));
		Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM user_units WHERE id = ?", units[1])));
	}

	[Fact]
	public void A_limit_break_gives_the_unit_one_over_rank_up_under_a_new_id_in_its_party()
	{
		long[] units = NewUser("limit-break");
		DRPutUnitsLimitBreakNetworkCtrl.Result broken = null;
		Assert.True(Run(ok => Ctrl<DRPutUnitsLimitBreakNetworkCtrl>(ECommunicationType.PutUnitsLimitBreak).Init(units[0], new List<long> { units[1] },
			new DRNetworkEvent<DRPutUnitsLimitBreakNetworkCtrl.Result> { OnSuccess = r => { broken = r; ok(); } })));
		Assert.Equal(1002, broken.Unit.PlayerUnitBase.ID);
		Assert.Equal(broken.Unit.ID, Units.PlayerMainParty.PlayerUnitList[0].ID);
		Assert.Null(Units.GetPlayerUnitOwned(units[0], false));
		Assert.Null(Units.GetPlayerUnitOwned(units[1], false));
	}

	[Fact]
	public void Raising_the_level_cap_of_the_own_hero_moves_the_hero_to_the_new_id()
	{
		// one over_max_level_count up for the knight's rank 1 and over_rank 0
		server.WriteTable("growth_up_limits", "id,unit_rank,over_rank,over_max_level_count,max_level\n1,1,0,1,60\n");
		long[] units = NewUser("over-max-level");
		DRMyHero.Instance.SetUserUnitId(units[0]);
		DRPutUnitsOverMaxLevelNetworkCtrl.Result raised = null;
		Assert.True(Run(ok => Ctrl<DRPutUnitsOverMaxLevelNetworkCtrl>(ECommunicationType.PutUnitsOvermaxLevel).Init(units[0], new List<long> { units[1] },
			new DRNetworkEvent<DRPutUnitsOverMaxLevelNetworkCtrl.Result> { OnSuccess = r => { raised = r; ok(); } })));
		Assert.NotEqual(units[0], raised.Unit.ID);
		Assert.Equal(raised.Unit.ID, DRMyHero.Instance.GetUserUnitId());
	}

	[Fact]
	public void A_status_point_request_retried_after_a_timeout_spends_the_points_once()
	{
		// quest 101 (ServerFixture) gives 30 trust, and with it 30 status points
		server.WriteTable("quests", "id,name,difficulty,consumption_stamina,wave_count,reward_set_id,order_number,map_x,map_y,bg_id,quest_group_id," +
			"trusty\n101,'Meadow',1,3,1,7,1,0,0,1,11,30\n");
		long knight = NewUser("status-point-retry")[0];
		Assert.True(Sortie(101));
		Assert.True(Run(ok => Ctrl<DRPutQuestResultNetworkCtrl>(ECommunicationType.PutQuestResult).Init(101, 0, 1000L, new long[0],
			DRPutQuestResultNetworkCtrl.ResultType.Clear, new List<DRBattleDropData.GetBattleDropInfo>(), null, new DRNetworkEvent<DRPutQuestResultNetworkData> { OnSuccess = r => ok() })));

		// 10 points into HP; the wait for the answer ends unanswered, as at a timeout, and the error pop-up's retry sends it again
		Assert.True(Run(ok => {
			var ctrl = Ctrl<DRPutUseStatusPointNetworkCtrl>(ECommunicationType.PutUseStatusPoint);
			ctrl.Init(knight, DRData.DRDataStatusPoint.EKind.Hp, 10, new DRNetworkEvent<DRPutUseStatusPointNetworkCtrl.Result> { OnSuccess = r => ok() });
			ctrl.StopAllCoroutines();
			ctrl.Retry();
		}));
		EngineHost.Run(30);
		// one more point shows what the server has left
		Assert.True(Run(ok => Ctrl<DRPutUseStatusPointNetworkCtrl>(ECommunicationType.PutUseStatusPoint)
			.Init(knight, DRData.DRDataStatusPoint.EKind.Hp, 1, new DRNetworkEvent<DRPutUseStatusPointNetworkCtrl.Result> { OnSuccess = r => ok() })));
		Assert.Equal(19, Units.GetPlayerUnitOwned(knight, false).StatusPoint);
		Assert.Equal(11, Units.GetPlayerUnitOwned(knight, false).DopingNumHP);
	}

	[Fact]
	public void The_favourite_button_marks_the_unit()
	{
		long knight = NewUser("favourite")[0];
		// the unit detail's favourite button
		Assert.True(Run(ok => Ctrl<DRPutUnitsFavoriteNetworkCtrl>(ECommunicationType.PutUnitsFavorite)
			.Init(knight, DRPutUnitsFavoriteNetworkCtrl.EState.Favorite, Event(ok))));
		Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT favorite FROM user_units WHERE id = ?", knight)));
	}

	[Fact]
	public void A_sold_unit_leaves_for_its_price()
	{
		long sold = NewUser("sale")[1];
		Sell(sold);
		Assert.Null(Units.GetPlayerUnitOwned(sold, false));
		Assert.Equal(300, DRData.DRDataManager.Instance.EconomyManager.Gold);
	}

	[Fact]
	public void Equipping_a_sword_puts_it_on_the_unit_for_its_cost()
	{
		// the exchange's presents received from the present box: one more of the unit and the sword; the unit's sale pays
		long knight = NewUser("equip")[0];
		Assert.True(ReceiveSoulExchange(4));
		long sword = Convert.ToInt64(Scalar("SELECT id FROM user_equipments"));
		Sell(Units.PlayerUnitOwnedDict.Keys.First(id => id != knight));

		// the equip screen's confirmation: 100 gold for the sword
		Assert.True(Run(ok => Ctrl<DRPutUnitsEquipmentNetworkCtrl>(ECommunicationType.PutUnitsEquipment)
			.Init(knight, sword, new DRNetworkEvent<DRData.DRDataPlayerUnitInstance> { OnSuccess = u => ok() }, false)));
		Assert.Equal(sword, Convert.ToInt64(Scalar("SELECT user_equipment_id FROM user_units WHERE id = ?", knight)));
		Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT equipment_state FROM user_equipments WHERE id = ?", sword)));
		Assert.Equal(200, DRData.DRDataManager.Instance.EconomyManager.Gold);
	}
}
