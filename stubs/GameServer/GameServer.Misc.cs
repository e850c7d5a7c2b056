// Stands in for the game server's other routes: the title banners (an optional banners.csv of the master folder: url,
// resource_path), the secret questions (the settings' secret_question), the options, the account transfer and the sports day
// ranking. The state holds no sports day points, so every user stands at 0.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		partial void RegisterMiscRoutes()
		{
			On("get", "advertisements/banners", Banners);
			On("get", "unauthenticateds/secret_question", (user, request, ids) => {
				string questions = Setting("secret_question");
				return questions == null ? NotFound("setting secret_question") : Success(new Dictionary<string, object> { { "secret_question", questions } });
			});
			On("put", "user_options/{id}", PutOption);
			// WebApi.GetOptionCurrent: the option rows directly under "data"
			On("get", "user_options", (user, request, ids) => Success(user.Rows("user_options").Select(o => new Dictionary<string, object> {
				{ "id", Long(o, "id") }, { "user_id", Long(o, "user_id") }, { "option_id", Long(o, "option_id") }, { "value", Long(o, "value") } }).ToArray()));
			On("get", "user_transfer", GetTransfer);
			On("put", "user_transfer", PutTransfer);
			On("put", "user/shifted", Shift);
			On("post", "user_transfer/backup_support_mission_achieved", (user, request, ids) => { Transfer(user)["backup_support_mission_achieved"] = true; return Success(null); });
			On("get", "event_sports_day/event/{id}", SportsDayRanking, plain: true);
		}

		/// <summary>The banners of banners.csv; the title shows the advert when there is one (WebApi.GetAdvertisementBanner).</summary>
		Dictionary<string, object> Banners(User user, JsonElement request, string[] ids)
		{
			var banners = MasterRows("banners").Select(b => new Dictionary<string, object> { { "url", Value(b, "url") }, { "resource_path", Value(b, "resource_path") } }).ToArray();
			return Success(new Dictionary<string, object> { { "banner_data", banners }, { "show_ad", banners.Length > 0 } });
		}

		/// <summary>The value of the user's option of this option id (an EmptyResponse).</summary>
		Dictionary<string, object> PutOption(User user, JsonElement request, string[] ids)
		{
			var option = user.Rows("user_options").FirstOrDefault(o => Long(o, "option_id") == long.Parse(ids[0]));
			if (option == null) return NotFound("option " + ids[0]);
			option["value"] = Number(request, "value");
			return Success(null);
		}

		/// <summary>The user's user_transfers row; it also keeps the secret question, its answer and the backup mission.</summary>
		Dictionary<string, object> Transfer(User user)
		{
			return user.Rows("user_transfers").FirstOrDefault() ?? Add(user, "user_transfers", new Dictionary<string, object> { { "user_id", user.id } });
		}

		/// <summary>What the user registered for a transfer (WebApi.GetMigrateUserInfo).</summary>
		Dictionary<string, object> GetTransfer(User user, JsonElement request, string[] ids)
		{
			var transfer = Transfer(user);
			return Success(new Dictionary<string, object> { { "mail_address", Value(transfer, "email") }, { "secret_question", Value(transfer, "secret_question") },
				{ "backup_support_mission_achieved", Value(transfer, "backup_support_mission_achieved") ?? false } });
		}

		/// <summary>The mail address, password and secret question for a transfer (an EmptyResponse).</summary>
		Dictionary<string, object> PutTransfer(User user, JsonElement request, string[] ids)
		{
			var transfer = Transfer(user);
			transfer["email"] = Text(request, "mail_address");
			transfer["password"] = Text(request, "password");
			transfer["secret_question"] = Number(request, "secret_question");
			transfer["secret_question_value"] = Text(request, "secret_question_value");
			return Success(null);
		}

		/// <summary>The transfer: the account registered with this mail address and password goes to the device's uuid, whose next
		/// login is that account's (an EmptyResponse).</summary>
		Dictionary<string, object> Shift(User user, JsonElement request, string[] ids)
		{
			string mail = Text(request, "mail_address"), password = Text(request, "password"), uuid = Text(request, "uuid");
			var account = usersById.Values.FirstOrDefault(u => u.Rows("user_transfers").Any(t => mail != null && Equals(Value(t, "email"), mail) && Equals(Value(t, "password"), password)));
			if (account == null) return NotFound("transfer account " + mail);
			usersByUuid[uuid] = account;
			account.row["uuid"] = uuid;
			return Success(null);
		}

		/// <summary>The ranking of the user with this invite code, as plain JSON (WebApi.GetSportsDayRanking reads "event" and
		/// "user" from the top).</summary>
		Dictionary<string, object> SportsDayRanking(User user, JsonElement request, string[] ids)
		{
			var ranked = usersById.Values.FirstOrDefault(u => Equals(u.row["invite_code"], ids[0]));
			if (ranked == null) return NotFound("user of invite code " + ids[0]);
			return new Dictionary<string, object> { { "event", new Dictionary<string, object> { { "triathlon", 0 } } },
				{ "user", new Dictionary<string, object> { { "name", ranked.row["name"] }, { "point", 0 }, { "percentage", "0" }, { "border", null } } } };
		}
	}
}
