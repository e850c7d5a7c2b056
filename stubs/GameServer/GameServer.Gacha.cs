// Stands in for the game server's gacha routes: the draws (free, paid and ticket draws share one endpoint). Only the real
// server's lottery could say what a draw gives: here every draw of an equipment gacha (EGachaType.Equipment) gives the first
// equipment of the equipments master (by order_number), as no master lists such a gacha's lineup, and every draw of another
// gacha the unit of its first gacha_topics row (by order_number). The price is the gacha's master price per draw
// (consume_amount_per_draw in its consume_type, coin_consume_amount_per_draw in rings when the request asks for rings)
// times the draw count; the consumption sets' price steps and the time service are not applied. Every unit drawn on this
// server is a gacha winner: the winners go at the top level of each draw's reply and of the home data, where the client
// reads them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>EGachaType.Equipment: its draws give equipment.</summary>
		const long GACHA_EQUIPMENT = 15;

		/// <summary>Every unit drawn on this server: the gacha winners.</summary>
		readonly List<Dictionary<string, object>> winners = new List<Dictionary<string, object>>();

		partial void RegisterGachaRoutes()
		{
			On("post", "gachas/{id}/user_units", DrawGacha);
		}

		/// <summary>The users column that a consume_type (DRData.EConsumeType) of a gacha or a shop exchange spends.</summary>
		static readonly Dictionary<long, string> ConsumeColumns = new Dictionary<long, string> {
			{ 2, "magic_stone_amount" }, { 3, "friend_point" }, { 6, "gold_amount" }, { 7, "stamina" }, { 8, "magic_coin_amount" }, { 9, "ring_amount" } };

		/// <summary>A free, paid or ticket draw (WebApi.PostGachaFreeResult): consumption_type 2 (rings) pays in rings, a ticket
		/// gacha (consume_type 4) in its tickets, any other in its consume_type.</summary>
		Dictionary<string, object> DrawGacha(User user, JsonElement request, string[] ids)
		{
			var gacha = Master("gachas", long.Parse(ids[0]));
			if (gacha == null) return NotFound("gacha " + ids[0]);
			if (Lottery(gacha) == null) return NotFound("lottery rows of gacha " + ids[0]);
			long count = Number(request, "draw_count");
			Dictionary<string, object> ticket = null;
			if (Number(request, "consumption_type") == 2)
			{
				if (!Spend(user, "ring_amount", Long(gacha, "coin_consume_amount_per_draw") * count)) return NotEnough("rings");
			}
			else if (Long(gacha, "consume_type") == 4)
			{
				ticket = user.Rows("user_tickets").FirstOrDefault(t => Long(t, "ticket_id") == Long(gacha, "ticket_id"));
				long price = Long(gacha, "consume_amount_per_draw") * count;
				if (ticket == null || Long(ticket, "amount") < price) return NotEnough("tickets");
				ticket["amount"] = Long(ticket, "amount") - price;
			}
			else if (ConsumeColumns.ContainsKey(Long(gacha, "consume_type")))
			{
				if (!Spend(user, ConsumeColumns[Long(gacha, "consume_type")], Long(gacha, "consume_amount_per_draw") * count)) return NotEnough("currency");
			}
			// friend point gachas (EGachaType FriendPoint 1, HighFriendPoint 14) are the free ones
			if (Long(gacha, "type") == 1 || Long(gacha, "type") == 14) user.row["last_drew_free_gacha_at"] = ServerTime();
			return Draw(user, gacha, count, ticket);
		}

		/// <summary>What a draw of the gacha gives: for an equipment gacha the equipments master's first row (by order_number), for
		/// another its first lottery row (gacha_topics, by order_number); null when there is none or the units master lacks that
		/// row's unit.</summary>
		Dictionary<string, object> Lottery(Dictionary<string, object> gacha)
		{
			if (Long(gacha, "type") == GACHA_EQUIPMENT) return MasterRows("equipments").OrderBy(e => Long(e, "order_number")).ThenBy(e => Long(e, "id")).FirstOrDefault();
			var lottery = MasterRows("gacha_topics").Where(t => Long(t, "gacha_id") == Long(gacha, "id")).OrderBy(t => Long(t, "order_number")).ThenBy(t => Long(t, "id")).FirstOrDefault();
			return lottery != null && Master("units", Long(lottery, "unit_id")) != null ? lottery : null;
		}

		/// <summary>count draws of what Lottery gives (it must have found it): equipment, or units that are winners; the user's
		/// gacha row counting the draw, the draw missions, and the reply of a draw.</summary>
		Dictionary<string, object> Draw(User user, Dictionary<string, object> gacha, long count, Dictionary<string, object> ticket)
		{
			long gachaId = Long(gacha, "id");
			var lottery = Lottery(gacha);
			var units = new List<string>();
			var records = new List<string>();
			var equipments = Changes("user_equipments", "user_equipment_records");
			if (Long(gacha, "type") == GACHA_EQUIPMENT)
			{
				Give(user, REWARD_EQUIPMENT, Long(lottery, "id"), count, equipments, null);
			}
			else
			{
				for (long i = 0; i < count; i++)
				{
					var unit = AddUnit(user, Long(lottery, "unit_id"), records);
					units.Add(Row("user_units", unit));
					winners.Add(new Dictionary<string, object> { { "user_name", user.row["name"] }, { "base_unit_id", Long(Master("units", Long(unit, "unit_id")), "base_unit_id") }, { "gacha_id", gachaId } });
				}
			}
			CountMissions(user, MISSION_DRAW, gachaId, count);

			var userGacha = user.Rows("user_gachas").FirstOrDefault(g => Long(g, "gacha_id") == gachaId)
				?? Add(user, "user_gachas", new Dictionary<string, object> { { "user_id", user.id }, { "gacha_id", gachaId } });
			string counter = count == 1 ? "single_count" : "multiple_count";
			userGacha[counter] = Long(userGacha, counter) + 1;
			// the draws by their draw count, as DRDataUserGacha reads them
			var drew = userGacha.ContainsKey("drew") ? (Dictionary<string, long>)userGacha["drew"] : new Dictionary<string, long>();
			drew[count.ToString()] = (drew.ContainsKey(count.ToString()) ? drew[count.ToString()] : 0) + 1;
			userGacha["drew"] = drew;
			userGacha["params"] = JsonSerializer.Serialize(new Dictionary<string, object> { { "drew_serial_gacha_count_by_draw_count", drew } });

			var content = Success(Changed(equipments, new Dictionary<string, object> {
				{ "users", Row("users", user.row) }, { "user_units", units.ToArray() },
				{ "user_tickets", ticket == null ? null : Row("user_tickets", ticket) }, { "user_unit_records", records.ToArray() },
				{ "user_presents", new string[0] },
				{ "last_drew_free_gacha_at", user.row.ContainsKey("last_drew_free_gacha_at") ? ((DateTime)user.row["last_drew_free_gacha_at"]).ToString("yyyy-MM-dd HH:mm:ss") : null },
				{ "user_gachas", Row("user_gachas", userGacha) },
				{ "display_gachas_count", new[] { new Dictionary<string, object> { { "id", gachaId }, { "single_count", Long(userGacha, "single_count") }, { "multiple_count", Long(userGacha, "multiple_count") } } } } }));
			content["winner_users"] = winners.ToArray();
			return content;
		}
	}
}
