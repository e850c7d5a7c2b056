/*
 * Parses the reply to cancelling a friend request: the affected users with their friend counts,
 * the request id as a long and the friend record as a raw string. Its nested User has the same
 * three fields as the accept reply's.
 */
using System.Collections;

namespace WebApi
{
	public class PutFriendRequestCancel : HttpResponse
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
		public long user_friend_request;
		public string user_friend;
		public User[] users;
		//------- Methods -------
		public PutFriendRequestCancel(IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			// Each element of "users" becomes one User read from its own dictionary.
			this.users = Helper.ParseArray<User>(data, "users");
			Helper.Parse(data, "user_friend_request", out this.user_friend_request, true);
			Helper.Parse(data, "user_friend", out this.user_friend, true);
		}
	}
}
