/*
 * Holds the friend point exchange reply: the user string read from the "users" key; no method
 * constant.
 */
using System.Collections;

namespace WebApi
{
	public class PutUserExchangeFriendPoint : HttpResponse
	{
		public string user;
		//マザーAPI仕様上:UserExchangeFriendPointの戻り値
		public PutUserExchangeFriendPoint (IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary> (dic, "data");
			Helper.Parse(data, "users", out this.user, true);
		}
	}
}
