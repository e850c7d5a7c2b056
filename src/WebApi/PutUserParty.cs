/*
 * Reads a PUT response about parties: three string arrays and the long set_party_id, each taken by
 * its key from the nested data dictionary.
 */
namespace WebApi
{
public class PutUserParty : HttpResponse
{
	public const RequestMethod method = RequestMethod.put;

	public string[] user_party_units;
	public string[] user_parties;
	public string[] user_support_slot_units;
	public long set_party_id;

	public PutUserParty(System.Collections.IDictionary dic) : base(dic)
	{
		System.Collections.IDictionary response_data = Helper.Cast<System.Collections.IDictionary>(dic, "data");
		user_parties = Helper.ParseArrayString(response_data, "user_parties");
		user_party_units = Helper.ParseArrayString(response_data, "user_party_units");
		user_support_slot_units = Helper.ParseArrayString(response_data, "user_support_slot_units");
		Helper.Parse(response_data, "set_party_id", out set_party_id, true);
	}
}
}
