/*
 * Holds the reply to raising a unit past its maximum level, with the same fields and parsing as
 * the limit break reply, including the unit built as a Common.UserUnit; it also declares no method
 * constant.
 */
using System.Collections;

namespace WebApi
{
	public class PutOverMaxLevel : HttpResponse
	{
		//------- Columns -------
		//合成後の素材情報
		public WebApi.Common.UserUnit	user_units;
		public int		gold_amount;
		public int		status;
		public long[]	consumed_user_unit_id;
		//外されたユーザ装備一覧
		public long[]	removed_user_equipment_ids;
		//消費したユーザ装備一覧
		public long[]	consumed_user_equipment_ids;

		//------- Methods -------
		public PutOverMaxLevel(IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			// ParseHash yields a single Common.UserUnit from "user_units", not an array of
			// strings.
			this.user_units = Helper.ParseHash<Common.UserUnit>(data, "user_units");
			
			Helper.Parse(data, "gold_amount", out this.gold_amount, true);
			Helper.Parse(data, "status", out this.status, true);
			this.consumed_user_unit_id = Helper.ParseArrayStruct<long>(data, "consumed_user_unit_id");
			this.removed_user_equipment_ids = Helper.ParseArrayStruct<long>(data, "removed_user_equipment_ids");
			this.consumed_user_equipment_ids = Helper.ParseArrayStruct<long>(data, "consumed_user_equipment_ids");

		}
	}
}
