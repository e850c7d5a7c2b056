/*
 * Derives a build timestamp from the executing assembly's version: Build counts days after the
 * base date in the code, and Revision counts two-second steps; e.g. Build 10 and Revision 100 give
 * ten days and 200 seconds after that date.
 */
using System;
using System.Reflection;

public class SysAssembly
{
	public static DateTime BuildDateTime {
		get {
			Assembly assm = Assembly.GetExecutingAssembly();
			AssemblyName assmName = assm.GetName();
			var v = assmName.Version;

			DateTime dt = new DateTime(2000, 1, 1);
			dt = dt.AddDays(v.Build);
			dt = dt.AddSeconds(v.Revision * 2);

			return dt;
		}
	}
}
