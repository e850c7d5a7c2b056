/*
 * Reads the user found by an invite code, together with a leader unit and its equipment, from the
 * reply's "data" object.
 */
using System.Collections;

namespace WebApi
{
	public class GetUserSearchBasedOnInviteCode : HttpResponse
    {
		public const RequestMethod method = RequestMethod.get;

		public string user;
		public string leader_unit;
		public string leader_unit_equipment;

		public GetUserSearchBasedOnInviteCode(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse(data, "user", out this.user);
			Helper.Parse(data, "leader_unit", out this.leader_unit);
			// The server key "user_equipment" is stored in leader_unit_equipment, as in the other
			// response types.
			Helper.Parse(data, "user_equipment", out this.leader_unit_equipment);
		}
	}
}
