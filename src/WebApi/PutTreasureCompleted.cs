/*
 * Holds the reply to a completed treasure: the resulting presents as raw strings and the updated
 * main user data, both read from "data".
 */
using System.Collections;

namespace WebApi
{
	//====== PutTreasureCompleted ======
	public class PutTreasureCompleted: HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;

		//------- Columns -------
		//贈り物情報
		public string[] user_presents;
		//更新したメインデータ
		public string user;

		//------- Methods -------
		public PutTreasureCompleted(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			this.user_presents = Helper.ParseArrayString(data, "user_presents");
			Helper.Parse(data, "user", out this.user, true);
		}
	}
}
