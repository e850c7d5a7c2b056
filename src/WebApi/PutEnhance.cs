/*
 * Holds the reply to an enhance put: the merged units as a raw string, gold, status and unit
 * counts, the ids of consumed units and of removed and consumed equipment, and the updated unit
 * records.
 */
using System.Collections;

namespace WebApi
{
	public class PutEnhance : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		//------- Columns -------
		//合成後の素材情報
		public string	user_units;
		public int		gold_amount;
		public int		status;
		//餌になったユーザーユニットID
		public long		unit_amount;
		public long[]	consumed_user_unit_id;
		//外されたユーザ装備一覧
		public long[]	removed_user_equipment_ids;
		//消費したユーザ装備一覧
		public long[]	consumed_user_equipment_ids;
		public string[]	user_unit_records;

		//------- Methods -------
		public PutEnhance(IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse(data, "user_units", out this.user_units, true);
			Helper.Parse(data, "gold_amount", out this.gold_amount, true);
			Helper.Parse(data, "status", out this.status, true);
			Helper.Parse(data, "unit_amount", out this.unit_amount, true);
			// Each id list is a long array parsed from its own key; the consumed unit key keeps
			// its singular name.
			this.consumed_user_unit_id = Helper.ParseArrayStruct<long>(data, "consumed_user_unit_id");
			this.removed_user_equipment_ids = Helper.ParseArrayStruct<long>(data, "removed_user_equipment_ids");
			this.consumed_user_equipment_ids = Helper.ParseArrayStruct<long>(data, "consumed_user_equipment_ids");
			this.user_unit_records = Helper.ParseArrayString(data, "user_unit_records");
		}
	}
}
