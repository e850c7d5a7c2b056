/*
 * Holds the reply to a payment state change: the transaction id and the array of next status
 * candidates, read as ints from "data".
 */
using System.Collections;

namespace WebApi
{
	public class PutMagicStonePaymentStateUpdate : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		//------- Columns -------
		//引き換え情報用ID
		public int	transaction_id;
		//次の状態候補配列
		public int[]	next_status_candidates;

		//------- Methods -------
		public PutMagicStonePaymentStateUpdate(IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse(data, "transaction_id", out this.transaction_id, true);
			this.next_status_candidates = Helper.ParseArrayStruct<int>(data, "next_status_candidates");
		}
	}
}
