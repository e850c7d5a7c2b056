/*
 * Holds the reply to disposing battle items: the disposed items come back as an array of raw
 * strings read from "data".
 */
using System.Collections;

namespace WebApi
{
	public class PostUserBattleItemDisposal : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		//------- Columns -------
		//破棄したアイテム
		public string[]	user_battle_items;

		//------- Methods -------

		public PostUserBattleItemDisposal(IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			this.user_battle_items = Helper.ParseArrayString(data, "user_battle_items");
		}
	}
}
