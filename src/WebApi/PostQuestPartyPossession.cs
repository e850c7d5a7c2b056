/*
 * Reads updated party, party possession and battle item strings plus a list of quest tip ids from
 * the reply's "data"; this type declares no method constant.
 */
using System.Collections;

namespace WebApi
{
	public class PostQuestPartyPossession : HttpResponse
	{
		public string[] user_parties;
		public string[] user_party_possessions;
		public string[] user_battle_items;
		public long[] quest_tip_ids;

		public PostQuestPartyPossession(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			this.user_parties = Helper.ParseArrayString(data, "user_parties");
			this.user_party_possessions = Helper.ParseArrayString(data, "user_party_possessions");
			this.user_battle_items = Helper.ParseArrayString(data, "user_battle_items");
			// Each tip id is converted to long with Convert.ChangeType, so any JSON integer type
			// is accepted.
			this.quest_tip_ids = Helper.ParseArrayStruct<long>(data, "quest_tip_ids");
		}
	}
}
