/*
 * Holds the reply to resetting a unit's status points: the user and the unit as raw strings; it
 * declares no method constant.
 */
using System.Collections;

namespace WebApi
{
	public class PutResetStatusPoint : HttpResponse
	{
		//------- Columns -------
		public string user;
		public string user_unit;

		//------- Methods -------
		public PutResetStatusPoint (IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary> (dic, "data");

			Helper.Parse (data, "user", out this.user, true);
			Helper.Parse (data, "user_unit", out this.user_unit, true);
		}
	}
}
