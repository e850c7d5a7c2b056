/*
 * Two gacha response types that only pin the request method to post and hand the whole dictionary
 * to the PostGachaFreeResult constructor for parsing.
 */
using System.Collections;

namespace WebApi
{
	//====== PostGacha ======
	public class PostTicektGacha : PostGachaFreeResult
	{
		public const RequestMethod method = RequestMethod.post;
		
		//------- Methods -------
		public PostTicektGacha(IDictionary dic) : base(dic) {}
	}

	//====== PostGacha ======
	public class PostTutorialGacha : PostGachaFreeResult
	{
		public const RequestMethod method = RequestMethod.post;
		
		//------- Methods -------
		public PostTutorialGacha(IDictionary dic) : base(dic) {}
	}
}
