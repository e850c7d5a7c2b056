/*
 * Holds the reply to a party update: the updated parties come back as one raw string read from
 * "data".
 */
using System.Collections;

namespace WebApi
{
	public class PostUserPartyFeedback : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		//------- Columns -------
		// 更新したパーティの情報
		public string user_parties;

		//------- Methods -------
		public PostUserPartyFeedback(IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse(data, "user_parties", out this.user_parties, true);
		}
	}
}
