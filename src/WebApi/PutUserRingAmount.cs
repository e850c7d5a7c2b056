/*
 * Reads a PUT response: user and the string arrays user_presents and user_ring_exchange_rewards
 * from the nested data dictionary. It has the same shape as PutUserFragmentSoulAmount, with ring
 * rewards in place of fragment soul rewards.
 */
namespace WebApi
{
public class PutUserRingAmount : HttpResponse
{
	public const RequestMethod method = RequestMethod.put;

	public string user;
	public string[] user_presents;
	public string[] user_ring_exchange_rewards;

	public PutUserRingAmount(System.Collections.IDictionary dic) : base(dic)
	{
		System.Collections.IDictionary response_data = Helper.Cast<System.Collections.IDictionary>(dic, "data");
		Helper.Parse(response_data, "user", out user, true);
		user_presents = Helper.ParseArrayString(response_data, "user_presents");
		user_ring_exchange_rewards = Helper.ParseArrayString(response_data, "user_ring_exchange_rewards");
	}
}
}
