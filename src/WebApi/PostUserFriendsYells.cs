/*
 * Holds the reply to sending yells to friends: the updated user as a raw string and the ids of
 * users who already received a yell item, read from "data".
 */
using System.Collections;

namespace WebApi
{
	public class PostUserFriendsYells : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		//------- Columns -------
		// ユーザ情報
		public string user;
		// すでに応援要請アイテムを送ったuserId配列
		public long[] already_transmitted_yell_user_ids;
		//------- Methods -------
		public PostUserFriendsYells(IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse(data, "user", out this.user, true);
			this.already_transmitted_yell_user_ids = Helper.ParseArrayStruct<long>(data, "already_transmitted_yell_user_ids");
		}
	}
}
