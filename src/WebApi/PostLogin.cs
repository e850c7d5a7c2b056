/*
 * Reads ssid and secret_code from the login reply's "data" object as strings; a null value stays
 * null instead of throwing.
 */
using System.Collections;

namespace WebApi
{
	public class PostLogin : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		public string ssid;
		public string secret_code;

		public PostLogin(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse(data, "ssid", out this.ssid);
			Helper.Parse(data, "secret_code", out this.secret_code);
		}
	}
}
