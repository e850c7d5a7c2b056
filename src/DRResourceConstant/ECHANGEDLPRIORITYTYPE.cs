/*
 * Two-value setting with TOHIGH = 0 and TOLOW = 1, so the default is TOHIGH.
 */
namespace DRResourceConstant
{
	public enum ECHANGEDLPRIORITYTYPE
	{
		TOHIGH = 0,
		TOLOW = 1,
	}
}
