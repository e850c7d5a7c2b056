/*
 * Holds the reply to a completed magic stone payment: the updated user, presents and purchase
 * bonuses as raw strings, the transaction id, and the free and paid stone counts.
 */
using System;
using System.Collections;

namespace WebApi
{
	public class PutMagicStonePaymentComplete: HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		//------- Columns -------
		// 更新したユーザー情報
		public string user;
		// 贈り物情報
		public string[]	user_presents;
		// 商品購入達成報酬
		public string[]	user_shop_item_set_bonuses;
		// 引き換え情報用ID
		public int	transaction_id;
		// 無料魔法石
		public int	freeMagicStones;
		// 有料魔法石
		public int	paidMagicStones;

		//------- Methods -------
		public PutMagicStonePaymentComplete(IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse (data, "user", out this.user, true);
			this.user_presents = Helper.ParseArrayString(data, "user_presents");
			this.user_shop_item_set_bonuses = Helper.ParseArrayString(data, "user_shop_item_set_bonuses");
			Helper.Parse (data, "transaction_id", out this.transaction_id, true);
			// The stone counts sit in an optional nested "dpoint" dictionary; when it is absent
			// both fields keep their default of 0.
			if(data.Contains("dpoint"))
			{
				IDictionary point = Helper.Cast<IDictionary>(data, "dpoint");
				Helper.Parse(point, "free_point", out this.freeMagicStones, true);
				Helper.Parse(point, "paid_point", out this.paidMagicStones, true);
			}
		}
	}
}
