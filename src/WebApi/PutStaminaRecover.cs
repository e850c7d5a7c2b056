/*
 * Holds the reply to a stamina recovery: the updated user as a raw string, non-friend users, and
 * the two friend-point id lists, parsed the same way as in the friend accept and quest prepare
 * replies.
 */
using System.Collections;

namespace WebApi
{
	public class PutStaminaRecover : HttpResponse 
	{	
		public const RequestMethod method = RequestMethod.put;
		//------- Columns -------
		public string user;
		public long[] already_acquired_point_friend_user_ids;
		public long[] not_yet_acquired_point_friend_user_ids;
		public Common.NotFriendUser[] notfriendUser;

		//------- Methods -------
		public PutStaminaRecover (IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse(data, "user", out this.user, true);
			this.notfriendUser = Helper.ParseArray<Common.NotFriendUser>(data, "not_friend_users");
			this.already_acquired_point_friend_user_ids = Helper.ParseArrayStruct<long>(data, "already_acquired_point_friend_user_ids");
			this.not_yet_acquired_point_friend_user_ids = Helper.ParseArrayStruct<long>(data, "not_yet_acquired_point_friend_user_ids");
		}
	}
}
