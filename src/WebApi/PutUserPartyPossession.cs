/*
 * Extends PutQuestResult, whose constructor receives the same dictionary, adding user_parties as
 * one string and user_party_possession_ids as a long array from data.
 */
namespace WebApi
{
public class PutUserPartyPossession : PutQuestResult
{
	public string user_parties;
	public long[] user_party_possession_ids;

	public PutUserPartyPossession(System.Collections.IDictionary dic) : base(dic)
	{
		System.Collections.IDictionary response_data = Helper.Cast<System.Collections.IDictionary>(dic, "data");
		Helper.Parse(response_data, "user_parties", out user_parties, true);
		user_party_possession_ids = Helper.ParseArrayStruct<long>(response_data, "user_party_possession_ids");
	}
}
}
