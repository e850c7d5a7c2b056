/*
 * Parses the reply to an invite registration: the user, the inviting user, a leader unit and its
 * equipment, and the updated invite and present lists.
 */
using System.Collections;

namespace WebApi
{
	public class PostInviteRegistration : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		public string user;
		public string inviter_user;
		public string leader_unit;
		public string leader_unit_equipment;
		public string[] user_invites;
		public string[] user_presents;

		public PostInviteRegistration(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse(data, "user", out this.user);
			Helper.Parse(data, "inviter_user", out this.inviter_user);
			Helper.Parse(data, "leader_unit", out this.leader_unit);
			// The server key "user_equipment" fills leader_unit_equipment.
			Helper.Parse(data, "user_equipment", out this.leader_unit_equipment);
			this.user_invites = Helper.ParseArrayString(data, "user_invites");
			this.user_presents= Helper.ParseArrayString(data, "user_presents");
		}
	}
}
