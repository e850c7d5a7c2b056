// Stands in for the game server's friend routes: the search by invite code, friend requests (sent, accepted), friends
// (deleted, favourite, yells) and the invitation. Friends are other users of this server.
// A request is a user_friend_requests row of its sender (status 1: sent); accepting it removes it and gives both users a
// user_friends row. friend_pending_amount counts the requests that a user has sent or received and not yet
// had answered. A yell gives the sender sender_stamina_recovery_value stamina
// (settings). An invitation counts on the inviter's user_invites row of the first invites master row; no master names an
// invitation's presents, so it gives none.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>The friends that each user (by id) has sent a yell to.</summary>
		readonly Dictionary<long, List<long>> yellsSent = new Dictionary<long, List<long>>();

		partial void RegisterFriendRoutes()
		{
			On("get", "user_searches/{id}/by_invite_code", SearchByInviteCode);
			On("post", "user_friend_requests", PostFriendRequest);
			On("put", "user_friend_requests/{id}/accept", (user, request, ids) => AcceptFriendRequest(user, long.Parse(ids[0])));
			On("delete", "user_friends/{id}", DeleteFriend);
			On("put", "user_friends/{id}/favorite", PutFriendFavorite);
			On("post", "user_friends/{id}/yell", PostFriendYell);
			On("post", "user_invites", PostInvite);
		}

		/// <summary>The user's friend_amount and friend_pending_amount from its rows, as the replies' "users" entries.</summary>
		Dictionary<string, object> FriendCounts(User user)
		{
			user.row["friend_amount"] = user.Rows("user_friends").Count;
			user.row["friend_pending_amount"] = user.Rows("user_friend_requests").Count
				+ usersById.Values.Sum(other => other.Rows("user_friend_requests").Count(r => Long(r, "requested_user_id") == user.id));
			return new Dictionary<string, object> { { "id", user.id }, { "friend_amount", user.row["friend_amount"] }, { "friend_pending_amount", user.row["friend_pending_amount"] } };
		}

		/// <summary>The user's row of user_friends for this friend; null when they are not friends.</summary>
		static Dictionary<string, object> FriendRow(User user, long friendUserId)
		{
			return user.Rows("user_friends").FirstOrDefault(f => Long(f, "friend_user_id") == friendUserId);
		}

		/// <summary>Another user as the search and the invitation answer it: its users row, its leader unit and that unit's
		/// equipment ("" when it has none).</summary>
		void AddOtherUser(Dictionary<string, object> data, string key, User other)
		{
			data[key] = Row("users", other.row);
			string[] leaders = LeaderUnits(other);
			data["leader_unit"] = leaders.Length > 0 ? leaders[0] : string.Empty;
			var unit = leaders.Length > 0 ? other.Find("user_units", long.Parse(leaders[0].Split(',')[0], CultureInfo.InvariantCulture)) : null;
			var equipment = unit == null ? null : other.Find("user_equipments", Long(unit, "user_equipment_id"));
			data["user_equipment"] = equipment == null ? string.Empty : Row("user_equipments", equipment);
		}

		User UserByInviteCode(string code)
		{
			return usersById.Values.FirstOrDefault(u => string.Equals(Convert.ToString(Value(u.row, "invite_code")), code, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>The user with this invite code (WebApi.GetUserSearchBasedOnInviteCode).</summary>
		Dictionary<string, object> SearchByInviteCode(User user, JsonElement request, string[] ids)
		{
			User other = UserByInviteCode(ids[0]);
			if (other == null) return NotFound("user");
			var data = new Dictionary<string, object>();
			AddOtherUser(data, "user", other);
			return Success(data);
		}

		/// <summary>A request to the user of "id" (WebApi.PostUserFriendsRequests).</summary>
		Dictionary<string, object> PostFriendRequest(User user, JsonElement request, string[] ids)
		{
			User other;
			if (!usersById.TryGetValue(Number(request, "id"), out other)) return NotFound("user");
			var row = Add(user, "user_friend_requests", new Dictionary<string, object> {
				{ "user_id", user.id }, { "status", 1 }, { "requested_at", ServerTime() }, { "requested_user_id", other.id } });
			string[] leaders = LeaderUnits(other);
			return Success(new Dictionary<string, object> {
				{ "user_friend_request", Row("user_friend_requests", row) }, { "users", new[] { FriendCounts(user), FriendCounts(other) } },
				{ "leader_units", leaders }, { "leader_unit_ids", string.Join(",", leaders.Select(l => l.Split(',')[0])) } });
		}

		/// <summary>Accepts a request that the user received (WebApi.PutFriendRequestAccept): both users become friends.</summary>
		Dictionary<string, object> AcceptFriendRequest(User user, long requestId)
		{
			User sender = usersById.Values.FirstOrDefault(u => u.Find("user_friend_requests", requestId) != null);
			var row = sender == null ? null : sender.Find("user_friend_requests", requestId);
			if (row == null || Long(row, "requested_user_id") != user.id) return NotFound("friend request");
			sender.Rows("user_friend_requests").Remove(row);
			DateTime now = ServerTime();
			var friend = Add(user, "user_friends", new Dictionary<string, object> { { "friend_user_id", sender.id }, { "user_id", user.id }, { "favorite", 0 }, { "created_at", now } });
			Add(sender, "user_friends", new Dictionary<string, object> { { "friend_user_id", user.id }, { "user_id", sender.id }, { "favorite", 0 }, { "created_at", now } });
			var data = new Dictionary<string, object> { { "user_friend_request", requestId }, { "user_friend", Row("user_friends", friend) } };
			Assists(user, data);
			data["users"] = new[] { FriendCounts(user), FriendCounts(sender) };
			return Success(data);
		}

		/// <summary>Ends the friendship with the user of {id} on both sides (WebApi.DeleteFriend: the removed user_friends ids).</summary>
		Dictionary<string, object> DeleteFriend(User user, JsonElement request, string[] ids)
		{
			long friendUserId = long.Parse(ids[0], CultureInfo.InvariantCulture);
			var row = FriendRow(user, friendUserId);
			if (row == null || !usersById.ContainsKey(friendUserId)) return NotFound("friend");
			User other = usersById[friendUserId];
			user.Rows("user_friends").Remove(row);
			var back = FriendRow(other, user.id);
			if (back != null) other.Rows("user_friends").Remove(back);
			var data = new Dictionary<string, object> { { "user_friends", new[] { Long(row, "id") } }, { "users", new[] { FriendCounts(user), FriendCounts(other) } } };
			Assists(user, data);
			return Success(data);
		}

		/// <summary>The favourite flag of the friend {id} (WebApi.PutFriendsFavorite).</summary>
		Dictionary<string, object> PutFriendFavorite(User user, JsonElement request, string[] ids)
		{
			long friendUserId = long.Parse(ids[0], CultureInfo.InvariantCulture);
			var row = FriendRow(user, friendUserId);
			if (row == null) return NotFound("friend");
			bool favorite = request.ValueKind == JsonValueKind.Object && request.TryGetProperty("favorite", out JsonElement value) && value.ValueKind == JsonValueKind.True;
			row["favorite"] = favorite ? 1 : 0;
			return Success(new Dictionary<string, object> { { "id", friendUserId }, { "favorite", favorite } });
		}

		/// <summary>A yell to the friend {id}: the sender's stamina (WebApi.PostUserFriendsYells).</summary>
		Dictionary<string, object> PostFriendYell(User user, JsonElement request, string[] ids)
		{
			long friendUserId = long.Parse(ids[0], CultureInfo.InvariantCulture);
			if (FriendRow(user, friendUserId) == null) return NotFound("friend");
			List<long> sent;
			if (!yellsSent.TryGetValue(user.id, out sent)) yellsSent[user.id] = sent = new List<long>();
			if (!sent.Contains(friendUserId)) sent.Add(friendUserId);
			user.row["stamina"] = Long(user.row, "stamina") + SettingNumber("sender_stamina_recovery_value");
			return Success(new Dictionary<string, object> { { "user", Row("users", user.row) }, { "already_transmitted_yell_user_ids", sent.ToArray() } });
		}

		/// <summary>The invitation by the user with this invite code (WebApi.PostInviteRegistration).</summary>
		Dictionary<string, object> PostInvite(User user, JsonElement request, string[] ids)
		{
			User inviter = UserByInviteCode(Text(request, "invite_code"));
			if (inviter == null) return NotFound("invite code");
			var invite = MasterRows("invites").FirstOrDefault();
			if (invite != null)
			{
				var inviterRow = inviter.Rows("user_invites").FirstOrDefault(r => Long(r, "invite_id") == Long(invite, "id"))
					?? Add(inviter, "user_invites", new Dictionary<string, object> { { "invite_id", invite["id"] }, { "invite_count", 0 } });
				inviterRow["invite_count"] = Long(inviterRow, "invite_count") + 1;
			}
			user.row["invited_flag"] = true;
			var data = new Dictionary<string, object> { { "user", Row("users", user.row) }, { "user_invites", Rows(user, "user_invites") }, { "user_presents", new string[0] } };
			AddOtherUser(data, "inviter_user", inviter);
			return Success(data);
		}
	}
}
