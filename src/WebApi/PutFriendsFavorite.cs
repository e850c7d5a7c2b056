/*
 * Holds the reply to marking a friend as favorite: the id and a favorite flag, which here is a
 * bool, unlike the int flag in PutFavorite.
 */
using System.Collections;

namespace WebApi
{
	public class PutFriendsFavorite : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		//------- Columns -------
		//ユーザーのユニットID
		public long 	id;
		//お気に入りフラグ
		public bool		favorite;

		//------- Methods -------
		public PutFriendsFavorite(IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse(data, "id", out this.id, true);
			Helper.Parse(data, "favorite", out this.favorite, true);
		}
	}
}
