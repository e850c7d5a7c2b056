using System;

namespace DRData.DRDataExtension
{
	/// <summary>
	/// The DRUtility.Data conversions of database values, as extension methods on the values read.
	/// </summary>
	public static class DRDataValueExtension
	{
		public static bool DBIntegerToBool(this int value)
		{
			return DRUtility.Data.DBIntegerToBool(value);
		}

		public static DateTime StringToDateTime(this string text)
		{
			return DRUtility.Data.StringToDateTime(text);
		}
	}
}
