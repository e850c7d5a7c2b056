/*
 * Holds the reply to continuing a quest: only the magic stone amount.
 */
using System.Collections;

namespace WebApi
{
	public class PutQuestContinue : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;

		//------- Colunms -------
		public int		magic_stone_amount;

		//------- Methods -------
		public PutQuestContinue(IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			// The amount is read from data.user, two levels down, not from data itself.
			IDictionary user = Helper.Cast<IDictionary>(data, "user");

			Helper.Parse (user, "magic_stone_amount", out this.magic_stone_amount, true);
		}
	}
}
