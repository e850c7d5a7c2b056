/*
 * Holds the reply to an equipment change: the updated unit, equipment and user as raw strings,
 * plus the equipment that was replaced.
 */
using System.Collections;

namespace WebApi
{
	public class PutEquipment : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		//------- Columns -------
		//装備後のユーザーユニット情報
		public string		user_unit;
		public string		user_equipment;
		//ゲームユーザ情報
		public string		user;
		//交換前のユーザ装備ID
		public long?		before_user_equipment_id;
		public string		before_user_equipment;

		//------- Methods -------
		public PutEquipment(IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse(data, "user_unit", out this.user_unit, true);
			Helper.Parse(data, "user_equipment", out this.user_equipment, true);
			Helper.Parse(data, "user", out this.user, true);
			// The replaced equipment id is a nullable long read through ParseNullable, apart from
			// the ordinary Parse used for its string counterpart.
			Helper.ParseNullable<long>(data, "before_user_equipment_id", out this.before_user_equipment_id);
			Helper.Parse(data, "before_user_equipment", out this.before_user_equipment, true);
		}
	}
}
