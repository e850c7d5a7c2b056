// Stands in for the game server's per-user state: each user's users row and its rows of the other user tables, kept as
// dictionaries by column name and answered in the client's SQL-value form, in the column order of the client's table
// definition (Resources/Database/TableCreates/<table>.txt, read at run time). Master rows come from the master CSV folder.
// A new user starts plain: level 1, 10 stamina, no gold, stones, points or units, one party, every option of the options
// master on (1), tutorial progress 0. No master holds these starting values. Its party holds the support slots (empty) of
// the support_slot_levels rows whose level its level has reached.
// The day's first home data (the day starts at the settings' date_change_time hour, as the client's DRDateChangeCheck says)
// of a user whose tutorial has ended counts a login day (total_login_count) and gives the day's login bonuses as presents:
// the next number (login_board_bonuses) after the user's current_number on the first login board that runs at the time, and
// the login total bonus whose play_day_count is the login days; the reply's login_board_bonus_receive and
// login_total_bonus_receive say which it gave.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>A user of the server: the users row and the rows of its other tables.</summary>
		class User
		{
			public long id;
			public string ssid;
			/// <summary>The User-Agent of the request being answered.</summary>
			public string agent = string.Empty;
			/// <summary>The days with a login bonus check (total_login_count), the last of them, and the missions achieved since the
			/// last reply.</summary>
			public int loginDays;
			public DateTime loginDay;
			public readonly List<long> achievedMissions = new List<long>();
			public string lastTransaction;
			public Dictionary<string, object> lastReply;
			/// <summary>The users row. A key that is no column of the client's table (paid_magic_stone_amount, the paid part of
			/// magic_stone_amount) stays on the server.</summary>
			public readonly Dictionary<string, object> row = new Dictionary<string, object>();
			readonly Dictionary<string, List<Dictionary<string, object>>> tables = new Dictionary<string, List<Dictionary<string, object>>>();

			public List<Dictionary<string, object>> Rows(string table)
			{
				List<Dictionary<string, object>> rows;
				if (!tables.TryGetValue(table, out rows)) tables[table] = rows = new List<Dictionary<string, object>>();
				return rows;
			}

			/// <summary>The row of the table with this id; null when the user holds none.</summary>
			public Dictionary<string, object> Find(string table, long id)
			{
				return Rows(table).FirstOrDefault(r => Long(r, "id") == id);
			}
		}

		readonly Dictionary<string, User> usersByUuid = new Dictionary<string, User>();
		readonly Dictionary<string, User> usersBySession = new Dictionary<string, User>();
		readonly Dictionary<long, User> usersById = new Dictionary<long, User>();
		readonly Dictionary<string, List<string>> columns = new Dictionary<string, List<string>>();
		long nextUserId = 1;
		long nextRowId = 1;

		User NewUser(string uuid, string deviceId)
		{
			var user = new User { id = nextUserId++ };
			usersByUuid[uuid] = user;
			usersById[user.id] = user;
			var party = Add(user, "user_parties", new Dictionary<string, object> { { "order_number", 1 } });
			DateTime now = ServerTime();
			var values = new Dictionary<string, object> {
				{ "id", user.id }, { "gold_amount", 0 }, { "friend_point", 0 }, { "magic_stone_amount", 0 }, { "paid_magic_stone_amount", 0 },
				{ "fragment_soul_amount", 0 }, { "ring_amount", 0 }, { "sortie_number_parts_amount", 0 }, { "magic_coin_amount", 0 },
				{ "friend_point_complete_at", now }, { "max_equipment_amount", 100 }, { "max_unit_amount", 100 }, { "max_sortie_number", 1 },
				{ "max_friend_amount", 20 }, { "friend_amount", 0 }, { "friend_pending_amount", 0 }, { "unit_amount", 0 }, { "uuid", uuid },
				{ "name", string.Empty }, { "trademark", 0 }, { "level", 1 }, { "exp", 0 }, { "stamina", 10 }, { "max_stamina", 10 },
				{ "stamina_recovered_at", now }, { "current_user_party_id", party["id"] }, { "party_cost", 10 }, { "comment", string.Empty },
				{ "blacklist", 0 }, { "accessed_at", now }, { "device_id", deviceId }, { "app_version", string.Empty },
				{ "user_review_version", string.Empty }, { "secret_type", 1 }, { "secret_code", (100000000000000L + user.id * 7919L).ToString() },
				{ "invite_code", (100000000L + user.id).ToString() }, { "max_yell_transmission_number", 0 }, { "yell_addition_current_day", 0 },
				{ "magic_coin_feedback_count", 0 } };
			foreach (var pair in values) user.row[pair.Key] = pair.Value;
			foreach (var slot in MasterRows("support_slot_levels").Where(s => Long(s, "level") <= Long(user.row, "level")))
			{
				Add(user, "user_support_slot_units", new Dictionary<string, object> { { "user_unit_id", null }, { "user_party_id", party["id"] },
					{ "slot_row_number", slot["slot_row_number"] }, { "slot_column_number", slot["slot_column_number"] } });
			}
			Add(user, "user_tutorials", new Dictionary<string, object> { { "id", user.id }, { "progress", 0 } });
			foreach (var option in MasterRows("options"))
			{
				Add(user, "user_options", new Dictionary<string, object> { { "value", 1 }, { "user_id", user.id }, { "option_id", option["id"] } });
			}
			return user;
		}

		/// <summary>Adds a row to the user's table; a table with an id column gives the row a new id unless it has one.</summary>
		Dictionary<string, object> Add(User user, string table, Dictionary<string, object> values)
		{
			if (!values.ContainsKey("id") && Columns(table).Contains("id")) values["id"] = nextRowId++;
			user.Rows(table).Add(values);
			return values;
		}

		/// <summary>The columns of the client's table, in the order of its definition.</summary>
		List<string> Columns(string table)
		{
			List<string> list;
			if (!columns.TryGetValue(table, out list))
			{
				string text = File.ReadAllText(Path.Combine(resourcesFolder, "Database", "TableCreates", table + ".txt"));
				int open = text.IndexOf('(');
				string[] constraints = { "PRIMARY", "UNIQUE", "FOREIGN", "CHECK", "CONSTRAINT" };
				list = text.Substring(open + 1, text.LastIndexOf(')') - open - 1).Split(',')
					.Select(d => d.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault())
					.Where(c => c != null && !constraints.Contains(c.ToUpperInvariant())).ToList();
				columns[table] = list;
			}
			return list;
		}

		/// <summary>A row as the client inserts it: each value in its column of the client's table, NULL where it has none.</summary>
		string Row(string table, Dictionary<string, object> values)
		{
			return string.Join(",", Columns(table).Select(c => { object v; return Sql(values.TryGetValue(c, out v) ? v : null); }));
		}

		/// <summary>The user's rows of a table, each as Row gives it.</summary>
		string[] Rows(User user, string table)
		{
			return user.Rows(table).Select(r => Row(table, r)).ToArray();
		}

		static string Sql(object value)
		{
			if (value == null) return "NULL";
			if (value is string) return "'" + ((string)value).Replace("'", "''") + "'";
			if (value is DateTime) return "'" + ((DateTime)value).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
			if (value is bool) return (bool)value ? "1" : "0";
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>A master table's rows by column name: numbers as long (or double), text as string, NULL as null.</summary>
		List<Dictionary<string, object>> MasterRows(string table)
		{
			var rows = new List<Dictionary<string, object>>();
			string text = ReadTable(table);
			if (text == null) return rows;
			string[] lines = text.Split('\n');
			string[] header = lines[0].Split(',').Select(h => h.Trim()).ToArray();
			foreach (string line in lines.Skip(1).Where(l => l.Trim().Length > 0))
			{
				List<object> values = SqlValues(line);
				var row = new Dictionary<string, object>();
				for (int i = 0; i < header.Length && i < values.Count; i++) row[header[i]] = values[i];
				rows.Add(row);
			}
			return rows;
		}

		/// <summary>The master row with this id; null when the master has none.</summary>
		Dictionary<string, object> Master(string table, long id)
		{
			return MasterRows(table).FirstOrDefault(r => Long(r, "id") == id);
		}

		static List<object> SqlValues(string line)
		{
			var values = new List<object>();
			int i = 0;
			while (i <= line.Length)
			{
				while (i < line.Length && line[i] == ' ') i++;
				if (i < line.Length && line[i] == '\'')
				{
					var text = new StringBuilder();
					for (i++; i < line.Length; i++)
					{
						if (line[i] != '\'') text.Append(line[i]);
						else if (i + 1 < line.Length && line[i + 1] == '\'') text.Append(line[++i]);
						else break;
					}
					values.Add(text.ToString());
					int next = line.IndexOf(',', i);
					i = next < 0 ? line.Length + 1 : next + 1;
				}
				else
				{
					int next = line.IndexOf(',', i);
					string token = (next < 0 ? line.Substring(i) : line.Substring(i, next - i)).Trim();
					long number;
					double real;
					if (token == "NULL") values.Add(null);
					else if (long.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) values.Add(number);
					else if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out real)) values.Add(real);
					else values.Add(token);
					i = next < 0 ? line.Length + 1 : next + 1;
				}
			}
			return values;
		}

		/// <summary>A value of a row; null when it is missing.</summary>
		static object Value(Dictionary<string, object> row, string column)
		{
			object value;
			return row != null && row.TryGetValue(column, out value) ? value : null;
		}

		/// <summary>A value of a row as a number; 0 when it is missing or NULL.</summary>
		static long Long(Dictionary<string, object> row, string column)
		{
			object value;
			return row != null && row.TryGetValue(column, out value) && value != null ? Convert.ToInt64(value, CultureInfo.InvariantCulture) : 0;
		}

		/// <summary>A number of the request (sent as a number or as text); 0 when it has none.</summary>
		static long Number(JsonElement request, string key)
		{
			JsonElement value;
			if (request.ValueKind != JsonValueKind.Object || !request.TryGetProperty(key, out value)) return 0;
			return value.ValueKind == JsonValueKind.String ? long.Parse(value.GetString(), CultureInfo.InvariantCulture) : value.GetInt64();
		}

		/// <summary>The numbers of an array of the request; none when it has none.</summary>
		static long[] Numbers(JsonElement request, string key)
		{
			JsonElement value;
			if (request.ValueKind != JsonValueKind.Object || !request.TryGetProperty(key, out value) || value.ValueKind != JsonValueKind.Array) return new long[0];
			return value.EnumerateArray().Select(v => v.ValueKind == JsonValueKind.String ? long.Parse(v.GetString(), CultureInfo.InvariantCulture) : v.GetInt64()).ToArray();
		}

		/// <summary>A text of the request; null when it has none.</summary>
		static string Text(JsonElement request, string key)
		{
			JsonElement value;
			if (request.ValueKind != JsonValueKind.Object || !request.TryGetProperty(key, out value) || value.ValueKind == JsonValueKind.Null) return null;
			return value.ToString();
		}

		/// <summary>The server's clock for the rows: UTC+9, as Now.</summary>
		static DateTime ServerTime()
		{
			return DateTime.UtcNow.AddHours(9);
		}

		/// <summary>The server's day, which starts at the settings' date_change_time hour.</summary>
		DateTime Day()
		{
			return ServerTime().AddHours(-SettingNumber("date_change_time")).Date;
		}

		/// <summary>The free and paid stones of the user, as every reply's dpoint.</summary>
		static Dictionary<string, object> Stones(User user)
		{
			long paid = Long(user.row, "paid_magic_stone_amount");
			return new Dictionary<string, object> { { "free_point", Long(user.row, "magic_stone_amount") - paid }, { "paid_point", paid } };
		}

		/// <summary>Takes an amount from a column of the users row (magic_stone_amount: the free stones first); false when the user
		/// holds less.</summary>
		static bool Spend(User user, string column, long amount)
		{
			if (Long(user.row, column) < amount) return false;
			user.row[column] = Long(user.row, column) - amount;
			if (column == "magic_stone_amount") user.row["paid_magic_stone_amount"] = Math.Min(Long(user.row, "paid_magic_stone_amount"), Long(user.row, column));
			return true;
		}

		/// <summary>A new unit of the user from its units master row (level 1, nothing added); null when the master has no such
		/// unit. A base unit that the user owns for the first time adds its user_unit_records row to records.</summary>
		Dictionary<string, object> AddUnit(User user, long unitId, List<string> records)
		{
			var unit = Master("units", unitId);
			if (unit == null) return null;
			var row = Add(user, "user_units", new Dictionary<string, object> {
				{ "unit_id", unitId }, { "user_id", user.id }, { "level", 1 }, { "exp", 0 }, { "hp", Value(unit, "hp") }, { "attack", Value(unit, "attack") },
				{ "recovery_capacity", Value(unit, "recovery_capacity") }, { "hp_plus", 0 }, { "attack_plus", 0 }, { "recovery_plus", 0 },
				{ "favorite", 0 }, { "price", Value(unit, "price") }, { "skill_level", 1 }, { "composition_exp", Value(unit, "composition_exp") },
				{ "created_at", ServerTime() }, { "trusty", 0 }, { "status_point", 0 } });
			user.row["unit_amount"] = user.Rows("user_units").Count;
			long baseUnitId = Long(unit, "base_unit_id");
			if (!user.Rows("user_unit_records").Any(r => Long(r, "base_unit_id") == baseUnitId))
			{
				// 3: ECollectionStatus.Owned
				records.Add(Row("user_unit_records", Add(user, "user_unit_records", new Dictionary<string, object> { { "base_unit_id", baseUnitId }, { "status", 3 }, { "trusty", 0 } })));
			}
			return row;
		}

		/// <summary>The rewards of a reward set (rewards master) as new presents of the user, each as its row; the message is the
		/// reward set's name.</summary>
		List<string> AddPresents(User user, long rewardSetId)
		{
			var presents = new List<string>();
			object message = Value(Master("reward_sets", rewardSetId), "name") ?? string.Empty;
			foreach (var reward in MasterRows("rewards").Where(r => Long(r, "reward_set_id") == rewardSetId))
			{
				presents.Add(Row("user_presents", Add(user, "user_presents", new Dictionary<string, object> {
					{ "message", message }, { "parent_type", Value(reward, "parent_type") }, { "parent_id", Value(reward, "parent_id") },
					{ "amount", Value(reward, "amount") }, { "created_at", ServerTime() } })));
			}
			return presents;
		}

		/// <summary>The first unit of the user's current party, else its first unit, as its row; none when it has no unit.</summary>
		string[] LeaderUnits(User user)
		{
			long party = Long(user.row, "current_user_party_id");
			var first = user.Rows("user_party_units").Where(p => Long(p, "user_party_id") == party).OrderBy(p => Long(p, "order_number")).FirstOrDefault();
			var unit = first != null ? user.Find("user_units", Long(first, "user_unit_id")) : user.Rows("user_units").FirstOrDefault();
			return unit == null ? new string[0] : new[] { Row("user_units", unit) };
		}

		/// <summary>The friends of the user (its user_friends rows) and the requests that others sent to it, with their users rows and
		/// leader units: the reply's "friends" (Common.Friend).</summary>
		Dictionary<string, object> Friends(User user)
		{
			var friends = user.Rows("user_friends").Where(f => usersById.ContainsKey(Long(f, "friend_user_id"))).Select(f => {
				User other = usersById[Long(f, "friend_user_id")];
				return new Dictionary<string, object> { { "user", Row("users", other.row) }, { "user_friend", Row("user_friends", f) }, { "leader_units", LeaderUnits(other) } };
			}).ToArray();
			var pending = usersById.Values.SelectMany(other => other.Rows("user_friend_requests").Where(r => Long(r, "requested_user_id") == user.id).Select(r => FriendRequest(r, other))).ToArray();
			return new Dictionary<string, object> { { "user_friends", friends }, { "pending_user_friend_requests", pending } };
		}

		/// <summary>A friend request with the other user's users row and leader units, as the replies list it.</summary>
		Dictionary<string, object> FriendRequest(Dictionary<string, object> request, User other)
		{
			return new Dictionary<string, object> { { "user_friend_request", Row("user_friend_requests", request) }, { "user", Row("users", other.row) },
				{ "leader_units", LeaderUnits(other) }, { "user_equipment", string.Empty } };
		}

		/// <summary>The assist lists of a reply: every friend is a helper that has not given its points yet; no other users.</summary>
		void Assists(User user, Dictionary<string, object> data)
		{
			data["already_acquired_point_friend_user_ids"] = new long[0];
			data["not_yet_acquired_point_friend_user_ids"] = user.Rows("user_friends").Select(f => Long(f, "friend_user_id")).ToArray();
			data["not_friend_users"] = new object[0];
		}

		/// <summary>The day's login bonuses (see the file's top) for the home data's flags, on the day's first home data of a user
		/// whose tutorial has ended.</summary>
		void LoginBonus(User user, Dictionary<string, object> data)
		{
			data["login_board_bonus_receive"] = false;
			data["login_total_bonus_receive"] = false;
			DateTime day = Day();
			if (Value(user.row, "tutorial_ended_at") == null || user.loginDay == day) return;
			user.loginDay = day;
			user.loginDays++;
			DateTime now = ServerTime();
			var board = MasterRows("login_boards").FirstOrDefault(b => Value(b, "start_at") != null && Value(b, "end_at") != null
				&& DateTime.Parse((string)b["start_at"], CultureInfo.InvariantCulture) <= now && now <= DateTime.Parse((string)b["end_at"], CultureInfo.InvariantCulture));
			var row = user.Rows("user_login_board_bonuses").FirstOrDefault(r => Long(r, "login_board_id") == Long(board, "id"));
			var bonus = MasterRows("login_board_bonuses").FirstOrDefault(b => board != null && Long(b, "login_board_id") == Long(board, "id") && Long(b, "number") == Long(row, "current_number") + 1);
			if (bonus != null)
			{
				row = row ?? Add(user, "user_login_board_bonuses", new Dictionary<string, object> { { "login_board_id", board["id"] } });
				row["current_number"] = bonus["number"];
				row["received_at"] = now;
				AddPresents(user, Long(bonus, "reward_set_id"));
				data["login_board_bonus_receive"] = true;
			}
			var total = MasterRows("login_total_bonuses").FirstOrDefault(b => Long(b, "play_day_count") == user.loginDays);
			if (total != null)
			{
				Add(user, "user_login_total_bonuses", new Dictionary<string, object> { { "login_total_bonus_id", total["id"] } });
				AddPresents(user, Long(total, "reward_set_id"));
				data["login_total_bonus_receive"] = true;
			}
		}

		/// <summary>The home data of the user (WebApi.GetUser): the day's login bonuses, its users row, its rows of every user table,
		/// the tutorial row, its friend requests, the friends in the reply's "friends" and the gacha winners in its "winner_users".
		/// A user whose tutorial has ended first gets the main quests that may open (GameServer.Quest.cs).</summary>
		Dictionary<string, object> Home(User user)
		{
			if (Value(user.row, "tutorial_ended_at") != null) OpenQuests(user);
			string[] tables = { "user_units", "user_equipments", "user_unit_records", "user_equipment_records", "user_parties",
				"user_party_possessions", "user_party_units", "user_tickets", "user_quests", "user_treasures", "user_options",
				"user_login_board_bonuses", "user_login_total_bonuses", "user_quest_reward_conditions", "user_gachas",
				"user_quest_groups", "user_invites", "user_treasure_groups", "user_quest_events", "user_quest_group_special_points",
				"user_support_slot_units", "user_battle_items", "user_fragment_soul_exchange_rewards", "user_ring_exchange_rewards",
				"user_shop_item_set_bonuses" };
			var data = new Dictionary<string, object>();
			LoginBonus(user, data);
			foreach (string table in tables) data[table] = Rows(user, table);
			data["user"] = Row("users", user.row);
			data["user_tutorial"] = Row("user_tutorials", user.Rows("user_tutorials")[0]);
			data["user_friend_requests"] = new Dictionary<string, object> { { "requesting", user.Rows("user_friend_requests").Where(r => usersById.ContainsKey(Long(r, "requested_user_id")))
				.Select(r => FriendRequest(r, usersById[Long(r, "requested_user_id")])).ToArray() } };
			Assists(user, data);
			data["not_cleared_daily_quest_ids"] = new long[0];
			data["cleared_daily_quest_ids"] = new long[0];
			data["already_transmitted_yell_user_ids"] = yellsSent.ContainsKey(user.id) ? yellsSent[user.id].ToArray() : new long[0];
			data["display_gachas_count"] = user.Rows("user_gachas").Select(g => new Dictionary<string, object> {
				{ "id", Long(g, "gacha_id") }, { "single_count", Long(g, "single_count") }, { "multiple_count", Long(g, "multiple_count") } }).ToArray();
			data["total_login_count"] = user.loginDays;
			data["user_presents_count"] = user.Rows("user_presents").Count;
			foreach (string key in new[] { "assist_count_friend_only", "assist_count_without_friend", "yell_items_count", "user_collabo_serial_codes_count", "user_type", "team_id" })
			{
				data[key] = 0;
			}
			data["invited_flag"] = Value(user.row, "invited_flag") != null;
			var content = Success(data);
			content["friends"] = Friends(user);
			content["winner_users"] = winners.ToArray();
			return content;
		}
	}
}
