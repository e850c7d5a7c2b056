/*
 * Holds the reply to a user update: the user snapshot, filled from the plural "users" key inside
 * "data".
 */
using System.Collections;

namespace WebApi
{
	public class PutUser : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		//------- Columns -------
		//ゲームユーザ情報
		public string		user;

		//------- Methods -------
		public PutUser(IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse(data, "users", out this.user, true);
		}
	}
}
