/*
 * Holds the reply to clearing recently used units, rebuilding them as GetUser.UsedUnitsData from
 * the "used_units" entry fetched with CastNullable; it declares no method constant.
 */
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutClearUsedUnits : HttpResponse
	{
		//------- Columns -------
		// 更新された UsedUnits
		public GetUser.UsedUnitsData used_units;

		//------- Methods -------
		public PutClearUsedUnits(IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			this.used_units = new GetUser.UsedUnitsData(
				Helper.CastNullable<IDictionary>(data, "used_units"));
		}
	}
}
