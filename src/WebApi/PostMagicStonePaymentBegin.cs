/*
 * Reads the transaction id and the candidate next statuses from the reply that starts a magic
 * stone payment.
 */
using System.Collections;

namespace WebApi
{
	public class PostMagicStonePaymentBegin : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		public int transaction_id;

		public int[] next_status_candidates;

		public PostMagicStonePaymentBegin(IDictionary dic) : base(dic)
		{
			IDictionary data = (IDictionary)Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse(data, "transaction_id", out this.transaction_id);
			// Each candidate is converted to int, so a value outside the int range throws
			// OverflowException.
			this.next_status_candidates = Helper.ParseArrayStruct<int>(data, "next_status_candidates");
		}
	}
}
