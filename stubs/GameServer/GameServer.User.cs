// Stands in for the game server's user routes: the name, comment, device information, stamina recovery, friend point charge
// and exchange, the fragment soul and ring exchanges and the review version, applied to the users row. Prices and rates come
// from the settings table (economy_stamina_recover_cost, friend_point_recovery_second, max_friend_point_charge,
// friend_point_exchange_rate, friend_point_exchange_gold_rate) and the exchange rewards' master rows, as the client shows them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		partial void RegisterUserRoutes()
		{
			On("put", "user", PutUser);
			On("put", "user/information", PutUserInformation);
			On("put", "user/comment", (user, request, ids) => { user.row["comment"] = Text(request, "comment"); return Success(null); });
			On("put", "user/stamina_recovered", RecoverStamina);
			On("put", "user/fragment_soul_amount", (user, request, ids) => Exchange(user, Number(request, "fragment_soul_exchange_reward_id"), "fragment_soul"));
			On("put", "user/ring_amount", (user, request, ids) => Exchange(user, Number(request, "ring_exchange_reward_id"), "ring"));
			On("put", "user/charged_friend_point", ChargeFriendPoints);
			On("put", "user/exchanged_friend_point", ExchangeFriendPoints);
			On("put", "user/user_review_version", (user, request, ids) => {
				user.row["user_review_version"] = AppVersion(user);
				return Success(new Dictionary<string, object> { { "user", Row("users", user.row) } });
			});
		}

		/// <summary>The name (WebApi.PutUser: the users row under "users").</summary>
		Dictionary<string, object> PutUser(User user, JsonElement request, string[] ids)
		{
			user.row["name"] = Text(request, "name");
			return Success(new Dictionary<string, object> { { "users", Row("users", user.row) } });
		}

		/// <summary>The client's version from its User-Agent, "GAME_NAME/VERSION (Android; os; device; DB1)".</summary>
		static string AppVersion(User user)
		{
			string product = user.agent.Split(' ')[0];
			return product.Substring(product.IndexOf('/') + 1);
		}

		/// <summary>The device information of the User-Agent: the app version and the platform (an EmptyResponse).</summary>
		Dictionary<string, object> PutUserInformation(User user, JsonElement request, string[] ids)
		{
			user.row["app_version"] = AppVersion(user);
			user.row["platform_type"] = user.agent.Contains("(Android;") ? "android" : "ios";
			return Success(null);
		}

		/// <summary>Full stamina for the stones that the settings name (WebApi.PutStaminaRecover).</summary>
		Dictionary<string, object> RecoverStamina(User user, JsonElement request, string[] ids)
		{
			string cost = Setting("economy_stamina_recover_cost");
			if (cost == null) return NotFound("setting economy_stamina_recover_cost");
			if (!Spend(user, "magic_stone_amount", long.Parse(cost))) return NotEnough("magic stones");
			user.row["stamina"] = Long(user.row, "max_stamina");
			user.row["stamina_recovered_at"] = ServerTime();
			var data = new Dictionary<string, object> { { "user", Row("users", user.row) } };
			Assists(user, data);
			return Success(data);
		}

		/// <summary>The friend points charged since the last charge, as the client counts them (DRDataEconomyManager.
		/// NowChargeFriendPoints): the maximum less one point for each friend_point_recovery_second still to go
		/// (WebApi.PutUserFriendPointCharge: the users row under "users").</summary>
		Dictionary<string, object> ChargeFriendPoints(User user, JsonElement request, string[] ids)
		{
			string seconds = Setting("friend_point_recovery_second"), max = Setting("max_friend_point_charge");
			if (seconds == null || max == null) return NotFound("setting friend_point_recovery_second or max_friend_point_charge");
			DateTime now = ServerTime();
			double left = ((DateTime)user.row["friend_point_complete_at"] - now).TotalSeconds;
			long charged = left <= 0 ? long.Parse(max) : (long)Math.Floor(long.Parse(max) - Math.Floor(left) / long.Parse(seconds));
			user.row["friend_point"] = Long(user.row, "friend_point") + charged;
			user.row["friend_point_complete_at"] = now.AddSeconds(long.Parse(max) * long.Parse(seconds));
			return Success(new Dictionary<string, object> { { "users", Row("users", user.row) } });
		}

		/// <summary>Friend points for gold at the settings' rates: friend_point_exchange_gold_rate gold for each full
		/// friend_point_exchange_rate points, as the exchange pop-up shows (WebApi.PutUserExchangeFriendPoint).</summary>
		Dictionary<string, object> ExchangeFriendPoints(User user, JsonElement request, string[] ids)
		{
			string rate = Setting("friend_point_exchange_rate"), goldRate = Setting("friend_point_exchange_gold_rate");
			if (rate == null || goldRate == null) return NotFound("setting friend_point_exchange_rate or friend_point_exchange_gold_rate");
			long points = Number(request, "friend_point");
			if (!Spend(user, "gold_amount", points / long.Parse(rate) * long.Parse(goldRate))) return NotEnough("gold");
			user.row["friend_point"] = Long(user.row, "friend_point") + points;
			return Success(new Dictionary<string, object> { { "users", Row("users", user.row) } });
		}

		/// <summary>Fragment souls or rings ("fragment_soul", "ring") for an exchange reward: its master row names the price and the
		/// reward set, whose rewards arrive as presents, and the user's exchange row counts it (WebApi.PutUserFragmentSoulAmount,
		/// PutUserRingAmount).</summary>
		Dictionary<string, object> Exchange(User user, long rewardId, string kind)
		{
			var reward = Master(kind + "_exchange_rewards", rewardId);
			if (reward == null) return NotFound(kind + " exchange reward " + rewardId);
			long price = Long(reward, "consume_" + kind);
			if (!Spend(user, kind + "_amount", price)) return NotEnough(kind);
			string table = "user_" + kind + "_exchange_rewards";
			var record = user.Rows(table).FirstOrDefault(r => Long(r, kind + "_exchange_reward_id") == rewardId)
				?? Add(user, table, new Dictionary<string, object> { { "user_id", user.id }, { kind + "_exchange_reward_id", rewardId } });
			record["exchange_count"] = Long(record, "exchange_count") + 1;
			record["total_consume_" + kind] = Long(record, "total_consume_" + kind) + price;
			record["exchanged_at"] = ServerTime();
			return Success(new Dictionary<string, object> {
				{ "user", Row("users", user.row) }, { "user_presents", AddPresents(user, Long(reward, "reward_set_id")) }, { table, new[] { Row(table, record) } } });
		}
	}
}
