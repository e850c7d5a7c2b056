/*
 * Holds the reply to toggling a unit favorite: the unit id and the favorite flag, kept as an int
 * rather than a bool.
 */
using System.Collections;

namespace WebApi
{
	public class PutFavorite : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		//------- Columns -------
		//ユーザーのユニットID
		public long 	id;
		//お気に入りフラグ
		public int		favorite;

		//------- Methods -------
		public PutFavorite(IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse(data, "id", out this.id, true);
			Helper.Parse(data, "favorite", out this.favorite, true);
		}
	}
}
