/*
 * Reads a PUT response, taking the string user from the nested data dictionary.
 */
namespace WebApi
{
public class PutUserReview : HttpResponse
{
	public const RequestMethod method = RequestMethod.put;

	public string user;

	public PutUserReview(System.Collections.IDictionary dic) : base(dic)
	{
		System.Collections.IDictionary response_data = Helper.Cast<System.Collections.IDictionary>(dic, "data");
		Helper.Parse(response_data, "user", out user, true);
	}
}
}
