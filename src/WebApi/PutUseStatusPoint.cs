/*
 * Holds the reply to spending status points: the updated unit as a raw string; it declares no
 * method constant.
 */
using System.Collections;

namespace WebApi
{
	public class PutUseStatusPoint : HttpResponse
	{
		//------- Columns -------
		public string user_unit;

		//------- Methods -------
		public PutUseStatusPoint (IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary> (dic, "data");

			Helper.Parse (data, "user_unit", out this.user_unit, true);
		}
	}
}
