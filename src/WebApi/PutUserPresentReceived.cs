/*
 * Reads the PUT response after presents are received. The nested data dictionary gives the
 * received present IDs, the user, arrays of items, tickets, units, equipment and battle items with
 * their records, and a notice.
 */
namespace WebApi
{
public class PutUserPresentReceived : HttpResponse
{
	public const RequestMethod method = RequestMethod.put;

	public long[] received_user_present_ids;
	public string[] unrecognized_user_presents;
	public string[] unrecognized_yell_items;
	public string user;
	public string[] user_items;
	public string[] user_tickets;
	public string[] user_units;
	public string[] user_unit_records;
	public string[] user_equipments;
	public string[] user_equipment_records;
	public string[] user_battle_items;
	public string notice;

	/// <summary>
	/// Each total comes from the total key of the present or yell sub-dictionary respectively.
	/// </summary>
	public int user_presents_total;
	public int yell_items_total;

	public PutUserPresentReceived(System.Collections.IDictionary dic) : base(dic)
	{
		System.Collections.IDictionary response_data = Helper.Cast<System.Collections.IDictionary>(dic, "data");

		// present and yell sit inside data, not at the top level. Their arrays fill the
		// unrecognized_ fields, and their totals fill the two int fields.
		System.Collections.IDictionary dicPresent = Helper.Cast<System.Collections.IDictionary>(response_data, "present");
		System.Collections.IDictionary dicYell = Helper.Cast<System.Collections.IDictionary>(response_data, "yell");

		received_user_present_ids = Helper.ParseArrayStruct<long>(response_data, "received_user_present_ids");
		unrecognized_user_presents = Helper.ParseArrayString(dicPresent, "user_presents");
		unrecognized_yell_items = Helper.ParseArrayString(dicYell, "yell_items");
		Helper.Parse(dicPresent, "total", out user_presents_total, true);
		Helper.Parse(dicYell, "total", out yell_items_total, true);

		Helper.Parse(response_data, "user", out user, true);
		user_items = Helper.ParseArrayString(response_data, "user_items");
		user_tickets = Helper.ParseArrayString(response_data, "user_tickets");
		user_units = Helper.ParseArrayString(response_data, "user_units");
		user_unit_records = Helper.ParseArrayString(response_data, "user_unit_records");
		user_equipments = Helper.ParseArrayString(response_data, "user_equipments");
		user_equipment_records = Helper.ParseArrayString(response_data, "user_equipment_records");
		user_battle_items = Helper.ParseArrayString(response_data, "user_battle_items");
		Helper.Parse(response_data, "notice", out notice, true);
	}
}
}
