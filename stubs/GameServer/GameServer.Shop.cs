// Stands in for the game server's shop, present, mission and payment routes: the present box (user_presents), the missions'
// progress (user_missions), the stone purchase's draft and receipt, and the shop exchange, from the per-user state and the master
// rows in their plainest form:
// - A shop item (shop_items) costs its consume_amount of its consume_type, times the amount asked for, and gives its item sets
//   (shop_item_sets: an EItemType and an amount), each times that amount. Purchase bonuses (shop_item_set_bonuses) are not given:
//   when one applies is the real server's rule. Stones are spent free ones first: the paid part never exceeds what is left.
// - An item goes to its users column (stones, gold, points, coins, rings, the limits), a party expansion adds parties, a yell
//   gives the settings' receiver_stamina_recovery_value stamina each, and any other item goes to user_items.
// - A stone purchase: the server's draft (its id is the transaction id) moves through the statuses that the client reports
//   (the payment's start, then its end: success, cancel, error or deferred). The receipt is accepted once, for a draft of the
//   user whose payment was reported successful and whose product it names; nothing else of it is checked. Its stones are paid.
// - A mission counts the actions of its type (missions.type; the client names no types, these numbers are the stand-in's):
//   1 quest clears, 2 gacha draws (each draw of a multiple draw), of its target_id (a quest or a gacha; NULL or 0: any).
//   A daily mission (term 1) counts only the day's actions. One that reaches its target_count is achieved: its reward set
//   goes to the present box as presents, and its id to the reply's achieve_mission_ids. Other types are not counted.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		// ERewardType
		const long REWARD_ITEM = 1001, REWARD_UNIT = 1002, REWARD_TICKET = 1003, REWARD_DOPED_UNIT = 1004, REWARD_EQUIPMENT = 1006, REWARD_BATTLE_ITEM = 1007;
		// EItemType
		const long ITEM_PAID_CURRENCY = 7, ITEM_PARTY_RANGE_EXPANSION = 18, ITEM_YELL = 19;
		// the mission types that the stand-in counts (missions.type)
		const long MISSION_QUEST_CLEAR = 1, MISSION_DRAW = 2;
		// EConsumeType.RealMoney, and PaymentController.PaymentStatus
		const long CONSUME_REAL_MONEY = 1, PAYMENT_START = 1500, PAYMENT_SUCCESS = 4000, PAYMENT_CANCEL = 4100, PAYMENT_ERROR = 4200, PAYMENT_DEFERRED = 4300;

		/// <summary>The users column of each item (EItemType) that the users row counts.</summary>
		static readonly Dictionary<long, string> itemColumns = new Dictionary<long, string> {
			{ 5, "gold_amount" }, { 6, "friend_point" }, { ITEM_PAID_CURRENCY, "magic_stone_amount" }, { 8, "max_friend_amount" },
			{ 9, "max_unit_amount" }, { 10, "max_stamina" }, { 11, "party_cost" }, { 16, "max_equipment_amount" },
			{ 20, "max_yell_transmission_number" }, { 21, "max_sortie_number" }, { 22, "sortie_number_parts_amount" }, { 24, "ring_amount" },
			{ 25, "magic_coin_amount" } };

		partial void RegisterShopRoutes()
		{
			On("get", "user_presents", (user, request, ids) => Success(PresentBox(user, new Dictionary<string, object> { { "user_collabo_serial_codes", new object[0] } })));
			On("put", "user_presents/received", ReceivePresents);
			On("get", "user_missions", Missions);
			On("post", "shop/purchases/magic_stone/draft", BeginPurchase);
			On("put", "shop/purchases/magic_stone/draft/{id}", UpdatePurchase);
			On("put", "shop/purchases/magic_stone/{id}", CompletePurchase);
			On("post", "shop/exchanges/{id}", BeginExchange);
			On("put", "shop/exchanges/{id}", CompleteExchange);
		}

		/// <summary>A present of the yell item is a yell, as the client tells them apart.</summary>
		static bool IsYell(Dictionary<string, object> present)
		{
			return Long(present, "parent_type") == REWARD_ITEM && Long(present, "parent_id") == ITEM_YELL;
		}

		/// <summary>The user's presents and yells as a reply's "present" and "yell", each with its total.</summary>
		Dictionary<string, object> PresentBox(User user, Dictionary<string, object> data)
		{
			string[] presents = user.Rows("user_presents").Where(p => !IsYell(p)).Select(p => Row("user_presents", p)).ToArray();
			string[] yells = user.Rows("user_presents").Where(IsYell).Select(p => Row("user_presents", p)).ToArray();
			data["present"] = new Dictionary<string, object> { { "user_presents", presents }, { "total", presents.Length } };
			data["yell"] = new Dictionary<string, object> { { "yell_items", yells }, { "total", yells.Length } };
			return data;
		}

		/// <summary>The reply's lists of changed rows, one for each table named.</summary>
		static Dictionary<string, List<Dictionary<string, object>>> Changes(params string[] tables)
		{
			return tables.ToDictionary(t => t, t => new List<Dictionary<string, object>>());
		}

		/// <summary>Each table's changed rows (each once), as Row gives them, into the reply's data.</summary>
		Dictionary<string, object> Changed(Dictionary<string, List<Dictionary<string, object>>> changes, Dictionary<string, object> data)
		{
			foreach (var pair in changes) data[pair.Key] = pair.Value.Distinct().Select(r => Row(pair.Key, r)).ToArray();
			return data;
		}

		/// <summary>Adds amount to the row of the table that counts this id (column), a new row when the user has none.</summary>
		Dictionary<string, object> Count(User user, string table, string column, long id, long amount)
		{
			var row = user.Rows(table).FirstOrDefault(r => Long(r, column) == id) ?? Add(user, table, new Dictionary<string, object> { { column, id }, { "amount", 0L } });
			row["amount"] = Long(row, "amount") + amount;
			return row;
		}

		static void Note(Dictionary<string, List<Dictionary<string, object>>> changes, string table, Dictionary<string, object> row)
		{
			if (row != null && changes.ContainsKey(table)) changes[table].Add(row);
		}

		/// <summary>Moves a reward (its ERewardType, id and amount) into the user's rows; the rows it adds or changes go to changes
		/// (where the reply has their table) and a first unit's record to records.</summary>
		void Give(User user, long type, long id, long amount, Dictionary<string, List<Dictionary<string, object>>> changes, List<string> records)
		{
			string column;
			if (type == REWARD_ITEM && itemColumns.TryGetValue(id, out column))
			{
				user.row[column] = Long(user.row, column) + amount;
			}
			else if (type == REWARD_ITEM && id == ITEM_YELL)
			{
				user.row["stamina"] = Long(user.row, "stamina") + SettingNumber("receiver_stamina_recovery_value") * amount;
			}
			else if (type == REWARD_ITEM && id == ITEM_PARTY_RANGE_EXPANSION)
			{
				for (long i = 0; i < amount; i++)
				{
					Note(changes, "user_parties", Add(user, "user_parties", new Dictionary<string, object> { { "order_number", user.Rows("user_parties").Count + 1 } }));
				}
			}
			else if (type == REWARD_ITEM)
			{
				Note(changes, "user_items", Count(user, "user_items", "item_id", id, amount));
			}
			else if (type == REWARD_UNIT || type == REWARD_DOPED_UNIT)
			{
				long unitId = type == REWARD_UNIT ? id : Long(Master("doping_units", id), "unit_id");
				for (long i = 0; i < amount; i++) Note(changes, "user_units", AddUnit(user, unitId, records));
			}
			else if (type == REWARD_TICKET)
			{
				Note(changes, "user_tickets", Count(user, "user_tickets", "ticket_id", id, amount));
			}
			else if (type == REWARD_BATTLE_ITEM)
			{
				Note(changes, "user_battle_items", Count(user, "user_battle_items", "battle_item_id", id, amount));
			}
			else if (type == REWARD_EQUIPMENT)
			{
				for (long i = 0; i < amount; i++)
				{
					if (!user.Rows("user_equipments").Any(e => Long(e, "equipment_id") == id))
					{
						Note(changes, "user_equipment_records", Add(user, "user_equipment_records", new Dictionary<string, object> { { "equipment_id", id }, { "user_id", user.id } }));
					}
					Note(changes, "user_equipments", Add(user, "user_equipments", new Dictionary<string, object> {
						{ "user_id", user.id }, { "equipment_id", id }, { "equipment_state", 0 }, { "created_at", ServerTime() } }));
				}
			}
		}

		/// <summary>Receives the presents named (WebApi.PutUserPresentReceived): each one's content moves into the user's rows and it
		/// leaves the box; the reply has the changed rows and the box that is left.</summary>
		Dictionary<string, object> ReceivePresents(User user, JsonElement request, string[] ids)
		{
			var presents = request.GetProperty("ids").EnumerateArray().Select(i => i.GetInt64()).Distinct().Select(i => user.Find("user_presents", i)).ToList();
			if (presents.Contains(null)) return NotFound("present");
			var changes = Changes("user_items", "user_tickets", "user_units", "user_equipments", "user_equipment_records", "user_battle_items");
			var records = new List<string>();
			foreach (var present in presents)
			{
				Give(user, Long(present, "parent_type"), Long(present, "parent_id"), Long(present, "amount"), changes, records);
				user.Rows("user_presents").Remove(present);
			}
			var data = Changed(changes, PresentBox(user, new Dictionary<string, object>()));
			data["received_user_present_ids"] = presents.Select(p => Long(p, "id")).ToArray();
			data["user_unit_records"] = records.ToArray();
			data["user"] = Row("users", user.row);
			data["notice"] = string.Empty;
			return Success(data);
		}

		/// <summary>The progress of each mission of the master (WebApi.GetUserMission).</summary>
		Dictionary<string, object> Missions(User user, JsonElement request, string[] ids)
		{
			foreach (var mission in MasterRows("missions")) UserMission(user, mission);
			return Success(new Dictionary<string, object> { { "user_missions", Rows(user, "user_missions") } });
		}

		/// <summary>The user's row of a mission: it starts at 0, and a daily mission's (term 1) starts again on each day.</summary>
		Dictionary<string, object> UserMission(User user, Dictionary<string, object> mission)
		{
			DateTime day = Day();
			var row = user.Rows("user_missions").FirstOrDefault(r => Long(r, "mission_id") == Long(mission, "id"))
				?? Add(user, "user_missions", new Dictionary<string, object> { { "mission_id", Long(mission, "id") }, { "value", 0L }, { "achieved_at", null }, { "day", day } });
			if (Long(mission, "term") == 1 && !Equals(row["day"], day))
			{
				row["value"] = 0L;
				row["achieved_at"] = null;
				row["day"] = day;
			}
			return row;
		}

		/// <summary>Counts amount actions of a mission type on a target (a quest or a gacha) for each mission of that type whose
		/// target is this one or any; one that reaches its target_count is achieved: its reward set as presents, its id kept for
		/// the reply's achieve_mission_ids.</summary>
		void CountMissions(User user, long type, long target, long amount)
		{
			foreach (var mission in MasterRows("missions").Where(m => Long(m, "type") == type && (Long(m, "target_id") == 0 || Long(m, "target_id") == target)))
			{
				var row = UserMission(user, mission);
				if (Value(row, "achieved_at") != null) continue;
				row["value"] = Long(row, "value") + amount;
				if (Long(row, "value") < Long(mission, "target_count")) continue;
				row["achieved_at"] = ServerTime();
				AddPresents(user, Long(mission, "reward_set_id"));
				user.achievedMissions.Add(Long(mission, "id"));
			}
		}

		/// <summary>The statuses that may follow a draft's status: the payment's start, then its end.</summary>
		static long[] NextStatuses(long status)
		{
			if (status == 0) return new[] { PAYMENT_START };
			return status == PAYMENT_START ? new[] { PAYMENT_SUCCESS, PAYMENT_CANCEL, PAYMENT_ERROR, PAYMENT_DEFERRED } : new long[0];
		}

		Dictionary<string, object> Draft(Dictionary<string, object> draft)
		{
			return Success(new Dictionary<string, object> { { "transaction_id", draft["id"] }, { "next_status_candidates", NextStatuses(Long(draft, "status")) } });
		}

		/// <summary>A stone purchase's draft (WebApi.PostMagicStonePaymentBegin) for a shop item sold for real money.</summary>
		Dictionary<string, object> BeginPurchase(User user, JsonElement request, string[] ids)
		{
			var item = Master("shop_items", Number(request, "id"));
			if (item == null || Long(item, "consume_type") != CONSUME_REAL_MONEY) return NotFound("shop item");
			return Draft(Add(user, "magic_stone_drafts", new Dictionary<string, object> { { "id", nextRowId++ }, { "shop_item_id", item["id"] }, { "status", 0L } }));
		}

		/// <summary>The status that the client reports for its draft (WebApi.PutMagicStonePaymentStateUpdate); one that may not follow
		/// the draft's status is refused, the same one again is answered again.</summary>
		Dictionary<string, object> UpdatePurchase(User user, JsonElement request, string[] ids)
		{
			var draft = user.Find("magic_stone_drafts", long.Parse(ids[0]));
			long status = Number(request, "status");
			if (draft == null || (status != Long(draft, "status") && !NextStatuses(Long(draft, "status")).Contains(status))) return NotFound("draft for that status");
			draft["status"] = status;
			return Draft(draft);
		}

		/// <summary>The receipt (WebApi.PutMagicStonePaymentComplete): for a draft of the user whose payment was reported successful and
		/// whose product the receipt names, the item's sets are given, its stones as paid stones, and the draft is done. The receipt's
		/// reader takes the stones from the data's dpoint (PostReceiptController.Apply), not from the envelope's.</summary>
		Dictionary<string, object> CompletePurchase(User user, JsonElement request, string[] ids)
		{
			var draft = user.Find("magic_stone_drafts", long.Parse(ids[0]));
			var item = draft == null ? null : Master("shop_items", Long(draft, "shop_item_id"));
			JsonElement payment;
			string product = request.ValueKind == JsonValueKind.Object && request.TryGetProperty("payment", out payment)
				? Text(payment, "android_product_id") ?? Text(payment, "itunes_product_id") : null;
			if (item == null || Long(draft, "status") != PAYMENT_SUCCESS || product == null || product != Value(item, "product_id") as string) return NotFound("paid draft");
			user.Rows("magic_stone_drafts").Remove(draft);
			foreach (var set in MasterRows("shop_item_sets").Where(s => Long(s, "shop_item_id") == Long(item, "id")))
			{
				Give(user, REWARD_ITEM, Long(set, "item_id"), Long(set, "amount"), Changes(), null);
				if (Long(set, "item_id") == ITEM_PAID_CURRENCY) user.row["paid_magic_stone_amount"] = Long(user.row, "paid_magic_stone_amount") + Long(set, "amount");
			}
			return Success(new Dictionary<string, object> {
				{ "user", Row("users", user.row) }, { "user_presents", new string[0] }, { "user_shop_item_set_bonuses", new string[0] },
				{ "transaction_id", draft["id"] }, { "dpoint", Stones(user) } });
		}

		/// <summary>The start of an exchange (WebApi.PostShopExchangeBegin) of a shop item paid with something the users row counts.</summary>
		Dictionary<string, object> BeginExchange(User user, JsonElement request, string[] ids)
		{
			var item = Master("shop_items", long.Parse(ids[0]));
			if (item == null || !ConsumeColumns.ContainsKey(Long(item, "consume_type"))) return NotFound("shop item");
			var exchange = Add(user, "shop_exchanges", new Dictionary<string, object> { { "id", nextRowId++ }, { "shop_item_id", item["id"] }, { "amount", Number(request, "amount") } });
			return Success(new Dictionary<string, object> { { "transaction_id", exchange["id"] } });
		}

		/// <summary>The exchange's end (WebApi.PutShopExchangeComplete): the price is paid and the item's sets are given; the reply has
		/// the users row and the parties that an expansion added.</summary>
		Dictionary<string, object> CompleteExchange(User user, JsonElement request, string[] ids)
		{
			var exchange = user.Find("shop_exchanges", long.Parse(ids[0]));
			if (exchange == null) return NotFound("exchange");
			var item = Master("shop_items", Long(exchange, "shop_item_id"));
			long amount = Long(exchange, "amount");
			string column = ConsumeColumns[Long(item, "consume_type")];
			long price = Long(item, "consume_amount") * amount;
			if (!Spend(user, column, price)) return NotEnough(column);
			user.Rows("shop_exchanges").Remove(exchange);
			var changes = Changes("user_parties");
			foreach (var set in MasterRows("shop_item_sets").Where(s => Long(s, "shop_item_id") == Long(item, "id")))
			{
				Give(user, REWARD_ITEM, Long(set, "item_id"), Long(set, "amount") * amount, changes, null);
			}
			var data = Changed(changes, new Dictionary<string, object> { { "shop_item_id", item["id"] }, { "user", Row("users", user.row) } });
			data["user_party_units"] = new string[0];
			data["user_support_slot_units"] = new string[0];
			return Success(data);
		}
	}
}
