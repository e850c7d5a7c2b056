using System.Collections;

namespace WebApi
{
	public class PostGachaPaidResult : PostGachaFreeResult
	{
		public const RequestMethod method = RequestMethod.POST;

		public PostGachaPaidResult(IDictionary dic) : base(dic) { }
	}
}
