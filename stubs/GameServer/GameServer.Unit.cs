// Stands in for the game server's unit, equipment and party routes: enhance, evolve, limit break, over max level, equip,
// favourite, the sale of units and equipment, status points, parties and support slots, a party's return and its
// possessions, the disposal of battle items and the used-unit lists, from the user's state and the master tables.
// Where only the real server's rules could decide a value, the plainest one from the master rows:
// - Enhance: the base gains the composition_exp of each material (no element or unit corrections, status always Good). Its
//   level is the highest level of growth_up_exps (its growth_up_exp_type) whose exp it has reached, up to its max level; at a
//   new level hp, attack and recovery_capacity are the units master's plus growth_up_hps, growth_up_attacks and
//   growth_up_recovery_capacities at that level, as the client computes them (DRDataTableManager.GetAllocatedHp).
// - Costs: enhance, limit break and over max level cost growth_up_composition_golds at the base's level (the screen's cost);
//   evolution the settings' evolution_cost for the base unit's rank; equipping its equipping_cost plus the detach_cost of what
//   it replaces, detaching the detach_cost, discarding nothing; a status point reset economy_status_point_reset_cost stones
//   (free ones first); an early return force_feedback_consumption_gold (or _magic_coin) for each started
//   force_feedback_consumption_gold_seconds (_magic_coin_seconds) left (DRSortieGateQuestRewardPopUp.GetForceFeedbackCost).
// - A sale gives the units' price and their master's fragment_soul_value; equipment its master's price and fragment_soul_value.
// - Evolution, limit break and over max level give the unit a new user unit id, and its parties follow: evolution as a new
//   unit of the pattern's evolution_unit_id; limit break as the units row of the same base unit one over_rank up; over max
//   level with the growth_up_limits row one over_max_level_count up for the unit's rank and over_rank.
// - Materials leave their parties; what they had equipped comes off (nothing is consumed with them). Sold units take their
//   equipment with them.
// - A party sent out comes back after its quest's consumption_stamina in hours (DRDataParty.SortieTime); its possessions then
//   go to the present box.
// - A party's save puts units only in the support slots that the party holds; the others stay locked.
// - The used units are the user's "used_units" rows (quest_group_id, quest_id, user_unit_id) that the quest results keep.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		partial void RegisterUnitRoutes()
		{
			On("put", "user_units/{id}/grown", Enhance);
			On("put", "user_units/{id}/evolved", Evolve);
			On("put", "user_units/{id}/limit_break", LimitBreak);
			On("put", "user_units/{id}/extend", OverMaxLevel);
			On("put", "user_units/{id}/equipment", Equip);
			On("put", "user_units/{id}/favorite", Favorite);
			On("delete", "user_units", SellUnits);
			On("delete", "user_equipments", SellEquipments);
			On("put", "user_units/{id}/use_status_point", UseStatusPoint);
			On("put", "user_units/{id}/reset_status_point", ResetStatusPoint);
			On("put", "user_party_units", SaveParties);
			On("post", "user_parties/feedback_scheduled_time", ScheduleFeedback);
			On("put", "user_parties/{id}/user_party_possessions", Feedback);
			On("post", "user_battle_items/disposal", DisposeBattleItems);
			On("put", "quests/{id}/user_quests/clear_used_units", ClearUsedUnits);
		}

		/// <summary>The user's units of these ids; null when one of them is not the user's.</summary>
		static List<Dictionary<string, object>> UserUnits(User user, IEnumerable<long> ids)
		{
			var units = ids.Select(id => user.Find("user_units", id)).ToList();
			return units.Contains(null) ? null : units;
		}

		/// <summary>A growth table's value (its rows: name, the type column, level, value) for a type and level; 0 when it has none.</summary>
		long Growth(string table, string typeColumn, long type, long level)
		{
			return Long(MasterRows(table).FirstOrDefault(r => Long(r, typeColumn) == type && Long(r, "level") == level), "value");
		}

		/// <summary>The gold that composing onto a unit costs at its level.</summary>
		long CompositionGold(Dictionary<string, object> unit, Dictionary<string, object> master)
		{
			return Growth("growth_up_composition_golds", "growth_up_composition_gold_type", Long(master, "growth_up_composition_gold_type"), Long(unit, "level"));
		}

		/// <summary>A unit's hp, attack and recovery_capacity at its level: the master's values plus its growth tables'.</summary>
		void Grow(Dictionary<string, object> unit, Dictionary<string, object> master)
		{
			long level = Long(unit, "level");
			unit["hp"] = Long(master, "hp") + Growth("growth_up_hps", "growth_up_hp_type", Long(master, "growth_up_hp_type"), level);
			unit["attack"] = Long(master, "attack") + Growth("growth_up_attacks", "growth_up_attack_type", Long(master, "growth_up_attack_type"), level);
			unit["recovery_capacity"] = Long(master, "recovery_capacity") + Growth("growth_up_recovery_capacities", "growth_up_recovery_capacity_type", Long(master, "growth_up_recovery_capacity_type"), level);
		}

		/// <summary>Units leave the user and their parties; their equipment comes off (its ids into removed), or goes with them.</summary>
		void RemoveUnits(User user, List<Dictionary<string, object>> units, List<long> removed, bool withEquipment)
		{
			foreach (var unit in units)
			{
				long id = Long(unit, "id");
				var equipment = user.Find("user_equipments", Long(unit, "user_equipment_id"));
				if (equipment != null)
				{
					if (withEquipment) user.Rows("user_equipments").Remove(equipment);
					else equipment["equipment_state"] = 0;
					removed.Add(Long(equipment, "id"));
				}
				user.Rows("user_units").Remove(unit);
				user.Rows("user_party_units").RemoveAll(p => Long(p, "user_unit_id") == id);
				foreach (var slot in user.Rows("user_support_slot_units").Where(s => Long(s, "user_unit_id") == id)) slot["user_unit_id"] = null;
			}
			user.row["unit_amount"] = user.Rows("user_units").Count;
		}

		/// <summary>A unit's places in parties and support slots pass to another user unit.</summary>
		static void MoveUnit(User user, long from, long to)
		{
			foreach (var place in user.Rows("user_party_units").Concat(user.Rows("user_support_slot_units")).Where(p => Long(p, "user_unit_id") == from)) place["user_unit_id"] = to;
		}

		/// <summary>A unit as WebApi.Common.UserUnit reads it.</summary>
		static Dictionary<string, object> UnitHash(Dictionary<string, object> unit)
		{
			string[] keys = { "id", "user_id", "unit_id", "level", "exp", "hp", "attack", "recovery_capacity", "skill_level", "composition_exp", "price",
				"hp_plus", "attack_plus", "recovery_plus", "favorite", "user_equipment_id", "total_cost", "trusty", "status_point", "growth_up_limit_id" };
			var hash = keys.ToDictionary(k => k, k => Value(unit, k));
			hash["created_at"] = ((DateTime)unit["created_at"]).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
			return hash;
		}

		/// <summary>The user's unit records of a base unit, each as its row.</summary>
		string[] UnitRecords(User user, long baseUnitId)
		{
			return user.Rows("user_unit_records").Where(r => Long(r, "base_unit_id") == baseUnitId).Select(r => Row("user_unit_records", r)).ToArray();
		}

		/// <summary>The base (the path's id) and the materials (element_user_unit_id) of a composition: null when the user lacks
		/// one, else the base first.</summary>
		static List<Dictionary<string, object>> Composition(User user, JsonElement request, string[] ids)
		{
			return UserUnits(user, new[] { long.Parse(ids[0], CultureInfo.InvariantCulture) }.Concat(Numbers(request, "element_user_unit_id")));
		}

		/// <summary>Enhance (WebApi.PutEnhance): the materials' composition_exp goes to the base, the materials leave.</summary>
		Dictionary<string, object> Enhance(User user, JsonElement request, string[] ids)
		{
			var units = Composition(user, request, ids);
			if (units == null) return NotFound("user unit");
			var unit = units[0];
			var master = Master("units", Long(unit, "unit_id"));
			if (!Spend(user, "gold_amount", CompositionGold(unit, master))) return NotEnough("gold");

			var materials = units.Skip(1).ToList();
			long exp = Long(unit, "exp") + materials.Sum(m => Long(m, "composition_exp"));
			var limit = Master("growth_up_limits", Long(unit, "growth_up_limit_id"));
			long maxLevel = limit != null ? Long(limit, "max_level") : Long(master, "max_level");
			long level = MasterRows("growth_up_exps").Where(r => Long(r, "growth_up_exp_type") == Long(master, "growth_up_exp_type") && Long(r, "value") <= exp && Long(r, "level") <= maxLevel)
				.Select(r => Long(r, "level")).Concat(new[] { Long(unit, "level") }).Max();
			unit["exp"] = exp;
			if (level != Long(unit, "level"))
			{
				unit["level"] = level;
				Grow(unit, master);
			}
			var removed = new List<long>();
			RemoveUnits(user, materials, removed, false);
			// 1: DRConstant.EGrownStatus.Good
			return Success(new Dictionary<string, object> {
				{ "user_units", Row("user_units", unit) }, { "gold_amount", user.row["gold_amount"] }, { "status", 1 }, { "unit_amount", user.row["unit_amount"] },
				{ "consumed_user_unit_id", materials.Select(m => m["id"]).ToArray() }, { "removed_user_equipment_ids", removed },
				{ "consumed_user_equipment_ids", new long[0] }, { "user_unit_records", UnitRecords(user, Long(master, "base_unit_id")) } });
		}

		/// <summary>Evolve (WebApi.PutEvolution): a new unit of the pattern's evolution_unit_id takes the base's places; the base
		/// and the materials leave.</summary>
		Dictionary<string, object> Evolve(User user, JsonElement request, string[] ids)
		{
			var units = Composition(user, request, ids);
			var pattern = Master("evolution_patterns", Number(request, "evolution_pattern_id"));
			if (units == null) return NotFound("user unit");
			if (pattern == null || Long(pattern, "unit_id") != Long(units[0], "unit_id") || Master("units", Long(pattern, "evolution_unit_id")) == null) return NotFound("evolution pattern");
			var baseUnit = Master("base_units", Long(Master("units", Long(units[0], "unit_id")), "base_unit_id"));
			string costs = Setting("evolution_cost");
			long cost = 0;
			JsonElement rankCost;
			if (costs != null && JsonDocument.Parse(costs).RootElement.TryGetProperty(Long(baseUnit, "rank").ToString(CultureInfo.InvariantCulture), out rankCost))
			{
				cost = rankCost.ValueKind == JsonValueKind.String ? long.Parse(rankCost.GetString(), CultureInfo.InvariantCulture) : rankCost.GetInt64();
			}
			if (!Spend(user, "gold_amount", cost)) return NotEnough("gold");

			var records = new List<string>();
			var evolved = AddUnit(user, Long(pattern, "evolution_unit_id"), records);
			MoveUnit(user, Long(units[0], "id"), Long(evolved, "id"));
			var removed = new List<long>();
			RemoveUnits(user, units, removed, false);
			return Success(new Dictionary<string, object> {
				{ "user_units", Row("user_units", evolved) }, { "gold_amount", user.row["gold_amount"] }, { "unit_amount", user.row["unit_amount"] },
				{ "user_unit_records", records }, { "user_party_units", Rows(user, "user_party_units") }, { "user_support_slot_units", Rows(user, "user_support_slot_units") },
				{ "consumed_user_unit_id", units.Select(u => u["id"]).ToArray() }, { "removed_user_equipment_ids", removed }, { "consumed_user_equipment_ids", new long[0] } });
		}

		/// <summary>Limit break (WebApi.PutLimitBreak): the base comes back as the units row of its base unit one over_rank up.</summary>
		Dictionary<string, object> LimitBreak(User user, JsonElement request, string[] ids)
		{
			var units = Composition(user, request, ids);
			if (units == null) return NotFound("user unit");
			var master = Master("units", Long(units[0], "unit_id"));
			var next = MasterRows("units").FirstOrDefault(u => Long(u, "base_unit_id") == Long(master, "base_unit_id") && Long(u, "over_rank") == Long(master, "over_rank") + 1);
			if (next == null) return NotFound("limit break unit");
			return Reissue(user, units, master, next, Value(units[0], "growth_up_limit_id"));
		}

		/// <summary>Over max level (WebApi.PutOverMaxLevel): the base comes back with the growth_up_limits row one
		/// over_max_level_count up.</summary>
		Dictionary<string, object> OverMaxLevel(User user, JsonElement request, string[] ids)
		{
			var units = Composition(user, request, ids);
			if (units == null) return NotFound("user unit");
			var master = Master("units", Long(units[0], "unit_id"));
			long rank = Long(Master("base_units", Long(master, "base_unit_id")), "rank");
			long count = Long(Master("growth_up_limits", Long(units[0], "growth_up_limit_id")), "over_max_level_count");
			var limit = MasterRows("growth_up_limits").FirstOrDefault(l => Long(l, "unit_rank") == rank && Long(l, "over_rank") == Long(master, "over_rank") && Long(l, "over_max_level_count") == count + 1);
			if (limit == null) return NotFound("growth up limit");
			return Reissue(user, units, master, master, limit["id"]);
		}

		/// <summary>The base (units[0]) under a new user unit id, of the unit next and the growth limit given, in its places; the
		/// base and the materials leave.</summary>
		Dictionary<string, object> Reissue(User user, List<Dictionary<string, object>> units, Dictionary<string, object> master, Dictionary<string, object> next, object growthUpLimitId)
		{
			if (!Spend(user, "gold_amount", CompositionGold(units[0], master))) return NotEnough("gold");
			var unit = new Dictionary<string, object>(units[0]);
			unit.Remove("id");
			unit["unit_id"] = next["id"];
			unit["growth_up_limit_id"] = growthUpLimitId;
			if (next != master) Grow(unit, next);
			Add(user, "user_units", unit);
			MoveUnit(user, Long(units[0], "id"), Long(unit, "id"));
			// the base's equipment stays on the new unit
			units[0].Remove("user_equipment_id");
			var removed = new List<long>();
			RemoveUnits(user, units, removed, false);
			return Success(new Dictionary<string, object> {
				{ "user_units", UnitHash(unit) }, { "gold_amount", user.row["gold_amount"] }, { "status", 1 },
				{ "consumed_user_unit_id", units.Select(u => u["id"]).ToArray() }, { "removed_user_equipment_ids", removed }, { "consumed_user_equipment_ids", new long[0] } });
		}

		/// <summary>Equip, detach or discard (WebApi.PutEquipment): with user_equipment_id the unit wears it; what it wore comes off,
		/// or goes when is_delete_user_equipment.</summary>
		Dictionary<string, object> Equip(User user, JsonElement request, string[] ids)
		{
			var unit = user.Find("user_units", long.Parse(ids[0], CultureInfo.InvariantCulture));
			if (unit == null) return NotFound("user unit");
			string given = Text(request, "user_equipment_id");
			var equipment = given == null ? null : user.Find("user_equipments", long.Parse(given, CultureInfo.InvariantCulture));
			if (given != null && equipment == null) return NotFound("user equipment");
			JsonElement flag;
			bool delete = request.ValueKind == JsonValueKind.Object && request.TryGetProperty("is_delete_user_equipment", out flag) && flag.ValueKind == JsonValueKind.True;
			var before = user.Find("user_equipments", Long(unit, "user_equipment_id"));
			long detach = before == null ? 0 : Long(Master("equipments", Long(before, "equipment_id")), "detach_cost");
			long cost = equipment != null ? Long(Master("equipments", Long(equipment, "equipment_id")), "equipping_cost") + detach : delete ? 0 : detach;
			if (!Spend(user, "gold_amount", cost)) return NotEnough("gold");

			if (before != null)
			{
				if (delete) user.Rows("user_equipments").Remove(before);
				else before["equipment_state"] = 0;
			}
			if (equipment != null) equipment["equipment_state"] = 1;
			unit["user_equipment_id"] = equipment == null ? null : equipment["id"];
			return Success(new Dictionary<string, object> {
				{ "user_unit", Row("user_units", unit) }, { "user_equipment", equipment == null ? string.Empty : Row("user_equipments", equipment) },
				{ "user", Row("users", user.row) }, { "before_user_equipment_id", before == null ? null : before["id"] },
				{ "before_user_equipment", before == null || delete ? string.Empty : Row("user_equipments", before) } });
		}

		/// <summary>Favourite flag (WebApi.PutFavorite).</summary>
		Dictionary<string, object> Favorite(User user, JsonElement request, string[] ids)
		{
			var unit = user.Find("user_units", long.Parse(ids[0], CultureInfo.InvariantCulture));
			if (unit == null) return NotFound("user unit");
			unit["favorite"] = Number(request, "favorite");
			return Success(new Dictionary<string, object> { { "id", unit["id"] }, { "favorite", unit["favorite"] } });
		}

		/// <summary>Sale of units (WebApi.DeleteSale): their price and fragment_soul_value go to the user; their equipment goes with them.</summary>
		Dictionary<string, object> SellUnits(User user, JsonElement request, string[] ids)
		{
			var units = UserUnits(user, Numbers(request, "user_unit_ids"));
			if (units == null) return NotFound("user unit");
			user.row["gold_amount"] = Long(user.row, "gold_amount") + units.Sum(u => Long(u, "price"));
			user.row["fragment_soul_amount"] = Long(user.row, "fragment_soul_amount") + units.Sum(u => Long(Master("units", Long(u, "unit_id")), "fragment_soul_value"));
			var equipments = new List<long>();
			RemoveUnits(user, units, equipments, true);
			return Success(new Dictionary<string, object> {
				{ "gold_amount", user.row["gold_amount"] }, { "user_unit_ids", units.Select(u => u["id"]).ToArray() }, { "user_equipment_ids", equipments },
				{ "unit_amount", user.row["unit_amount"] }, { "fragment_soul_amount", user.row["fragment_soul_amount"] } });
		}

		/// <summary>Sale of equipment (WebApi.DeleteSaleEquipment): its master's price and fragment_soul_value go to the user.</summary>
		Dictionary<string, object> SellEquipments(User user, JsonElement request, string[] ids)
		{
			var equipments = Numbers(request, "user_equipment_ids").Select(id => user.Find("user_equipments", id)).ToList();
			if (equipments.Contains(null)) return NotFound("user equipment");
			foreach (var equipment in equipments)
			{
				var master = Master("equipments", Long(equipment, "equipment_id"));
				user.row["gold_amount"] = Long(user.row, "gold_amount") + Long(master, "price");
				user.row["fragment_soul_amount"] = Long(user.row, "fragment_soul_amount") + Long(master, "fragment_soul_value");
				user.Rows("user_equipments").Remove(equipment);
				foreach (var unit in user.Rows("user_units").Where(u => Long(u, "user_equipment_id") == Long(equipment, "id"))) unit["user_equipment_id"] = null;
			}
			return Success(new Dictionary<string, object> { { "user_equipment_ids", equipments.Select(e => e["id"]).ToArray() }, { "user", Row("users", user.row) } });
		}

		/// <summary>Status points (WebApi.PutUseStatusPoint): amount of the unit's status_point go to hp_plus, attack_plus or
		/// recovery_plus by kind (DRDataStatusPoint.EKind: 1 hp, 2 attack, 3 recovery).</summary>
		Dictionary<string, object> UseStatusPoint(User user, JsonElement request, string[] ids)
		{
			var unit = user.Find("user_units", long.Parse(ids[0], CultureInfo.InvariantCulture));
			string[] columns = { null, "hp_plus", "attack_plus", "recovery_plus" };
			long kind = Number(request, "kind");
			long amount = Number(request, "amount");
			if (unit == null) return NotFound("user unit");
			if (kind < 1 || kind > 3) return NotFound("status point kind");
			if (Long(unit, "status_point") < amount) return NotEnough("status points");
			unit["status_point"] = Long(unit, "status_point") - amount;
			unit[columns[kind]] = Long(unit, columns[kind]) + amount;
			return Success(new Dictionary<string, object> { { "user_unit", Row("user_units", unit) } });
		}

		/// <summary>Status point reset (WebApi.PutResetStatusPoint): the points given come back, for the settings' stones.</summary>
		Dictionary<string, object> ResetStatusPoint(User user, JsonElement request, string[] ids)
		{
			var unit = user.Find("user_units", long.Parse(ids[0], CultureInfo.InvariantCulture));
			if (unit == null) return NotFound("user unit");
			if (!Spend(user, "magic_stone_amount", SettingNumber("economy_status_point_reset_cost"))) return NotEnough("magic stones");
			unit["status_point"] = Long(unit, "status_point") + Long(unit, "hp_plus") + Long(unit, "attack_plus") + Long(unit, "recovery_plus");
			unit["hp_plus"] = unit["attack_plus"] = unit["recovery_plus"] = 0;
			return Success(new Dictionary<string, object> { { "user", Row("users", user.row) }, { "user_unit", Row("user_units", unit) } });
		}

		/// <summary>Parties and support slots (WebApi.PutUserParty): each party given gets its units in the order sent and, in the
		/// support slots that it holds, the units sent for them (a slot that it does not hold stays locked); set_party_id becomes
		/// the current party.</summary>
		Dictionary<string, object> SaveParties(User user, JsonElement request, string[] ids)
		{
			JsonElement list;
			var parties = request.ValueKind == JsonValueKind.Object && request.TryGetProperty("user_parties", out list) ? list.EnumerateArray().ToList() : new List<JsonElement>();
			long current = Number(request, "set_party_id");
			if (user.Find("user_parties", current) == null || parties.Any(p => user.Find("user_parties", Number(p, "user_party_id")) == null)) return NotFound("user party");
			var slots = parties.SelectMany(p => p.GetProperty("user_support_slot_units").EnumerateArray()).ToList();
			if (UserUnits(user, parties.SelectMany(p => Numbers(p, "user_unit_ids")).Concat(slots.Where(s => Text(s, "user_unit_id") != null).Select(s => Number(s, "user_unit_id")))) == null)
			{
				return NotFound("user unit");
			}

			foreach (var party in parties)
			{
				long partyId = Number(party, "user_party_id");
				long[] units = Numbers(party, "user_unit_ids");
				user.Rows("user_party_units").RemoveAll(p => Long(p, "user_party_id") == partyId);
				for (int i = 0; i < units.Length; i++)
				{
					Add(user, "user_party_units", new Dictionary<string, object> { { "user_unit_id", units[i] }, { "user_party_id", partyId }, { "order_number", i + 1 } });
				}
				foreach (var slot in party.GetProperty("user_support_slot_units").EnumerateArray())
				{
					long row = Number(slot, "slot_row_number");
					long column = Number(slot, "slot_column_number");
					object unitId = Text(slot, "user_unit_id") == null ? null : (object)Number(slot, "user_unit_id");
					var place = user.Rows("user_support_slot_units").FirstOrDefault(s => Long(s, "user_party_id") == partyId && Long(s, "slot_row_number") == row && Long(s, "slot_column_number") == column);
					if (place != null) place["user_unit_id"] = unitId;
				}
			}
			user.row["current_user_party_id"] = current;
			return Success(new Dictionary<string, object> {
				{ "user_party_units", Rows(user, "user_party_units") }, { "user_parties", Rows(user, "user_parties") },
				{ "user_support_slot_units", Rows(user, "user_support_slot_units") }, { "set_party_id", current } });
		}

		/// <summary>The return time of a party sent out (WebApi.PostUserPartyFeedback): now plus its quest's consumption_stamina hours.</summary>
		Dictionary<string, object> ScheduleFeedback(User user, JsonElement request, string[] ids)
		{
			var party = user.Find("user_parties", Number(request, "user_party_id"));
			if (party == null) return NotFound("user party");
			party["feedback_scheduled_time"] = ServerTime().AddHours(Long(Master("quests", Long(party, "sortie_quest_id")), "consumption_stamina"));
			return Success(new Dictionary<string, object> { { "user_parties", Row("user_parties", party) } });
		}

		/// <summary>A party's return (WebApi.PutUserPartyPossession, a quest result): its possessions go to the present box and it
		/// is home; force_feedback 1 or 2 pays gold or magic coins for the time left.</summary>
		Dictionary<string, object> Feedback(User user, JsonElement request, string[] ids)
		{
			var party = user.Find("user_parties", long.Parse(ids[0], CultureInfo.InvariantCulture));
			if (party == null) return NotFound("user party");
			long force = Number(request, "force_feedback");
			if (force == 1 || force == 2)
			{
				string column = force == 1 ? "gold_amount" : "magic_coin_amount";
				string setting = force == 1 ? "force_feedback_consumption_gold" : "force_feedback_consumption_magic_coin";
				object scheduled = Value(party, "feedback_scheduled_time");
				double left = scheduled is DateTime ? ((DateTime)scheduled - ServerTime()).TotalSeconds : 0;
				long seconds = SettingNumber(setting + "_seconds");
				long cost = left <= 0 || seconds <= 0 ? 0 : (long)Math.Ceiling(left / seconds) * SettingNumber(setting);
				if (!Spend(user, column, cost)) return NotEnough(force == 1 ? "gold" : "magic coins");
			}

			var quest = Master("quests", Long(party, "sortie_quest_id"));
			var possessions = user.Rows("user_party_possessions").Where(p => Long(p, "user_party_id") == Long(party, "id")).ToList();
			foreach (var possession in possessions)
			{
				Add(user, "user_presents", new Dictionary<string, object> {
					{ "message", Value(quest, "name") ?? string.Empty }, { "parent_type", Value(possession, "reward_parent_type") },
					{ "parent_id", Value(possession, "reward_parent_id") }, { "amount", Value(possession, "reward_amount") }, { "created_at", ServerTime() } });
				user.Rows("user_party_possessions").Remove(possession);
			}
			party["sortie_quest_id"] = party["sortie_status"] = party["feedback_scheduled_time"] = null;

			var data = new Dictionary<string, object> {
				{ "user", Row("users", user.row) }, { "user_quest_group_special_point", null }, { "user_treasure", null }, { "user_treasure_group", null },
				{ "user_parties", Row("user_parties", party) }, { "user_party_possession_ids", possessions.Select(p => p["id"]).ToArray() },
				{ "user_presents_count", user.Rows("user_presents").Count } };
			foreach (string key in new[] { "user_quests", "user_units", "user_unit_records", "user_equipments", "user_equipment_records", "user_quest_reward_conditions",
				"new_user_parties", "new_user_party_units", "user_quest_groups", "new_user_support_slot_units", "drop_items", "user_battle_items", "user_tickets" })
			{
				data[key] = new string[0];
			}
			foreach (string key in new[] { "not_cleared_daily_quest_ids", "cleared_daily_quest_ids", "drop_user_unit_ids", "drop_user_equipment_ids", "quest_tip_ids" })
			{
				data[key] = new long[0];
			}
			return Success(data);
		}

		/// <summary>Disposal of the battle items taken into a quest (WebApi.PostUserBattleItemDisposal): each amount leaves the
		/// user's row of that battle item; the answer is the user's battle item rows.</summary>
		Dictionary<string, object> DisposeBattleItems(User user, JsonElement request, string[] ids)
		{
			JsonElement list;
			var items = request.ValueKind == JsonValueKind.Object && request.TryGetProperty("battle_items", out list) ? list.EnumerateArray().ToList() : new List<JsonElement>();
			var rows = items.Select(i => user.Rows("user_battle_items").FirstOrDefault(r => Long(r, "battle_item_id") == Number(i, "id"))).ToList();
			if (rows.Contains(null)) return NotFound("user battle item");
			for (int i = 0; i < items.Count; i++)
			{
				if (Long(rows[i], "amount") < Number(items[i], "amount")) return NotEnough("battle items");
			}
			for (int i = 0; i < items.Count; i++) rows[i]["amount"] = Long(rows[i], "amount") - Number(items[i], "amount");
			return Success(new Dictionary<string, object> { { "user_battle_items", Rows(user, "user_battle_items") } });
		}

		/// <summary>The used units of the user as GetUser.UsedUnitsData reads them: quest group id, then quest id, then user unit ids.</summary>
		static Dictionary<string, object> UsedUnits(User user)
		{
			return user.Rows("used_units").GroupBy(u => Long(u, "quest_group_id")).ToDictionary(g => g.Key.ToString(CultureInfo.InvariantCulture), g => (object)g
				.GroupBy(u => Long(u, "quest_id")).ToDictionary(q => q.Key.ToString(CultureInfo.InvariantCulture), q => (object)q.Select(u => Long(u, "user_unit_id")).ToArray()));
		}

		/// <summary>Clears the used units of a quest group (WebApi.PutClearUsedUnits); the answer is the ones left.</summary>
		Dictionary<string, object> ClearUsedUnits(User user, JsonElement request, string[] ids)
		{
			long group = long.Parse(ids[0], CultureInfo.InvariantCulture);
			user.Rows("used_units").RemoveAll(u => Long(u, "quest_group_id") == group);
			return Success(new Dictionary<string, object> { { "used_units", UsedUnits(user) } });
		}
	}
}
