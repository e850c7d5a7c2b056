/*
 * Builds outgoing web API requests and decodes their responses for the game client. Each nested
 * template pairs a GetWWW, which assembles an endpoint and optional JSON body and hands them to
 * HttpRequest.Build or BuildForMaster, with a DeserializeJSON that turns the finished WWW back
 * into a typed HttpResponse through the shared BaseTemplate helpers. The static fields hold the
 * current API, resource and master base addresses, seeded from SysGame.Config and replaceable
 * through the Change methods. Retryable writes take their transaction_id from BaseTemplate, which
 * keeps it in player prefs so a retry resends the same ID. QuestResultBase instances must
 * serialize before their endpoint is formed, because the quest ID reaches the URL only through
 * that step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boomlagoon.JSON;
using WebApi;

/// <summary>
/// Carries no instance state: every member is static or a nested class, so the ScriptableObject
/// base adds nothing that the shown code relies on.
/// </summary>
public class WWWTemplete : ScriptableObject
{
	public static bool isLog = false;

	/// <summary>
	/// Takes the first SERVER entry only when the config exists and the array is non-empty,
	/// otherwise the built-in fallback. Static initializers run once, when the type is first
	/// touched, so a config loaded later is not picked up here; ChangeServer is the only way to
	/// move it afterwards.
	/// </summary>
	public static string url = (SysGame.Config != null && SysGame.Config.SERVER != null && 0 < SysGame.Config.SERVER.Length) ? SysGame.Config.SERVER[0] : "https://api-staging.game.example/";

	/// <summary>
	/// Resolved the same way as url but from RESOURCESERVER, with its own fallback that uses a
	/// plain http scheme.
	/// </summary>
	public static string resourceUrl = (SysGame.Config != null && SysGame.Config.RESOURCESERVER != null && 0 < SysGame.Config.RESOURCESERVER.Length) ? SysGame.Config.RESOURCESERVER[0] : "http://api-staging.game.example/";

	/// <summary>
	/// Resolved the same way as url but from MASTERSERVER.
	/// </summary>
	public static string masterUrl = (SysGame.Config != null && SysGame.Config.MASTERSERVER != null && 0 < SysGame.Config.MASTERSERVER.Length) ? SysGame.Config.MASTERSERVER[0] : "https://api-staging.game.example/";

	/// <summary>
	/// Builds a new list on every read, copying the configured array, so changing the returned list
	/// alters neither the config nor url. An empty list comes back when the config or its SERVER
	/// array is null.
	/// </summary>
	public static List<string> urlList
	{
		get { return (SysGame.Config != null && SysGame.Config.SERVER != null) ? new List<String>(SysGame.Config.SERVER) : new List<string>(); }
	}

	/// <summary>
	/// Fresh copy of RESOURCESERVER on each read, or an empty list when it is missing.
	/// </summary>
	public static List<string> resourceUrlList
	{
		get { return (SysGame.Config != null && SysGame.Config.RESOURCESERVER != null) ? new List<String>(SysGame.Config.RESOURCESERVER) : new List<string>(); }
	}

	/// <summary>
	/// Fresh copy of MASTERSERVER on each read, or an empty list when it is missing.
	/// </summary>
	public static List<string> masterUrlList
	{
		get { return (SysGame.Config != null && SysGame.Config.MASTERSERVER != null) ? new List<String>(SysGame.Config.MASTERSERVER) : new List<string>(); }
	}

	public static string ToHttps(string url)
	{
		return url.Replace("http://", "https://");
	}

	public static string ToHttp(string url)
	{
		return url;
	}

	/// <summary>
	/// Overwrites only the static field. urlList keeps reporting the configured list, so the two
	/// can disagree after this call.
	/// </summary>
	public static void ChangeServer(string url)
	{
		WWWTemplete.url = url;
	}

	/// <summary>
	/// Same as ChangeServer, for the resource address.
	/// </summary>
	public static void ChangeResourceServer(string url)
	{
		WWWTemplete.resourceUrl = url;
	}

	/// <summary>
	/// Same as ChangeServer, for the master-data address.
	/// </summary>
	public static void ChangeMasterServer(string url)
	{
		WWWTemplete.masterUrl = url;
	}

	public class AvailableServer : BaseTemplate
	{
		public WWW GetWWW()
		{
			// A signed GET with no body; the path sits under the unauthenticated group, so it can
			// be used before Login has set a session.
			return HttpRequest.Build(RequestMethod.@get, "unauthenticateds/endpoint_hosts", null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			// Uses the default crypted = true, so the body must be the encrypted envelope.
			return DeserializeJSON<GetAvailableServer>(www);
		}
	}

	public class GlobalIpAddress : BaseTemplate
	{
		public WWW GetWWW()
		{
			// Passes sign: false, unlike the other requests here that name the sign argument.
			return HttpRequest.Build(RequestMethod.@get, "client_informations/global_ip_address", null, sign: false);
		}

		/// <summary>
		/// Tries the plain envelope first. If that fails, it falls back to the encrypted envelope,
		/// so both server forms are accepted.
		/// </summary>
		public HttpResponse DeserializeJSON(WWW www)
		{
			HttpResponse response = null;
			try
			{
				// crypted: false reads "content" as a ready JSON object instead of decrypting it.
				response = DeserializeJSON<GetGlobalIpAddress>(www, crypted: false);
				// An ErrorResponse from the plain attempt can mean the server sent the encrypted
				// form, so the body is parsed a second time as encrypted.
				if (response is HttpResponse.ErrorResponse)
				{
					// A plain error envelope (e.g. maintenance) fails the encrypted parse too; it stays.
					HttpResponse cryptedResponse = DeserializeJSON<GetGlobalIpAddress>(www);
					// The encrypted result replaces the plain one only when it succeeds; otherwise
					// the first error is returned.
					if (!(cryptedResponse is HttpResponse.ErrorResponse))
					{
						response = cryptedResponse;
					}
				}
			}
			catch
			{
				// Reached only if the plain attempt throws rather than returning an ErrorResponse;
				// the encrypted parse then gives the result, error or not.
				response = DeserializeJSON<GetGlobalIpAddress>(www);
			}
			return response;
		}
	}

	public class Login : BaseTemplate
	{
		public WWW GetWWW(string uuid, string device_id, string ip_address)
		{
			// The uuid, device_id and ip_address values go into the JSON body as given, with no
			// checks.
			var endPoint = "login";
			var method = RequestMethod.post;
			var json = new JSONObject();
			json.Add("uuid", uuid);
			json.Add("device_id", device_id);
			json.Add("ip_address", ip_address);
			return HttpRequest.Build(method, endPoint, json, null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			// The second argument is crypted, so the login response must arrive encrypted.
			var response = DeserializeJSON<PostLogin>(www, true);
			// Only a successful PostLogin stores its ssid. An EmptyResponse or ErrorResponse
			// leaves the earlier HttpRequest.SessionID as it was.
			if (response is PostLogin)
			{
				HttpRequest.SessionID = (response as PostLogin).ssid;
			}
			return response;
		}
	}

	public class GetAdvertisement : BaseTemplate
	{
		public WWW GetWWW()
		{
			// A signed GET with no body that returns the banner list.
			return HttpRequest.Build(RequestMethod.@get, "advertisements/banners", null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<GetAdvertisementBanner>(www, true);
		}
	}

	public class GetSecretQuestion : BaseTemplate
	{
		public WWW GetWWW()
		{
			// Another signed call under the unauthenticated path group; the body is empty.
			return HttpRequest.Build(RequestMethod.@get, "unauthenticateds/secret_question", null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<WebApi.GetSecretQuestion>(www, true);
		}
	}

	public class Tutorial : BaseTemplate
	{
		/// <summary>
		/// Sends the tutorial step together with the gold amount in one PUT; the server result is
		/// parsed as PutTutorial.
		/// </summary>
		public WWW GetWWW(int progress, int gold_amount)
		{
			var endPoint = "tutorial/progress";
			var method = RequestMethod.put;
			var json = new JSONObject();
			json.Add("progress", progress);
			json.Add("gold_amount", gold_amount);
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutTutorial>(www, true);
		}
	}

	public class TutorialInitialUnit : BaseTemplate
	{
		/// <summary>
		/// Shares the tutorial/progress endpoint and PutTutorial result with Tutorial, but sends
		/// initial_unit_group in place of gold_amount.
		/// </summary>
		public WWW GetWWW(long initial_unit_group, int progress)
		{
			var endPoint = "tutorial/progress";
			var method = RequestMethod.put;
			var json = new JSONObject();
			json.Add("progress", progress);
			json.Add("initial_unit_group", initial_unit_group);
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutTutorial>(www, true);
		}
	}

	public class TutorialGacha : BaseTemplate
	{
		public WWW GetWWW(long gacha_id, int gold_amount, bool isRetry = false)
		{
			// The gacha ID goes into the path, e.g. 12 gives "tutorial/gachas/12/user_units".
			var endPoint = string.Format("tutorial/gachas/{0}/user_units", gacha_id);
			var method = RequestMethod.post;
			var json = new JSONObject();
			json.Add("gold_amount", gold_amount);
			// With isRetry false a new ID is created and stored; with true the stored one is sent
			// again, so the server can match the repeat to the first attempt.
			json.Add("transaction_id", GetTransactionID(isRetry));
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PostTutorialGacha>(www, true);
		}
	}

	public class MasterTableUpdate : BaseTemplate
	{
		public WWW GetWWW()
		{
			// Asks only for the data version. The tables themselves come from GetMasterTable.
			return HttpRequest.Build(RequestMethod.@get, "masters/data_version", null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<GetMasterTableUpdate>(www, true);
		}
	}

	public class GetMasterTable : BaseTemplate
	{
		public WWW GetWWW(string tb, string last_updated_at, string app_version)
		{
			// The placeholders take tb, then app_version, then last_updated_at, which differs from
			// the parameter order, e.g. tb "units" and app_version "2" give
			// "masters?tb=units&version=2&last_updated_at=…". The values go into the query string
			// as given, with no URL escaping.
			var endPoint = string.Format("masters?tb={0}&version={1}&last_updated_at={2}", tb, app_version, last_updated_at);
			var method = RequestMethod.@get;
			// Goes through BuildForMaster rather than Build, and carries no body.
			return HttpRequest.BuildForMaster(method, endPoint);
		}

		public HttpResponse DeserializeJSON(byte[] bytes, string text, Dictionary<string, string> responseHeaders)
		{
			return DeserializeJSON<WebApi.GetMasterTable>(bytes, text, responseHeaders, true);
		}
	}

	public class PutUser : BaseTemplate
	{
		public WWW GetWWW(string name)
		{
			var endPoint = "user";
			var method = RequestMethod.put;
			var json = new JSONObject();
			// The name goes into the body as given; no length or content check happens on the
			// client.
			json.Add("name", name);
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<WebApi.PutUser>(www, true);
		}
	}

	public class GetUser : BaseTemplate
	{
		public WWW GetWWW()
		{
			// A signed GET with no body for the player's own user record.
			return HttpRequest.Build(RequestMethod.@get, "user", null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<WebApi.GetUser>(www, true);
		}
	}

	public class PutUserInformation : BaseTemplate
	{
		public WWW GetWWW()
		{
			// A signed PUT with no body. Success is read as EmptyResponse, so no data is expected
			// back.
			return HttpRequest.Build(RequestMethod.put, "user/information", null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<HttpResponse.EmptyResponse>(www, true);
		}
	}

	public class UserComment : BaseTemplate
	{
		public WWW GetWWW(string comment)
		{
			var endPoint = "user/comment";
			var method = RequestMethod.put;
			var json = new JSONObject();
			// The comment string goes into the body as given.
			json.Add("comment", comment);
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<HttpResponse>(www, true);
		}
	}

	public class UserStaminaRecover : BaseTemplate
	{
		public WWW GetWWW(bool isRetry = false)
		{
			var endPoint = "user/stamina_recovered";
			var method = RequestMethod.put;
			var json = new JSONObject();
			// The transaction ID is the whole body. Pass isRetry true only when resending this
			// same recovery.
			json.Add("transaction_id", GetTransactionID(isRetry));
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutStaminaRecover>(www, true);
		}
	}

	public class UserFragmentSoulAmount : BaseTemplate
	{
		public WWW GetWWW(long fragment_soul_exchange_reward_id, bool isRetry = false)
		{
			var endPoint = "user/fragment_soul_amount";
			var method = RequestMethod.put;
			var json = new JSONObject();
			// Sends the exchange reward choice with a transaction ID, so a resent exchange can be
			// matched to the first attempt.
			json.Add("fragment_soul_exchange_reward_id", fragment_soul_exchange_reward_id);
			json.Add("transaction_id", GetTransactionID(isRetry));
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutUserFragmentSoulAmount>(www, true);
		}
	}

	public class UserRingAmount : BaseTemplate
	{
		public WWW GetWWW(long fragment_soul_exchange_reward_id, bool isRetry = false)
		{
			var endPoint = "user/ring_amount";
			var method = RequestMethod.put;
			var json = new JSONObject();
			// The value passed as fragment_soul_exchange_reward_id is sent under the
			// ring_exchange_reward_id key.
			json.Add("ring_exchange_reward_id", fragment_soul_exchange_reward_id);
			json.Add("transaction_id", GetTransactionID(isRetry));
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutUserRingAmount>(www, true);
		}
	}

	public class UserFriendPointCharge : BaseTemplate
	{
		public WWW GetWWW()
		{
			// A signed PUT with no body.
			return HttpRequest.Build(RequestMethod.put, "user/charged_friend_point", null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutUserFriendPointCharge>(www, true);
		}
	}

	public class UserExchangeFriendPoint : BaseTemplate
	{
		public WWW GetWWW(int friendPoint, bool isRetry)
		{
			var endPoint = "user/exchanged_friend_point";
			var method = RequestMethod.put;
			var json = new JSONObject();
			// The amount to exchange and a transaction ID travel together, so a retried exchange
			// carries the first attempt's ID.
			json.Add("friend_point", friendPoint);
			json.Add("transaction_id", GetTransactionID(isRetry));
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutUserExchangeFriendPoint>(www, true);
		}
	}

	public class PutUserReview : BaseTemplate
	{
		public WWW GetWWW()
		{
			// A signed PUT with no body, parsed as WebApi.PutUserReview.
			return HttpRequest.Build(RequestMethod.put, "user/user_review_version", null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<WebApi.PutUserReview>(www, true);
		}
	}

	public class UserSearchBasedOnInviteCode : BaseTemplate
	{
		public WWW GetWWW(string invite_code)
		{
			// The invite code is written into the path unescaped, so characters such as '/' or '?'
			// would change the URL it targets.
			string endPoint = string.Format("user_searches/{0}/by_invite_code", invite_code);
			var method = RequestMethod.@get;
			return HttpRequest.Build(method, endPoint, null, null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<GetUserSearchBasedOnInviteCode>(www, true);
		}
	}

	public class UserFriendsDelete : BaseTemplate
	{
		public WWW GetWWW(long user_id)
		{
			// DELETE with the friend's user ID in the path and no body.
			string endPoint = string.Format("user_friends/{0}", user_id);
			var method = RequestMethod.delete;
			return HttpRequest.Build(method, endPoint, null, null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<DeleteFriend>(www, true);
		}
	}

	public class UserFriendsRequests : BaseTemplate
	{
		public WWW GetWWW(long userid)
		{
			var json = new JSONObject();
			json.Add("id", userid);
			// Calls the three-argument form of Build with sign named, posting only the target
			// user's id.
			return HttpRequest.Build(RequestMethod.post, "user_friend_requests", json, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PostUserFriendsRequests>(www, true);
		}
	}

	public class UserFriendsRequestCancel : BaseTemplate
	{
		public WWW GetWWW(long id)
		{
			// Cancel, accept and reject all PUT to user_friend_requests/{id}/ followed by the
			// action name, with no body.
			string endPoint = string.Format("user_friend_requests/{0}/cancel", id);
			var method = RequestMethod.put;
			return HttpRequest.Build(method, endPoint, null, null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutFriendRequestCancel>(www, true);
		}
	}

	public class UserFriendsRequestAccept : BaseTemplate
	{
		public WWW GetWWW(long id)
		{
			// Same pattern as cancel, ending in "/accept".
			string endPoint = string.Format("user_friend_requests/{0}/accept", id);
			var method = RequestMethod.put;
			return HttpRequest.Build(method, endPoint, null, null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutFriendRequestAccept>(www, true);
		}
	}

	public class UserFriendsRequestReject : BaseTemplate
	{
		public WWW GetWWW(long id)
		{
			// Same pattern as cancel, ending in "/reject".
			string endPoint = string.Format("user_friend_requests/{0}/reject", id);
			var method = RequestMethod.put;
			return HttpRequest.Build(method, endPoint, null, null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutFriendRequestReject>(www, true);
		}
	}

	public class UserFriendsFavorite : BaseTemplate
	{
		public WWW GetWWW(long id, bool favorite)
		{
			string endPoint = string.Format("user_friends/{0}/favorite", id);
			var method = RequestMethod.put;
			var json = new JSONObject();
			// Sends favorite as a JSON boolean; UnitFavorite sends an int for its favorite flag.
			json.Add("favorite", favorite);
			return HttpRequest.Build(method, endPoint, json, null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutFriendsFavorite>(www, true);
		}
	}

	public class UserFriendsYells : BaseTemplate
	{
		public WWW GetWWW(long userid, bool isRetry)
		{
			string endPoint = string.Format("user_friends/{0}/yell", userid);
			var method = RequestMethod.post;
			var json = new JSONObject();
			// The user ID appears both in the path and in the body's id field.
			json.Add("id", userid);
			json.Add("transaction_id", GetTransactionID(isRetry));
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PostUserFriendsYells>(www, true);
		}
	}

	public class UserPresentsList : BaseTemplate
	{
		public WWW GetWWW()
		{
			// A signed GET with no body for the pending presents.
			return HttpRequest.Build(RequestMethod.@get, "user_presents", null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<GetUserPresentsList>(www, true);
		}
	}

	public class UserPresentReceived : BaseTemplate
	{
		public WWW GetWWW(List<long> ids)
		{
			var json = new JSONObject();
			var value = new JSONArray();
			// Each ID becomes one array element in order. An empty list sends "ids": [], and a
			// null list throws before any request is built.
			for (int i = 0; i < ids.Count; i++)
			{
				value.Add(ids[i]);
			}
			json.Add("ids", value);
			return HttpRequest.Build(RequestMethod.put, "user_presents/received", json, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutUserPresentReceived>(www, true);
		}
	}

	public class QuestPrepare : BaseTemplate
	{
		public WWW GetWWW(long assist_user_id, long assist_user_unit_id, long assist_base_unit_id, long quest_id, long user_party_id, Dictionary<long, int> formationItems, long special_sally_id, string quest_key, bool request_sub_quest)
		{
			string endPoint = string.Format("quests/{0}/user_quests", quest_id);
			var method = RequestMethod.post;
			var json = new JSONObject();
			json.Add("assist_user_id", assist_user_id);
			json.Add("assist_user_unit_id", assist_user_unit_id);			//AssistUserUnit の primary key
			json.Add("assist_base_unit_id", assist_base_unit_id);			//AssistBaseUnit の primary key
			json.Add("user_party_id", user_party_id);
			json.Add("quest_key", quest_key);
			var battleItems = new JSONArray();
			// Each entry becomes one object with id and amount written as strings, e.g. {101: 2}
			// gives {"id":"101","amount":"2"}. Dictionary order decides array order, and an empty
			// dictionary sends an empty array.
			foreach (var kv in formationItems)
			{
				JSONObject jsonDict = new JSONObject();
				jsonDict.Add("id", kv.Key.ToString());
				jsonDict.Add("amount", kv.Value.ToString());
				battleItems.Add(jsonDict);
			}
			json.Add("battle_items", battleItems);	    //戦闘アイテム
			// Zero stands for no special sally, so the key is left out of the body altogether.
			if (special_sally_id != 0)
			{
				json.Add("special_sally_id", special_sally_id);	//救援の id
			}

			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PostQuestPrepare>(www, true);
		}

	}


	public class QuestRouteMaster : BaseTemplate
	{
		public WWW GetWWW(long quest_route_id)
		{
			// A signed GET with no body, keyed by the route ID in the path.
			String endPoint = String.Format("quest_routes/{0}/master_data", quest_route_id);
			var method = RequestMethod.@get;
			return HttpRequest.Build(method, endPoint, null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<GetQuestRouteMaster>(www, true);
		}
	}


	public class QuestContinue : BaseTemplate
	{
		public WWW GetWWW(long quest_id, string quest_key, int consume_magic_stone_amount, bool isRetry = false)
		{
			var endPoint = string.Format("quests/{0}/user_quests/continued", quest_id);
			var method = RequestMethod.put;
			var json = new JSONObject();
			// quest_id goes both into the path and into the body.
			json.Add("quest_id", quest_id);
			json.Add("quest_key", quest_key);
			json.Add("consume_magic_stone_amount", consume_magic_stone_amount);
			// The magic stone amount travels with a transaction ID, so a retried continue can be
			// matched to the first attempt.
			json.Add("transaction_id", GetTransactionID(isRetry));
			return HttpRequest.Build(method, endPoint, json, null);
		}
		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutQuestContinue>(www, true);
		}
	}

	/// <summary>
	/// Shares one body format across quest endpoints. A subclass supplies only the endpoint and
	/// HTTP method, and T is the response type that DeserializeJSON parses into.
	/// </summary>
	public abstract class QuestResultBase<T> : BaseTemplate where T : WebApi.HttpResponse
	{
		/// <summary>
		/// Set only by SerializeJson and read by the subclasses' GetEndPoint. Until SerializeJson
		/// runs it holds 0, so the path becomes e.g. "quests/0/user_quests".
		/// </summary>
		protected long quest_id;

		public abstract string GetEndPoint();
		public abstract RequestMethod GetMethod();

		/// <summary>
		/// Every list and array argument must be non-null, since each is walked without a check; an
		/// empty one becomes an empty JSON array. The quest ID is stored on the instance, not
		/// written into the body.
		/// </summary>
		public virtual JSONObject SerializeJson(long quest_id, int gold_amount, long? clear_record, List<long> dropped_wave_enemy_ids, List<long> dropped_equipment_wave_enemy_ids, List<long> dropped_item_wave_enemy_ids, long[] achievementIds, int cleared, long user_quest_history_id, List<Dictionary<string, System.Object>> useBattleItems, JSONObject actionlog = null, bool isRetry = false)
		{
			this.quest_id = quest_id;
			var json = new JSONObject();
			json.Add("gold_amount", gold_amount);
			// clear_time is sent only when a record exists; a null leaves the key out rather than
			// sending null.
			if (null != clear_record)
			{
				json.Add("clear_time", clear_record.Value);
			}
			var achievementIdArray = new JSONArray();
			// A null achievementIds throws here, so callers need an empty array for none.
			foreach (var ids in achievementIds)
			{
				achievementIdArray.Add(ids);
			}
			json.Add("achievement_ids", achievementIdArray);

			json.Add("cleared", cleared);

			var dropped_wave_enemy_ids_array = new JSONArray();
			for (int i = 0; i < dropped_wave_enemy_ids.Count; i++)
			{
				dropped_wave_enemy_ids_array.Add(dropped_wave_enemy_ids[i]);
			}
			json.Add("dropped_wave_enemy_ids", dropped_wave_enemy_ids_array);

			var dropped_equipment_enemy_ids_array = new JSONArray();
			for (int i = 0; i < dropped_equipment_wave_enemy_ids.Count; i++)
			{
				dropped_equipment_enemy_ids_array.Add(dropped_equipment_wave_enemy_ids[i]);
			}
			json.Add("dropped_equipment_wave_enemy_ids", dropped_equipment_enemy_ids_array);

			var dropped_item_enemy_ids_array = new JSONArray();
			for (int i = 0; i < dropped_item_wave_enemy_ids.Count; i++)
			{
				dropped_item_enemy_ids_array.Add(dropped_item_wave_enemy_ids[i]);
			}
			json.Add("dropped_item_wave_enemy_ids", dropped_item_enemy_ids_array);

			var battle_items_array = new JSONArray();
			for (int i = 0; i < useBattleItems.Count; i++)
			{
				// Null entries in useBattleItems are skipped instead of failing the whole body.
				if (useBattleItems[i] != null)
				{
					JSONObject battleItemDict = new JSONObject();
					// These are unboxing casts, so "id" must hold a boxed long and "amount" a
					// boxed int. A boxed int under "id" throws InvalidCastException, and a missing
					// key throws KeyNotFoundException.
					battleItemDict.Add("id", (long)useBattleItems[i]["id"]);
					battleItemDict.Add("amount", (int)useBattleItems[i]["amount"]);
					battle_items_array.Add(battleItemDict);
				}
			}
			json.Add("battle_items", battle_items_array);
			json.Add("user_quest_history_id", user_quest_history_id);

			// The action log is nested under the "option" key, and only when one is given.
			if (null != actionlog)
			{
				json.Add("option", actionlog);
			}

			// Added last, so a retry must pass isRetry true to reuse the ID stored by the first
			// attempt.
			json.Add("transaction_id", GetTransactionID(isRetry));
			return json;
		}

		/// <summary>
		/// Sends a body built earlier by SerializeJson. The endpoint uses whatever quest_id that
		/// call stored on this same instance, so serializing on one instance and sending from
		/// another gives a path with the wrong ID.
		/// </summary>
		public virtual WWW GetWWW(JSONObject jsonObject)
		{
			return HttpRequest.Build(GetMethod(), GetEndPoint(), jsonObject, null);
		}

		public virtual WWW GetWWW(long quest_id,
								  int gold_amount,
								  long? clear_record,
								  List<long> dropped_wave_enemy_ids,
								  List<long> dropped_equipment_wave_enemy_ids,
								  List<long> dropped_item_wave_enemy_ids,
								  long[] achievement_ids, int cleared,
								  long user_quest_history_id,
								  List<Dictionary<string, System.Object>> useBattleItems,
								  JSONObject actionlog = null, bool isRetry = false)
		{
			// Serializing first also sets quest_id, which GetEndPoint reads on the next line;
			// swapping the two lines would build the path before the ID is known.
			var json = SerializeJson(quest_id, gold_amount, clear_record, dropped_wave_enemy_ids, dropped_equipment_wave_enemy_ids, dropped_item_wave_enemy_ids, achievement_ids, cleared, user_quest_history_id, useBattleItems, actionlog, isRetry);
			return HttpRequest.Build(GetMethod(), GetEndPoint(), json, null);
		}

		/// <summary>
		/// T picks the concrete response type, e.g. PutQuestResult for QuestResult.
		/// </summary>
		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<T>(www, true);
		}

	}

	public class QuestResult : QuestResultBase<PutQuestResult>
	{
		public override string GetEndPoint()
		{
			// With quest_id 55 this gives "quests/55/user_quests", sent as a PUT.
			return string.Format("quests/{0}/user_quests", quest_id);
		}

		public override RequestMethod GetMethod()
		{
			return RequestMethod.put;
		}
	}

	public class QuestPartyPossession : QuestResultBase<PostQuestPartyPossession>
	{
		public override string GetEndPoint()
		{
			// Same body as QuestResult, posted to the party-possession path under the same quest.
			return string.Format("quests/{0}/user_quests/user_party_possessions", quest_id);
		}

		public override RequestMethod GetMethod()
		{
			return RequestMethod.post;
		}
	}

	public class UserPartyPossession : BaseTemplate
	{
		public WWW GetWWW(long user_party_id, int force_feedback, bool isRetry)
		{
			string endPoint = string.Format("user_parties/{0}/user_party_possessions", user_party_id);
			var method = RequestMethod.put;
			var json = new JSONObject();
			// force_feedback is sent as an int, together with a transaction ID for retries.
			json.Add("force_feedback", force_feedback);
			json.Add("transaction_id", GetTransactionID(isRetry));
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutUserPartyPossession>(www, true);
		}
	}

	public class TreasureComplete : BaseTemplate
	{
		public WWW GetWWW(long treasure_group_id)
		{
			string endPoint = string.Format("user_treasure_groups/{0}/completed", treasure_group_id);
			var method = RequestMethod.put;
			// A PUT with no body; the group ID in the path is the only input.
			return HttpRequest.Build(method, endPoint, null, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutTreasureCompleted>(www, true);
		}
	}

	public class UserMission : BaseTemplate
	{
		public WWW GetWWW()
		{
			// A signed GET with no body for the mission list.
			return HttpRequest.Build(RequestMethod.@get, "user_missions", null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<GetUserMission>(www, true);
		}
	}

	public class Enhance : BaseTemplate
	{
		public WWW GetWWW(long id, List<long> element_user_unit_id, bool isRetry = false)
		{
			string endPoint = string.Format("user_units/{0}/grown", id);
			var method = RequestMethod.put;
			var json = new JSONObject();
			// id is in the path and again in the body. LimitBreak and OverMaxLevel send it only in
			// the path.
			json.Add("id", id);
			var elementid = new JSONArray();
			// Material unit IDs are copied in list order; an empty list sends an empty array.
			for (int i = 0; i < element_user_unit_id.Count; i++)
			{
				elementid.Add(element_user_unit_id[i]);
			}
			json.Add("element_user_unit_id", elementid);
			json.Add("transaction_id", GetTransactionID(isRetry));
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutEnhance>(www, true);
		}
	}

	public class Evolution : BaseTemplate
	{
		public WWW GetWWW(long id, long evolution_pattern_id, List<long> element_user_unit_id, bool isRetry = false)
		{
			string endPoint = string.Format("user_units/{0}/evolved", id);
			var method = RequestMethod.put;
			var json = new JSONObject();
			json.Add("id", id);
			// Adds the chosen evolution pattern next to the same material list shape that Enhance
			// uses.
			json.Add("evolution_pattern_id", evolution_pattern_id);
			var elementid = new JSONArray();
			for (int i = 0; i < element_user_unit_id.Count; i++)
			{
				elementid.Add(element_user_unit_id[i]);
			}
			json.Add("element_user_unit_id", elementid);
			json.Add("transaction_id", GetTransactionID(isRetry));
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutEvolution>(www, true);
		}
	}

	public class LimitBreak : BaseTemplate
	{
		public WWW GetWWW(long id, List<long> element_user_unit_id, bool isRetry = false)
		{
			string endPoint = string.Format("user_units/{0}/limit_break", id);
			var method = RequestMethod.put;
			var json = new JSONObject();
			var elementid = new JSONArray();
			for (int i = 0; i < element_user_unit_id.Count; i++)
			{
				elementid.Add(element_user_unit_id[i]);
			}
			// Sends only the materials and a transaction ID; the target unit is named by the path
			// alone.
			json.Add("element_user_unit_id", elementid);
			json.Add("transaction_id", GetTransactionID(isRetry));
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutLimitBreak>(www, true);
		}
	}

	public class OverMaxLevel : BaseTemplate
	{
		public WWW GetWWW(long id, List<long> element_user_unit_id, bool isRetry = false)
		{
			string endPoint = string.Format("user_units/{0}/extend", id);
			var method = RequestMethod.put;
			var json = new JSONObject();
			var elementid = new JSONArray();
			for (int i = 0; i < element_user_unit_id.Count; i++)
			{
				elementid.Add(element_user_unit_id[i]);
			}
			// Same body shape as LimitBreak, aimed at the extend path.
			json.Add("element_user_unit_id", elementid);
			json.Add("transaction_id", GetTransactionID(isRetry));
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutOverMaxLevel>(www, true);
		}
	}

	public class Equipment : BaseTemplate
	{
		public WWW GetWWW(long user_unit_id, long? user_equipment_id, bool is_delete_user_equipment = true)
		{
			string endPoint = string.Format("user_units/{0}/equipment", user_unit_id);
			var method = RequestMethod.put;
			var json = new JSONObject();
			// A null equipment ID leaves the key out entirely; is_delete_user_equipment is still
			// sent.
			if (user_equipment_id != null)
			{
				json.Add("user_equipment_id", user_equipment_id != null ? (JSONValue)user_equipment_id.Value : null);
			}
			json.Add("is_delete_user_equipment", is_delete_user_equipment);
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutEquipment>(www, true);
		}
	}

	public class UserParty : BaseTemplate
	{
		/// <summary>
		/// Describes one party to save: its ID, member unit IDs in order, and support slot
		/// placements.
		/// </summary>
		public class User_parties
		{
			public long user_party_id;
			public List<long> user_unit_ids = new List<long>();
			public List<DRConstant.SupportSlot> user_support_slot_units = new List<DRConstant.SupportSlot>();		//サポートスロット
		}

		/// <summary>
		/// Parties build up through Set_User_parties and are never cleared, so reusing one instance
		/// for a second save sends the earlier parties as well.
		/// </summary>
		private List<User_parties> user_partiesList = new List<User_parties>();

		/// <summary>
		/// Append order becomes the order of the user_parties array.
		/// </summary>
		public void Set_User_parties(User_parties user_parties)
		{
			this.user_partiesList.Add(user_parties);
		}

		public WWW GetWWW(long set_party_id)
		{
			string endPoint = "user_party_units";
			var method = RequestMethod.put;
			var json = new JSONObject();
			var userPartiesArray = new JSONArray();
			for (int i = 0; i < this.user_partiesList.Count; i++)
			{
				var jsonUser_parties = new JSONObject();

				JSONArray userUnitIdArray = new JSONArray();		//所持ユニットID
				JSONArray userSupportSlotUnit = new JSONArray();	//所持サポートスロットユニットID

				//ユニット情報
				for (int j = 0; j < this.user_partiesList[i].user_unit_ids.Count; j++)
				{
					userUnitIdArray.Add(this.user_partiesList[i].user_unit_ids[j]);
				}

				//サポートスロット
				for (int j = 0; j < this.user_partiesList[i].user_support_slot_units.Count; j++)
				{
					var jsonSupportSlotUnit = new JSONObject();
					// Each slot is written with its row and column numbers, then the unit in it.
					jsonSupportSlotUnit.Add("slot_row_number", this.user_partiesList[i].user_support_slot_units[j].SlotRowNumber);

					jsonSupportSlotUnit.Add("slot_column_number", this.user_partiesList[i].user_support_slot_units[j].SlotColumnNumber);

					// An empty slot is sent as an explicit JSON null for user_unit_id rather than
					// being left out, so the server still gets that slot's position.
					if (this.user_partiesList[i].user_support_slot_units[j].PlayerUnitInstance == null)
					{
						jsonSupportSlotUnit.Add("user_unit_id", new JSONValue(JSONValueType.Null));
					}
					else
					{
						jsonSupportSlotUnit.Add("user_unit_id", this.user_partiesList[i].user_support_slot_units[j].PlayerUnitInstance.ID);
					}

					userSupportSlotUnit.Add(jsonSupportSlotUnit);
				}

				jsonUser_parties.Add("user_party_id", this.user_partiesList[i].user_party_id);
				jsonUser_parties.Add("user_unit_ids", userUnitIdArray);
				jsonUser_parties.Add("user_support_slot_units", userSupportSlotUnit);

				userPartiesArray.Add(jsonUser_parties);
			}

			json.Add("user_parties", userPartiesArray);
			// set_party_id goes at the top level, beside the full list of parties.
			json.Add("set_party_id", set_party_id);

			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutUserParty>(www, true);
		}
	}

	public class UserPartyFeedback : BaseTemplate
	{
		public WWW GetWWW(long user_party_id)
		{
			string endPoint = "user_parties/feedback_scheduled_time";
			var method = RequestMethod.post;
			var json = new JSONObject();
			// Posts only the party ID; the response type is PostUserPartyFeedback.
			json.Add("user_party_id", user_party_id);
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PostUserPartyFeedback>(www, true);
		}
	}

	public class UnitFavorite : BaseTemplate
	{
		public WWW GetWWW(long id, int favorite)
		{
			string endPoint = string.Format("user_units/{0}/favorite", id);
			var method = RequestMethod.put;
			var json = new JSONObject();
			// favorite is sent as an int here, while UserFriendsFavorite sends a boolean.
			json.Add("favorite", favorite);
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutFavorite>(www, true);
		}
	}

	public class UnitSale : BaseTemplate
	{
		public WWW GetWWW(List<long> user_unit_ids)
		{
			string endPoint = "user_units";
			// A DELETE that carries a JSON body listing the units to sell.
			var method = RequestMethod.delete;
			var json = new JSONObject();
			var user_unit_ids_array = new JSONArray();

			// Unit IDs keep list order; a null list throws before the request is built.
			for (int i = 0; i < user_unit_ids.Count; i++)
			{
				user_unit_ids_array.Add(user_unit_ids[i]);
			}

			json.Add("user_unit_ids", user_unit_ids_array);
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<DeleteSale>(www, true);
		}
	}

	public class InviteRegistration : BaseTemplate
	{
		public WWW GetWWW(string invite_code)
		{
			string endPoint = "user_invites";
			var method = RequestMethod.post;
			var json = new JSONObject();
			// The invite code goes into the body as given.
			json.Add("invite_code", invite_code);
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PostInviteRegistration>(www, true);
		}
	}

	public class MagicStonePaymentBegin : BaseTemplate
	{
		public WWW GetWWW(long id)
		{
			string endPoint = "shop/purchases/magic_stone/draft";
			var method = RequestMethod.post;
			var json = new JSONObject();
			// Posts the product id to start a draft purchase; MagicStonePaymentStateUpdate and
			// MagicStonePaymentComplete then address that purchase by the id they are given.
			json.Add("id", id);
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PostMagicStonePaymentBegin>(www, true);
		}
	}

	public class MagicStonePaymentStateUpdate : BaseTemplate
	{
		public WWW GetWWW(long id, int status)
		{
			string endPoint = "shop/purchases/magic_stone/draft/";
			var method = RequestMethod.put;
			var json = new JSONObject();
			json.Add("status", status);
			// The id is appended to a path that already ends in '/', e.g. 42 gives
			// "shop/purchases/magic_stone/draft/42".
			return HttpRequest.Build(method, endPoint + id, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutMagicStonePaymentStateUpdate>(www, true);
		}
	}

	public class MagicStonePaymentComplete : BaseTemplate
	{
		const string endPoint = "shop/purchases/magic_stone/";
		public WWW GetWWW(long id, string itunes_receipt_data = "", string itunes_product_id = "", string android_purchase_data = "", string android_data_signature = "", string android_product_id = "")
		{
			var method = RequestMethod.put;
			var json = new JSONObject();
			// The payment block depends on the platform the app runs on. On iOS only the itunes
			// arguments are sent, on Android only the android ones, and on any other platform the
			// body is an empty object with every argument ignored.
			if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
			{
				var paymentInfo = new JSONObject();
				paymentInfo.Add("itunes_receipt_data", itunes_receipt_data);
				paymentInfo.Add("itunes_product_id", itunes_product_id);
				json.Add("payment", paymentInfo);
			}
			else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
			{
				var paymentInfo = new JSONObject();
				paymentInfo.Add("android_purchase_data", android_purchase_data);
				paymentInfo.Add("android_data_signature", android_data_signature);
				paymentInfo.Add("android_product_id", android_product_id);
				json.Add("payment", paymentInfo);
			}
			// The id is appended to the constant path, e.g. 42 gives
			// "shop/purchases/magic_stone/42".
			return HttpRequest.Build(method, endPoint + id, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutMagicStonePaymentComplete>(www, true);
		}
	}

	public class ShopBegin : BaseTemplate
	{
		const string endPoint = "shop/exchanges/";
		public WWW GetWWW(long id, int amount)
		{
			var method = RequestMethod.post;
			var json = new JSONObject();
			json.Add("amount", amount);
			// The id is appended to the path, e.g. 7 gives "shop/exchanges/7", with the amount in
			// the body.
			return HttpRequest.Build(method, endPoint + id, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PostShopExchangeBegin>(www, true);
		}
	}

	public class ShopComplete : BaseTemplate
	{
		public WWW GetWWW(long id)
		{
			// Same path as ShopBegin, but sent as a PUT with the id repeated in the body.
			string endPoint = string.Format("shop/exchanges/{0}", id);
			var method = RequestMethod.put;
			var json = new JSONObject();
			json.Add("id", id);
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutShopExchangeComplete>(www, true);
		}
	}

	public class GachaFreeResult : BaseTemplate
	{
		public WWW GetWWW(long gacha_id, int draw_count, int time_service = 0, bool isRetry = false)
		{
			var endPoint = string.Format("gachas/{0}/user_units", gacha_id);
			var method = RequestMethod.post;
			var json = new JSONObject();
			json.Add("draw_count", draw_count);
			// Zero means no time service, so the key is left out rather than sent as 0.
			if (time_service != 0)
			{
				json.Add("time_service", time_service);
			}
			// All three gacha templates post to the same gachas/{id}/user_units path; only the
			// body fields differ.
			json.Add("transaction_id", GetTransactionID(isRetry));
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PostGachaFreeResult>(www, true);
		}
	}

	public class GachaPaidResult : BaseTemplate
	{
		public WWW GetWWW(long gacha_id, int consumption_type, int draw_count, bool isRetry = false)
		{
			var endPoint = string.Format("gachas/{0}/user_units", gacha_id);
			var method = RequestMethod.post;
			var json = new JSONObject();
			// consumption_type is sent as the raw int it is given.
			json.Add("consumption_type", consumption_type);
			json.Add("draw_count", draw_count);
			json.Add("transaction_id", GetTransactionID(isRetry));
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PostGachaPaidResult>(www, true);
		}
	}

	public class GachaTicketsResult : BaseTemplate
	{
		public WWW GetWWW(long gacha_id, int draw_count, bool isRetry = false)
		{
			var method = RequestMethod.post;
			var endPoint = string.Format("gachas/{0}/user_units", gacha_id);
			var json = new JSONObject();
			// Sends only draw_count and the transaction ID; the response is parsed as
			// PostTicektGacha.
			json.Add("draw_count", draw_count);
			json.Add("transaction_id", GetTransactionID(isRetry));
			return HttpRequest.Build(method, endPoint, json, null);
		}
		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PostTicektGacha>(www, true);
		}
	}

	public class GachaWinner : BaseTemplate
	{
		public WWW GetWWW()
		{
			// A signed GET with no body for the winners list.
			return HttpRequest.Build(RequestMethod.@get, "gachas/winners", null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<GetGachaWinner>(www, true);
		}
	}

	public class MigrateUserInfo : BaseTemplate
	{
		public WWW GetWWW()
		{
			// A signed GET with no body that reads the current transfer settings.
			return HttpRequest.Build(RequestMethod.@get, "user_transfer", null, sign: true);
		}
		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<GetMigrateUserInfo>(www, true);
		}
	}

	public class MigrateRegister : BaseTemplate
	{
		public WWW GetWWW(string mail_address, string password, int secret_question, string secret_question_value)
		{
			var json = new JSONObject();
			json.Add("mail_address", mail_address);
			json.Add("password", password);
			json.Add("secret_question", secret_question);
			json.Add("secret_question_value", secret_question_value);
			// The email, password and secret answer go into the body in the clear; any protection
			// comes from how Build sends the request.
			return HttpRequest.Build(RequestMethod.put, "user_transfer", json, null, true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<HttpResponse.EmptyResponse>(www, true);
		}
	}

	public class MigrateExcute : BaseTemplate
	{
		public WWW GetWWW(string mail_address, string password, string uuid)
		{
			var json = new JSONObject();
			json.Add("mail_address", mail_address);
			json.Add("password", password);
			json.Add("uuid", uuid);
			// Sends the uuid with the transfer credentials; success is read as an EmptyResponse.
			return HttpRequest.Build(RequestMethod.put, "user/shifted", json, null, true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<HttpResponse.EmptyResponse>(www, true);
		}
	}

	public class MigrateMission : BaseTemplate
	{
		public WWW GetWWW()
		{
			// A signed POST with no body, read as an EmptyResponse.
			return HttpRequest.Build(RequestMethod.post, "user_transfer/backup_support_mission_achieved", null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<HttpResponse.EmptyResponse>(www, true);
		}
	}

	public class Manifest : BaseTemplate
	{
		public WWW GetWWW()
		{
			// Made directly as a WWW on the manifest address, not through HttpRequest, so none of
			// Build's request setup applies.
			return new WWW(DRResourceDownloadManager.Instance.ManifestURL);
		}

		/// <summary>
		/// result is written only when the body has bytes; on an empty body the caller's value
		/// stays as it was. No decryption or JSON parsing is done.
		/// </summary>
		public void DeserializeJSON(WWW www, ref string result)
		{
			if (0 < www.bytes.Length)
			{
				result = www.text;
			}
		}
	}

	public class OptionRegister : BaseTemplate
	{
		public WWW GetWWW(long option_id, string value)
		{
			var endPoint = string.Format("user_options/{0}", option_id);
			var json = new JSONObject();
			json.Add("value", value);
			// The option value is always sent as a string, whatever the option's type.
			return HttpRequest.Build(RequestMethod.put, endPoint, json, null, true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<HttpResponse.EmptyResponse>(www, true);
		}
	}

	public class OptionCurrent : BaseTemplate
	{
		public WWW GetWWW()
		{
			// A signed GET with no body for the user's current options.
			return HttpRequest.Build(RequestMethod.@get, "user_options", null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<GetOptionCurrent>(www, true);
		}
	}

	public class EquipmentSale : BaseTemplate
	{
		public WWW GetWWW(List<long> user_equipment_ids)
		{
			var json = new JSONObject();
			var arrayValue = new JSONArray();
			for (int i = 0; i < user_equipment_ids.Count; i++)
			{
				arrayValue.Add(user_equipment_ids[i]);
			}
			json.Add("user_equipment_ids", arrayValue);
			// Another DELETE that carries its ID list in a JSON body.
			return HttpRequest.Build(RequestMethod.delete, "user_equipments", json, null, sign: true);
		}
		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<DeleteSaleEquipment>(www, true);
		}
	}
	
	public class UserBattleItemDisposal : BaseTemplate
	{
		public WWW GetWWW(Dictionary<long, int> battleItemDict, long user_quest_history_id, bool isRetry)
		{
			var json = new JSONObject();
			var battle_items_array = new JSONArray();
			// Unlike QuestPrepare, id and amount are written as numbers here, e.g. {101: 2} gives
			// {"id":101,"amount":2}.
			foreach (var kv in battleItemDict)
			{
				JSONObject jsonDict = new JSONObject();
				jsonDict.Add("id", kv.Key);
				jsonDict.Add("amount", kv.Value);
				battle_items_array.Add(jsonDict);
			}
			json.Add("battle_items", battle_items_array);
			// The history ID is sent under quest_history_id, not the user_quest_history_id key
			// used by the quest result body.
			json.Add("quest_history_id", user_quest_history_id);
			json.Add("transaction_id", GetTransactionID(isRetry));
			return HttpRequest.Build(RequestMethod.post, "user_battle_items/disposal", json, null, sign: true);
		}
		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PostUserBattleItemDisposal>(www, true);
		}
	}

	public class UseStatusPoint : BaseTemplate
	{
		public WWW GetWWW(long user_unit_id, int amount, DRData.DRDataStatusPoint.EKind kind, bool isRetry = false)
		{
			string endPoint = string.Format("user_units/{0}/use_status_point", user_unit_id);
			var method = RequestMethod.put;
			var json = new JSONObject();
			json.Add("amount", amount);
			// The enum goes out as its integer value, so reordering EKind changes what the server
			// receives.
			json.Add("kind", (int)kind);
			json.Add("transaction_id", GetTransactionID(isRetry));
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutUseStatusPoint>(www, true);
		}
	}

	public class ResetStatusPoint : BaseTemplate
	{
		public WWW GetWWW(long user_unit_id, bool isRetry = false)
		{
			string endPoint = string.Format("user_units/{0}/reset_status_point", user_unit_id);
			var method = RequestMethod.put;
			var json = new JSONObject();
			// The transaction ID is the whole body; the unit is named only by the path.
			json.Add("transaction_id", GetTransactionID(isRetry));
			return HttpRequest.Build(method, endPoint, json, null);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutResetStatusPoint>(www, true);
		}
	}

	public class ClearUsedUnits : BaseTemplate
	{
		public WWW GetWWW(long quest_group_id)
		{
			// quest_group_id is placed in the quests/{0} slot of the path.
			string endPoint = string.Format("quests/{0}/user_quests/clear_used_units", quest_group_id);
			return HttpRequest.Build(RequestMethod.put, endPoint, null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<PutClearUsedUnits>(www, true);
		}
	}

	public class PostVideoUploadInfo : BaseTemplate
	{
		public WWW GetWWW(long questID, bool shareYoutube, bool shareNiconico, bool shareTwitter, bool shareFacebook)
		{
			var json = new JSONObject();
			json.Add("quest_id", questID);

			// Only the chosen platforms are listed, in this fixed order; choosing none sends an
			// empty array.
			var shareList = new JSONArray();
			if (shareYoutube)	shareList.Add("youtube");
			if (shareNiconico)	shareList.Add("nicovideo");
			if (shareTwitter)	shareList.Add("twitter");
			if (shareFacebook)	shareList.Add("facebook");

			json.Add("platforms", shareList);

			return HttpRequest.Build(RequestMethod.post, "videos/uploaded_information", json, null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<HttpResponse.EmptyResponse>(www, true);
		}
	}

	public class PostVideoViewInfo : BaseTemplate
	{
		public WWW GetWWW(long questID)
		{
			var json = new JSONObject();
			json.Add("quest_id", questID);

			return HttpRequest.Build(RequestMethod.post, "videos/viewed_information", json, null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<HttpResponse.EmptyResponse>(www, true);
		}
	}

	public class Settings : BaseTemplate
	{
		public WWW GetWWW()
		{
			var json = new JSONObject();
			json.Add("tb", "settings");
			// A GET that still passes a JSON object carrying tb; how that reaches the server is up
			// to Build.
			return HttpRequest.Build(RequestMethod.get, "settings", json, null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<GetSettings>(www, true);
		}
	}

	public class SportsDayRanking : BaseTemplate
	{
		public WWW GetWWW(string inviteCode)
		{
			// The invite code is concatenated into the path unescaped.
			return HttpRequest.Build(RequestMethod.get, "event_sports_day/event/"+inviteCode, null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return ParseSportsDayRankingJSON(www);
		}

		/// <summary>
		/// Bypasses the shared envelope: no decryption and no gunzip, just the response text parsed
		/// as plain JSON and handed to GetSportsDayRanking. An empty body gives EmptyResponse, and
		/// any failure, including reading the WWW, gives ErrorResponse.
		/// </summary>
		private HttpResponse ParseSportsDayRankingJSON(WWW www)
		{
			try
			{
				byte[] bytes = www.bytes;
				string text = www.text;

				try
				{
					HttpResponse response = null;
					if (bytes.Length == 0)
					{
						response = new HttpResponse.EmptyResponse();
					}
					else
					{
						// JSON解析
						var jsondata = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(text);
						response = new GetSportsDayRanking(jsondata);
					}
					return response;
				}
				catch (Exception)
				{
					return new HttpResponse.ErrorResponse();
				}
			}
			catch (Exception)
			{
				return new HttpResponse.ErrorResponse();
			}
		}
	}

	public class PostCooperationIncentives : BaseTemplate
	{
		public WWW GetWWW(bool facebook, bool twitter)
		{
			var json = new JSONObject();
			// The two flags are sent as 1 or 0 rather than as JSON booleans.
			json.Add("post_facebook", facebook ? 1 : 0);
			json.Add("post_twitter", twitter ? 1 : 0);
			return HttpRequest.Build(RequestMethod.post, "cooperation_incentives", json, null, sign: true);
		}

		public HttpResponse DeserializeJSON(WWW www)
		{
			return DeserializeJSON<HttpResponse.EmptyResponse>(www, true);
		}
	}

	public class KakaoTalkTemplete : BaseTemplate
	{
		/// <summary>
		/// The placeholders take, in order, the escaped message, the link, and the bundle
		/// identifier, version and game name from the config.
		/// </summary>
		public const string urlFormat = "kakaolink://sendurl?msg={0}&url={1}&appid={2}&appver={3}&appname={4}";

		public void Send(string message, string url)
		{
			// EscapeURL turns spaces into '+', and those are swapped for %20. A literal '+' in the
			// message was already escaped to %2B, so it is untouched, e.g. "a b+c" gives
			// "a%20b%2Bc".
			var messageUrl = WWW.EscapeURL(message).Replace("+", "%20");
			var appid = SysGame.Config.BUNDLE_IDENTIFIER;
			var appver = SysGame.Config.VERSION;
			var appname = SysGame.Config.GAME_NAME;
			// Only the message is escaped. The link and the config values are inserted as they
			// are.
			var creatingUrl = string.Format(urlFormat, messageUrl, url, appid, appver, appname);

			// The URL is handed to the operating system; nothing reports whether any app handled
			// it.
			UnityEngine.Application.OpenURL(creatingUrl);
		}
	}

	public class LineTemplate : BaseTemplate
	{
		public void Send(string message)
		{
			// Escaped the same way as in the KakaoTalk template, then appended to the fixed scheme
			// prefix.
			var messageUrl = WWW.EscapeURL(message).Replace("+", "%20");
			var creatingUrl = "line://msg/text/" + messageUrl;

			UnityEngine.Application.OpenURL(creatingUrl);
		}
	}

	/// <summary>
	/// Common helpers for every template: transaction IDs for retries, and the decoding path from
	/// raw response to a typed HttpResponse that never throws.
	/// </summary>
	public abstract class BaseTemplate
	{
		/// <summary>
		/// Player prefs hold one ID under one key for all templates. A first attempt (isRetry
		/// false) makes and stores a new ID, and a retry returns the stored one. Any other first
		/// attempt in between replaces it, so a retry has to follow its own first attempt directly.
		/// </summary>
		protected string GetTransactionID(bool isRetry)
		{
			if(!isRetry)
			{
				var transactionID = Crypto.CreateTransactionID();
				DRPlayerPrefs.SetString("transactionIDForRetry", transactionID);
			}
			return DRPlayerPrefs.GetString("transactionIDForRetry"); 
		}

		/// <summary>
		/// Reading bytes, text or headers from the WWW can throw; any exception here, or from the
		/// decoder below, comes back as an ErrorResponse instead.
		/// </summary>
		protected HttpResponse DeserializeJSON<T>(WWW www, bool crypted = true) where T : HttpResponse
		{
			try
			{
				byte[] bytes = www.bytes;
				string text = www.text;
				var responseHeaders = www.responseHeaders;
				return DeserializeJSON<T>(bytes, text, responseHeaders, crypted);
			}
			catch (Exception)
			{
				return new HttpResponse.ErrorResponse();
			}
		}

		/// <summary>
		/// Decides how to decode: an empty body gives EmptyResponse whatever T is, crypted chooses
		/// GetContent, and otherwise GetDirectContent runs. Any exception, such as a missing
		/// envelope key, a failed decrypt or a failed Parse, becomes an ErrorResponse.
		/// </summary>
		protected HttpResponse DeserializeJSON<T>(byte[] bytes, string text, Dictionary<string, string> responseHeaders, bool crypted = true) where T : HttpResponse
		{
			try
			{
				HttpResponse response = null;
				// A zero-length body counts as success with no data, e.g. Login then finds no
				// PostLogin and leaves the session ID alone.
				if (bytes.Length == 0)
				{
					response = new HttpResponse.EmptyResponse();
				}
				else if (crypted)
				{
					response = HttpResponse.Parse<T>(GetContent(bytes, text, responseHeaders));
				}
				else
				{
					response = HttpResponse.Parse<T>(GetDirectContent(bytes, text, responseHeaders));
				}
				return response;
			}
			catch (Exception)
			{
				return new HttpResponse.ErrorResponse();
			}
		}

		protected string GetContent(WWW www)
		{
			return GetContent(www.bytes, www.text, www.responseHeaders);
		}

		/// <summary>
		/// The envelope is a JSON object with a "content" string of ciphertext and an "iv" string.
		/// Both are passed to Crypto.Decryptor with a fixed key, and the plaintext is what
		/// Parse&lt;T&gt; receives.
		/// </summary>
		protected string GetContent(byte[] bytes, string text, Dictionary<string, string> responseHeaders)
		{
			// Any CONTENT-ENCODING header, whatever its value, makes the bytes be gunzipped; the
			// key is looked up exactly as written.
			string decompressedText = responseHeaders.ContainsKey("CONTENT-ENCODING") ? GetDecompressData(bytes, text) : text;
			// A body that is not a JSON object gives null here, so the next line throws and the
			// caller returns an ErrorResponse.
			var deserialized = MiniJSON.Json.Deserialize(decompressedText) as Dictionary<string, object>;
			return Crypto.Decryptor((string)deserialized["content"], "<RESPONSE_DECRYPTION_KEY>", (string)deserialized["iv"]);
		}

		/// <summary>
		/// For the plain envelope, "content" must already be a JSON object. A string or array there
		/// becomes null through the as cast and is passed to Parse&lt;T&gt; as null.
		/// </summary>
		private Dictionary<string, object> GetDirectContent(byte[] bytes, string text, Dictionary<string, string> responseHeaders)
		{
			string decompressedText = responseHeaders.ContainsKey("CONTENT-ENCODING") ? GetDecompressData(bytes, text) : text;
			var deserialized = MiniJSON.Json.Deserialize(decompressedText) as Dictionary<string, object>;
			return deserialized["content"] as Dictionary<string, object>;
		}

		/// <summary>
		/// Works on the raw bytes, since compressed data read as text would already be damaged.
		/// </summary>
		private string GetDecompressData(byte[] bytes, string text)
		{
			return Compression.GzipDecompress(bytes);
		}
	}
}
