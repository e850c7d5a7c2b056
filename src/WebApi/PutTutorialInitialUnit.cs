/*
 * Holds the reply to choosing the first unit in the tutorial: the fixed parties, party members,
 * owned units and unit records as raw string arrays, plus the unit count read as an int.
 */
using System.Collections;

namespace WebApi
{
	public class PutTutorialInitialUnit : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		//------- Columns -------
		//確定したパーティ情報配列
		public string[]	user_parties;
		//確定したパーティメンバー情報配列
		public string[]	user_party_units;
		//確定した手持ちユニット情報配列
		public string[]	user_units;
		//確定した一度でも手にしたユニット情報配列
		public string[]	user_unit_records;
		//ユーザー情報
		public int		unit_amount;

		//------- Methods -------
		public PutTutorialInitialUnit(IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			this.user_parties = Helper.ParseArrayString(data, "user_parties");
			this.user_party_units = Helper.ParseArrayString(data, "user_party_units");
			this.user_units = Helper.ParseArrayString(data, "user_units");
			this.user_unit_records = Helper.ParseArrayString(data, "user_unit_records");
			// The only scalar here, read after the four string arrays.
			Helper.Parse(data, "unit_amount", out this.unit_amount, true);
		}
	}
}
