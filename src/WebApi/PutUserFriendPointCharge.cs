/*
 * Reads a PUT response, filling the string user from the key users inside the nested data
 * dictionary.
 */
namespace WebApi
{
public class PutUserFriendPointCharge : HttpResponse
{
	public const RequestMethod method = RequestMethod.put;

	public string user;

	public PutUserFriendPointCharge(System.Collections.IDictionary dic) : base(dic)
	{
		System.Collections.IDictionary response_data = Helper.Cast<System.Collections.IDictionary>(dic, "data");
		Helper.Parse(response_data, "users", out user, true);
	}
}
}
