/*
 * Reads the user_missions string array from the reply's "data" object after the base class has
 * parsed the envelope.
 */
using System.Collections;

namespace WebApi
{
	public class GetUserMission : HttpResponse
	{
		public string[] user_missions;

		public GetUserMission(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			this.user_missions = Helper.ParseArrayString(data, "user_missions");
		}
	}
}
