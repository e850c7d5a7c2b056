/*
 * Paid gacha replies reuse the free gacha parsing unchanged.
 */
using System.Collections;

namespace WebApi
{
	public class PostGachaPaidResult : PostGachaFreeResult
	{
		public const RequestMethod method = RequestMethod.post;

		public PostGachaPaidResult(IDictionary dic) : base(dic) { }
	}
}
