// Stands in for the game server's quest routes: the sortie (quest prepare and its route's master data), continue, the
// result, the gate quest's party possessions and the completed treasure group. Where only the real server's rules could
// decide, the master rows give the value in their plainest form:
// - a quest's route is the first quest_routes row whose id is the quest id and two more digits (as the tutorial's
//   quest 900301 has route 90030101); its waves, schedules and wave enemies are the rows that name them;
// - the stamina cost is the quest's consumption_stamina; a continue costs the stones that the request names;
// - drops: each wave enemy drops as its drop_unit says, every dropping enemy of a wave a candidate of weight 1 at a drop
//   rate of 100; a dropped wave enemy gives the unit of its enemy's doping unit (enemies.doping_unit_id, doping_units);
//   no equipment or item drops;
// - a clear gives the route's waves' exp, one of the quest's first quest_treasures row's treasure, and on the first clear
//   the quest's reward set as presents (a gate quest: as the party's possessions); the gold is the request's; the level
//   does not change;
// - a quest group is cleared when every quest of it has been cleared; a clear counts for the quest clear missions
//   (GameServer.Shop.cs);
// - a main quest (its group's kind 1) opens once its previous_quest_id has a clear and the quest of each
//   quest_open_conditions row of its quest_open_condition_set_id has that row's clear_count (with no such conditions: at
//   once). The home data of a user whose tutorial has ended and each clear open what may open; a clear answers the opened
//   quests. An opened quest's user_quests row has clear count -1 (the client shows it New) until its first sortie, which
//   makes it 0;
// - a clear raises the trust of each unit of the sortie's party by the quest's trusty, to at most 9999
//   (DRDataTrusty.MAX_POINT), and gives the unit as many status points as trust it gained; the trusties rows whose point
//   the trust passes report their unlock_function.
// - a result's used battle items (its battle_items) leave the user's user_battle_items rows as a disposal's do
//   (GameServer.Unit.cs); the result answers the user's battle item rows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>A user's quest between its prepare and its result.</summary>
		class Sortie
		{
			public long questId;
			public long routeId;
			public long partyId;
		}

		/// <summary>The sortie of each user (by id).</summary>
		readonly Dictionary<long, Sortie> sorties = new Dictionary<long, Sortie>();
		long nextQuestHistoryId = 1;

		partial void RegisterQuestRoutes()
		{
			On("post", "quests/{id}/user_quests", PostQuestPrepare);
			On("get", "quest_routes/{id}/master_data", GetQuestRouteMaster);
			On("put", "quests/{id}/user_quests/continued", PutQuestContinue);
			On("put", "quests/{id}/user_quests", PutQuestResult);
			On("post", "quests/{id}/user_quests/user_party_possessions", PostQuestPartyPossession);
			On("put", "user_treasure_groups/{id}/completed", PutTreasureCompleted);
		}

		/// <summary>The master rows of a table that keep says, as the client inserts them by column name: the master's column
		/// line (the client's when the folder has no such table), then one line of SQL values per row.</summary>
		string MasterText(string table, Func<Dictionary<string, object>, bool> keep)
		{
			string text = ReadTable(table);
			string[] header = (text == null ? string.Join(",", Columns(table)) : text.Split('\n')[0]).Split(',').Select(h => h.Trim()).ToArray();
			var lines = new List<string> { string.Join(",", header) };
			lines.AddRange(MasterRows(table).Where(keep).Select(r => string.Join(",", header.Select(h => Sql(Value(r, h))))));
			return string.Join("\n", lines) + "\n";
		}

		/// <summary>The wave ids of a route, in the order of its quest_routes_waves rows.</summary>
		List<long> RouteWaves(long routeId)
		{
			return MasterRows("quest_routes_waves").Where(r => Long(r, "quest_route_id") == routeId).Select(r => Long(r, "wave_id")).ToList();
		}

		/// <summary>The user's sortie of the quest {id}; null when it has none.</summary>
		Sortie SortieOf(User user, string questId)
		{
			Sortie sortie;
			return sorties.TryGetValue(user.id, out sortie) && sortie.questId == long.Parse(questId, CultureInfo.InvariantCulture) ? sortie : null;
		}

		Dictionary<string, object> UserQuest(User user, long questId)
		{
			return user.Rows("user_quests").FirstOrDefault(q => Long(q, "quest_id") == questId) ?? Add(user, "user_quests", new Dictionary<string, object> {
				{ "quest_id", questId }, { "clear_count", 0 }, { "best_record", null }, { "received_best_record_reward_ids", string.Empty }, { "user_id", user.id } });
		}

		Dictionary<string, object> UserQuestGroup(User user, long questGroupId)
		{
			return user.Rows("user_quest_groups").FirstOrDefault(g => Long(g, "quest_group_id") == questGroupId) ?? Add(user, "user_quest_groups", new Dictionary<string, object> {
				{ "user_id", user.id }, { "quest_group_id", questGroupId }, { "clear", 0 }, { "entried_ranking_quest_id", null }, { "special_quest_point", 0 } });
		}

		/// <summary>Opens the main quests that may open now and that the user has no row of (see the file's top): each gets its
		/// user_quests row, with clear count -1, and its group its user_quest_groups row. The opened quests' rows.</summary>
		List<Dictionary<string, object>> OpenQuests(User user)
		{
			Func<long, long> clears = id => Long(user.Rows("user_quests").FirstOrDefault(q => Long(q, "quest_id") == id), "clear_count");
			// 1: EQuestType.Main
			var groups = MasterRows("quest_groups").Where(g => Long(g, "kind") == 1).Select(g => Long(g, "id")).ToList();
			var conditions = MasterRows("quest_open_conditions");
			var opened = new List<Dictionary<string, object>>();
			foreach (var quest in MasterRows("quests").Where(q => groups.Contains(Long(q, "quest_group_id"))))
			{
				long setId = Long(quest, "quest_open_condition_set_id");
				if (user.Rows("user_quests").Any(q => Long(q, "quest_id") == Long(quest, "id"))) continue;
				if (Value(quest, "previous_quest_id") != null && clears(Long(quest, "previous_quest_id")) < 1) continue;
				if (setId != 0 && conditions.Any(c => Long(c, "set_id") == setId && clears(Long(c, "quest_id")) < Long(c, "clear_count"))) continue;
				var row = UserQuest(user, Long(quest, "id"));
				row["clear_count"] = -1;
				UserQuestGroup(user, Long(quest, "quest_group_id"));
				opened.Add(row);
			}
			return opened;
		}

		/// <summary>The trust that a clear of the quest gives each unit of the party, in the party's order (see the file's top), each
		/// as the client's PutQuestResult.TrustyData reads it: "user unit id,trust,status points gained,unlocked functions".</summary>
		List<string> Trusties(User user, long partyId, Dictionary<string, object> quest)
		{
			var ranks = MasterRows("trusties");
			return user.Rows("user_party_units").Where(p => Long(p, "user_party_id") == partyId).OrderBy(p => Long(p, "order_number")).Select(p => {
				var unit = user.Find("user_units", Long(p, "user_unit_id"));
				long before = Long(unit, "trusty"), after = Math.Min(9999, before + Long(quest, "trusty"));
				unit["trusty"] = after;
				unit["status_point"] = Long(unit, "status_point") + after - before;
				var unlocks = ranks.Where(r => before < Long(r, "point") && Long(r, "point") <= after && Value(r, "unlock_function") != null).Select(r => Long(r, "unlock_function"));
				return string.Join(",", unit["id"], after, after - before, string.Join(" ", unlocks));
			}).ToList();
		}

		/// <summary>The sortie of the quest {id} (WebApi.PostQuestPrepare): the stamina, the user's quest and quest group rows,
		/// the helper's unit record, the party, the route and each wave's drops.</summary>
		Dictionary<string, object> PostQuestPrepare(User user, JsonElement request, string[] ids)
		{
			long questId = long.Parse(ids[0], CultureInfo.InvariantCulture);
			var quest = Master("quests", questId);
			var route = MasterRows("quest_routes").FirstOrDefault(r => Long(r, "id") / 100 == questId);
			var party = user.Find("user_parties", Number(request, "user_party_id"));
			long assist = Number(request, "assist_user_id");
			if (quest == null || route == null) return NotFound("quest");
			if (party == null || (assist != 0 && !usersById.ContainsKey(assist))) return NotFound(party == null ? "party" : "assist user");
			long cost = Long(quest, "consumption_stamina");
			if (!Spend(user, "stamina", cost)) return NotEnough("stamina");
			// 4: EQuestType.Gate, whose party goes out for the quest
			if (Long(Master("quest_groups", Long(quest, "quest_group_id")), "kind") == 4)
			{
				party["sortie_quest_id"] = questId;
				party["sortie_status"] = 0;
			}

			long baseUnitId = Number(request, "assist_base_unit_id");
			var record = user.Rows("user_unit_records").FirstOrDefault(r => Long(r, "base_unit_id") == baseUnitId);
			// 2: ECollectionStatus.Discovered, the helper's unit seen
			if (record == null && baseUnitId != 0) record = Add(user, "user_unit_records", new Dictionary<string, object> { { "base_unit_id", baseUnitId }, { "status", 2 }, { "trusty", 0 } });
			long routeId = Long(route, "id");
			sorties[user.id] = new Sortie { questId = questId, routeId = routeId, partyId = Long(party, "id") };

			List<long> waves = RouteWaves(routeId);
			var grids = waves.Select(wave => {
				var enemies = MasterRows("wave_enemies").Where(e => Long(e, "wave_id") == wave).ToList();
				var candidates = enemies.Where(e => Long(e, "drop_unit") != 0).Select(e => new Dictionary<string, object> { { "wave_enemy_id", Long(e, "id") }, { "weight", 1 } }).ToArray();
				return new Dictionary<string, object> {
					{ "wave_id", wave }, { "drop_rate", 100 }, { "total_weight", candidates.Length }, { "drop_candidates", candidates },
					{ "drop_enemies", enemies.Select(e => new Dictionary<string, object> { { "drop", Long(e, "drop_unit") }, { "wave_enemy_id", Long(e, "id") }, { "doping", string.Empty } }).ToArray() },
					{ "drop_equipments", new object[0] }, { "drop_items", new object[0] } };
			}).ToArray();
			var userQuest = UserQuest(user, questId);
			if (Long(userQuest, "clear_count") < 0) userQuest["clear_count"] = 0;
			var data = new Dictionary<string, object> {
				{ "user", Row("users", user.row) }, { "user_quest", Row("user_quests", userQuest) },
				{ "user_unit_record", record == null ? string.Empty : Row("user_unit_records", record) },
				{ "user_quest_group", Row("user_quest_groups", UserQuestGroup(user, Long(quest, "quest_group_id"))) },
				{ "user_parties", Row("user_parties", party) }, { "user_quest_history_id", nextQuestHistoryId++ }, { "quest_route_id", routeId },
				{ "drop_enemy_grid", grids }, { "wave_enemies", MasterText("wave_enemies", e => waves.Contains(Long(e, "wave_id"))) } };
			Assists(user, data);
			return Success(data);
		}

		/// <summary>The master rows of the route {id} of the user's sortie (WebApi.GetQuestRouteMaster).</summary>
		Dictionary<string, object> GetQuestRouteMaster(User user, JsonElement request, string[] ids)
		{
			long routeId = long.Parse(ids[0], CultureInfo.InvariantCulture);
			Sortie sortie;
			if (!sorties.TryGetValue(user.id, out sortie) || sortie.routeId != routeId || Master("quest_routes", routeId) == null) return NotFound("quest route");
			List<long> waves = RouteWaves(routeId);
			var discreate = MasterRows("waves").Where(w => waves.Contains(Long(w, "id")) && Long(w, "discreate_wave_id") != 0).Select(w => Long(w, "discreate_wave_id")).ToList();
			Func<List<long>, List<long>> schedules = list => MasterRows("battle_schedules").Where(s => list.Contains(Long(s, "wave_id"))).Select(s => Long(s, "id")).ToList();
			List<long> waveSchedules = schedules(waves), discreateSchedules = schedules(discreate);
			return Success(new Dictionary<string, object> {
				{ "quest_routes", MasterText("quest_routes", r => Long(r, "id") == routeId) },
				{ "quest_routes_waves", MasterText("quest_routes_waves", r => Long(r, "quest_route_id") == routeId) },
				{ "waves", MasterText("waves", w => waves.Contains(Long(w, "id"))) },
				{ "battle_schedules", MasterText("battle_schedules", s => waveSchedules.Contains(Long(s, "id"))) },
				{ "battle_schedule_lots", MasterText("battle_schedule_lots", l => waveSchedules.Contains(Long(l, "battle_schedule_id"))) },
				{ "discreate_waves", MasterText("waves", w => discreate.Contains(Long(w, "id"))) },
				{ "discreate_battle_schedules", MasterText("battle_schedules", s => discreateSchedules.Contains(Long(s, "id"))) },
				{ "discreate_battle_schedule_lots", MasterText("battle_schedule_lots", l => discreateSchedules.Contains(Long(l, "battle_schedule_id"))) },
				{ "is_first_quest", Long(UserQuest(user, sortie.questId), "clear_count") == 0 },
				{ "consumption_stamina", Long(Master("quests", sortie.questId), "consumption_stamina") } });
		}

		/// <summary>A continue of the sortie: the stones it costs, free ones first (WebApi.PutQuestContinue).</summary>
		Dictionary<string, object> PutQuestContinue(User user, JsonElement request, string[] ids)
		{
			if (SortieOf(user, ids[0]) == null) return NotFound("sortie");
			if (!Spend(user, "magic_stone_amount", Number(request, "consume_magic_stone_amount"))) return NotEnough("magic stones");
			return Success(new Dictionary<string, object> { { "user", new Dictionary<string, object> { { "id", user.id }, { "magic_stone_amount", user.row["magic_stone_amount"] } } } });
		}

		/// <summary>The units that the dropped wave enemies of the sortie's route give, added to the user.</summary>
		List<Dictionary<string, object>> DroppedUnits(User user, Sortie sortie, JsonElement request, List<string> records)
		{
			List<long> waves = RouteWaves(sortie.routeId);
			var units = new List<Dictionary<string, object>>();
			foreach (long waveEnemyId in Numbers(request, "dropped_wave_enemy_ids"))
			{
				var waveEnemy = MasterRows("wave_enemies").FirstOrDefault(e => Long(e, "id") == waveEnemyId && waves.Contains(Long(e, "wave_id")));
				var doping = Master("doping_units", Long(Master("enemies", Long(waveEnemy, "enemy_id")), "doping_unit_id"));
				var unit = doping == null ? null : AddUnit(user, Long(doping, "unit_id"), records);
				if (unit != null) units.Add(unit);
			}
			return units;
		}

		/// <summary>A clear of the sortie's quest on the user's quest and quest group rows; true on its first clear.</summary>
		bool ClearQuest(User user, long questId, JsonElement request)
		{
			var quest = Master("quests", questId);
			var userQuest = UserQuest(user, questId);
			long clearCount = Long(userQuest, "clear_count");
			userQuest["clear_count"] = clearCount + 1;
			CountMissions(user, MISSION_QUEST_CLEAR, questId, 1);
			long time = Number(request, "clear_time");
			if (time > 0 && (Value(userQuest, "best_record") == null || time < Long(userQuest, "best_record"))) userQuest["best_record"] = time;
			long groupId = Long(quest, "quest_group_id");
			bool groupCleared = MasterRows("quests").Where(q => Long(q, "quest_group_id") == groupId)
				.All(q => user.Rows("user_quests").Any(u => Long(u, "quest_id") == Long(q, "id") && Long(u, "clear_count") > 0));
			if (groupCleared) UserQuestGroup(user, groupId)["clear"] = 1;
			return clearCount == 0;
		}

		/// <summary>The result of the sortie of the quest {id} (WebApi.PutQuestResult): gold, used battle items, dropped units, and on a
		/// clear the exp, the clear count, the treasure, the first clear's presents, the quests it opens and the party's trust.</summary>
		Dictionary<string, object> PutQuestResult(User user, JsonElement request, string[] ids)
		{
			Sortie sortie = SortieOf(user, ids[0]);
			if (sortie == null) return NotFound("sortie");
			var used = DisposeBattleItems(user, request, ids);
			if (!Equals(used["code"], 1)) return used;
			sorties.Remove(user.id);
			var quest = Master("quests", sortie.questId);
			user.row["gold_amount"] = Long(user.row, "gold_amount") + Number(request, "gold_amount");
			var records = new List<string>();
			var units = DroppedUnits(user, sortie, request, records);
			var presents = new List<string>();
			var opened = new List<Dictionary<string, object>>();
			var trusties = new List<string>();
			Dictionary<string, object> treasure = null, treasureGroup = null;
			// 1: DRPutQuestResultNetworkCtrl.ResultType.Clear
			if (Number(request, "cleared") == 1)
			{
				List<long> waves = RouteWaves(sortie.routeId);
				user.row["exp"] = Long(user.row, "exp") + MasterRows("waves").Where(w => waves.Contains(Long(w, "id"))).Sum(w => Long(w, "exp"));
				if (ClearQuest(user, sortie.questId, request)) presents = AddPresents(user, Long(quest, "reward_set_id"));
				opened = OpenQuests(user);
				trusties = Trusties(user, sortie.partyId, quest);
				var found = Master("treasures", Long(MasterRows("quest_treasures").FirstOrDefault(t => Long(t, "quest_id") == sortie.questId), "treasure_id"));
				if (found != null)
				{
					treasure = user.Rows("user_treasures").FirstOrDefault(t => Long(t, "treasure_id") == Long(found, "id"))
						?? Add(user, "user_treasures", new Dictionary<string, object> { { "user_id", user.id }, { "treasure_id", found["id"] }, { "amount", 0 } });
					treasure["amount"] = Long(treasure, "amount") + 1;
					long groupId = Long(found, "treasure_group_id");
					treasureGroup = user.Rows("user_treasure_groups").FirstOrDefault(g => Long(g, "treasure_group_id") == groupId)
						?? Add(user, "user_treasure_groups", new Dictionary<string, object> { { "user_id", user.id }, { "treasure_group_id", groupId }, { "reward_obtained", 0 } });
				}
			}
			var none = new string[0];
			return Success(new Dictionary<string, object> {
				{ "user", Row("users", user.row) }, { "user_quest_group_special_point", null },
				{ "user_quests", new[] { UserQuest(user, sortie.questId) }.Concat(opened).Select(q => Row("user_quests", q)).ToArray() },
				{ "user_units", units.Select(u => Row("user_units", u)).ToArray() }, { "user_unit_records", records.ToArray() },
				{ "user_equipments", none }, { "user_equipment_records", none },
				{ "user_treasure", treasure == null ? null : Row("user_treasures", treasure) },
				{ "user_treasure_group", treasureGroup == null ? null : Row("user_treasure_groups", treasureGroup) },
				{ "user_quest_reward_conditions", none }, { "new_user_parties", none }, { "new_user_party_units", none }, { "new_user_support_slot_units", none },
				{ "user_quest_groups", new[] { quest }.Concat(opened.Select(q => Master("quests", Long(q, "quest_id")))).Select(q => Long(q, "quest_group_id")).Distinct()
					.Select(g => Row("user_quest_groups", UserQuestGroup(user, g))).ToArray() },
				{ "not_cleared_daily_quest_ids", new long[0] }, { "cleared_daily_quest_ids", new long[0] },
				{ "drop_user_unit_ids", units.Select(u => Long(u, "id")).ToArray() }, { "drop_user_equipment_ids", new long[0] }, { "drop_items", none },
				{ "user_battle_items", Rows(user, "user_battle_items") }, { "user_tickets", none }, { "quest_tip_ids", new long[0] }, { "user_presents_count", presents.Count },
				{ "trusties", trusties.ToArray() } });
		}

		/// <summary>The result of a gate quest's sortie (WebApi.PostQuestPartyPossession): the party back, cleared or retired,
		/// with the quest's reward set as its possessions on the first clear.</summary>
		Dictionary<string, object> PostQuestPartyPossession(User user, JsonElement request, string[] ids)
		{
			Sortie sortie = SortieOf(user, ids[0]);
			if (sortie == null) return NotFound("sortie");
			sorties.Remove(user.id);
			var party = user.Find("user_parties", sortie.partyId);
			bool cleared = Number(request, "cleared") == 1;
			party["sortie_quest_id"] = sortie.questId;
			// ESortieStatus: 2 Clear, 1 Retire
			party["sortie_status"] = cleared ? 2 : 1;
			var possessions = new List<string>();
			if (cleared && ClearQuest(user, sortie.questId, request))
			{
				// 0: ERewardFactorType.Etc
				foreach (var reward in MasterRows("rewards").Where(r => Long(r, "reward_set_id") == Long(Master("quests", sortie.questId), "reward_set_id")))
				{
					possessions.Add(Row("user_party_possessions", Add(user, "user_party_possessions", new Dictionary<string, object> {
						{ "user_party_id", sortie.partyId }, { "reward_parent_type", Value(reward, "parent_type") }, { "reward_parent_id", Value(reward, "parent_id") },
						{ "reward_amount", Value(reward, "amount") }, { "factor_type", 0 } })));
				}
			}
			return Success(new Dictionary<string, object> {
				{ "user_parties", new[] { Row("user_parties", party) } }, { "user_party_possessions", possessions.ToArray() },
				{ "user_battle_items", new string[0] }, { "quest_tip_ids", new long[0] } });
		}

		/// <summary>The reward of a treasure group that the user holds (WebApi.PutTreasureCompleted): its reward set as presents.</summary>
		Dictionary<string, object> PutTreasureCompleted(User user, JsonElement request, string[] ids)
		{
			long groupId = long.Parse(ids[0], CultureInfo.InvariantCulture);
			var row = user.Rows("user_treasure_groups").FirstOrDefault(g => Long(g, "treasure_group_id") == groupId);
			var group = Master("treasure_groups", groupId);
			if (row == null || group == null) return NotFound("treasure group");
			row["reward_obtained"] = 1;
			var presents = AddPresents(user, Long(group, "reward_set_id"));
			return Success(new Dictionary<string, object> { { "user_presents", presents.ToArray() }, { "user", Row("users", user.row) } });
		}
	}
}
