/*
 * Parses the reply to rejecting a friend request: the affected users with id and friend counts,
 * and the request id as a long; unlike the cancel reply it carries no friend record.
 */
using System.Collections;

namespace WebApi
{
	public class PutFriendRequestReject : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		//------- Sub Classes -------
		public class User
		{
			//------- Columns -------
			// フレンド申請を却下したUser
			public long	id;
			// フレンド申請を却下したUserの現在のフレンド数
			public int friend_amount;
			// フレンド申請を却下したUserの現在のフレンド管理数
			public int friend_pending_amount;

			//------- Methods -------
			public User(IDictionary data)
			{
				Helper.Parse (data, "id", out this.id, true);
				Helper.Parse (data, "friend_amount", out this.friend_amount, true);
                Helper.Parse (data, "friend_pending_amount", out this.friend_pending_amount, true);
			}
		}
		public long user_friend_request;
		public User[] users;
		//------- Methods -------
		public PutFriendRequestReject(IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			// Each element of "users" becomes one User built from its own dictionary by
			// ParseArray.
			this.users = Helper.ParseArray<User>(data, "users");
			Helper.Parse(data, "user_friend_request", out this.user_friend_request, true);
		}
	}
}
