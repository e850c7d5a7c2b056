/*
 * Holds the reply to an evolution put: the resulting units as a raw string, gold and unit counts,
 * unit records, the affected party and support slot units, and id lists of consumed units and of
 * removed and consumed equipment. It mirrors the enhance reply with added party and support slot
 * lists but carries no status field.
 */
using System.Collections;

namespace WebApi
{
	public class PutEvolution : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		//------- Columns -------
		//合成後の素材情報
		public string	user_units;
		public int		gold_amount;
		//餌になったユーザーユニットID
		public long		unit_amount;
		public string[]	user_unit_records;
		//パーティ情報
		public string[]	user_party_units;
		//サポートメンバー情報
		public string[]	user_support_slot_units;
		public long[]	consumed_user_unit_id;
		//外されたユーザ装備一覧
		public long[]	removed_user_equipment_ids;
		//消費したユーザ装備一覧
		public long[]	consumed_user_equipment_ids;

		//------- Methods -------
		public PutEvolution(IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse(data, "user_units", out this.user_units, true);
			Helper.Parse(data, "gold_amount", out this.gold_amount, true);
			Helper.Parse(data, "unit_amount", out this.unit_amount, true);
			// Every string array here goes through ParseArrayString, while the id lists use
			// ParseArrayStruct<long>.
			this.user_unit_records = Helper.ParseArrayString(data, "user_unit_records");
			this.user_party_units = Helper.ParseArrayString(data, "user_party_units");
			this.user_support_slot_units = Helper.ParseArrayString(data, "user_support_slot_units");
			this.consumed_user_unit_id = Helper.ParseArrayStruct<long>(data, "consumed_user_unit_id");
			this.removed_user_equipment_ids = Helper.ParseArrayStruct<long>(data, "removed_user_equipment_ids");
			this.consumed_user_equipment_ids = Helper.ParseArrayStruct<long>(data, "consumed_user_equipment_ids");
		}
	}
}
