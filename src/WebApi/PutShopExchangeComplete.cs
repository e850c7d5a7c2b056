/*
 * Holds the reply to finishing a shop exchange: the exchanged shop item id, the updated user, and
 * the party, party unit and support slot lists as raw strings.
 */
using System.Collections;

namespace WebApi
{
	public class PutShopExchangeComplete : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		//------- Columns -------
		//引き換え完了したアイテムID
		public long		shop_item_id;
		//更新したユーザー情報
		public string	users;
		//更新したパーティ情報
		public string[]	user_parties;
		public string[]	user_party_units;
		public string[]	user_support_slot_units;

		//------- Methods -------
		public PutShopExchangeComplete(IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse(data, "shop_item_id", out this.shop_item_id, true);
			// The users field is filled from the singular "user" key.
			Helper.Parse(data, "user", out this.users, true);
			this.user_parties = Helper.ParseArrayString(data, "user_parties");
			this.user_party_units = Helper.ParseArrayString(data, "user_party_units");
			this.user_support_slot_units = Helper.ParseArrayString(data, "user_support_slot_units");

		}
	}
}
