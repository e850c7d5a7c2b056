/*
 * Holds the reply to starting a shop exchange: only transaction_id, read as an int from the nested
 * "data" dictionary.
 */
using System.Collections;

namespace WebApi
{
	public class PostShopExchangeBegin : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		//------- Columns -------
		//引き換え情報用ID
		public int	transaction_id;

		//------- Methods -------
		public PostShopExchangeBegin(IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse(data, "transaction_id", out this.transaction_id, true);
		}
	}
}
