/*
 * Parses the reply to accepting a friend request: per-user friend counts, the request id, the new
 * friend record as a raw string, non-friend users, and the two friend-point id lists.
 */
using System.Collections;

namespace WebApi
{
	public class PutFriendRequestAccept : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		//------- Sub Class -------
		public class User
		{
			//------- Columns -------
			// フレンド申請を承認したUser
			public long	id;
			// フレンド申請を承認したUserの現在のフレンド数
			public int friend_amount;
			// フレンド申請を承認したUserの現在のフレンド管理数
			public int friend_pending_amount;

			//------- Methods -------
			public User(IDictionary data)
			{
				Helper.Parse (data, "id", out this.id, true);
				Helper.Parse (data, "friend_amount", out this.friend_amount, true);
                Helper.Parse (data, "friend_pending_amount", out this.friend_pending_amount, true);
			}
		}
		/// <summary>
		/// Declared as int here, while the cancel and reject replies hold user_friend_request as a
		/// long.
		/// </summary>
		public int user_friend_request;
		public string user_friend;
		public User[] users;
        public long[] already_acquired_point_friend_user_ids;
        public long[] not_yet_acquired_point_friend_user_ids;

        /// <summary>
        /// Filled from the "not_friend_users" key, the same list PostQuestPrepare stores as
        /// not_friend_users.
        /// </summary>
        public Common.NotFriendUser[] notfriendUser;
		//------- Methods -------
		public PutFriendRequestAccept(IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			// Each element of "users" becomes a User holding the id and both friend counts.
			this.users = Helper.ParseArray<User>(data, "users");
			Helper.Parse(data, "user_friend_request", out this.user_friend_request, true);
			Helper.Parse(data, "user_friend", out this.user_friend, true);
			this.notfriendUser = Helper.ParseArray<Common.NotFriendUser>(data, "not_friend_users");
            this.already_acquired_point_friend_user_ids = Helper.ParseArrayStruct<long>(data, "already_acquired_point_friend_user_ids");
            this.not_yet_acquired_point_friend_user_ids = Helper.ParseArrayStruct<long>(data, "not_yet_acquired_point_friend_user_ids");
		}
	}
}
