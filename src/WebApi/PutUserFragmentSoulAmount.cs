/*
 * Reads a PUT response: user and the string arrays user_presents and
 * user_fragment_soul_exchange_rewards, all from the nested data dictionary.
 */
namespace WebApi
{
public class PutUserFragmentSoulAmount : HttpResponse
{
	public const RequestMethod method = RequestMethod.put;

	public string user;
	public string[] user_presents;
	public string[] user_fragment_soul_exchange_rewards;

	public PutUserFragmentSoulAmount(System.Collections.IDictionary dic) : base(dic)
	{
		// dic also goes to the base constructor; the fields here come only from its data entry.
		System.Collections.IDictionary response_data = Helper.Cast<System.Collections.IDictionary>(dic, "data");
		Helper.Parse(response_data, "user", out user, true);
		user_presents = Helper.ParseArrayString(response_data, "user_presents");
		user_fragment_soul_exchange_rewards = Helper.ParseArrayString(response_data, "user_fragment_soul_exchange_rewards");
	}
}
}
