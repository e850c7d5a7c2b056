/*
 * EURL lists server targets by implicit index 0–12, and EURLTYPE repeats that order with explicit
 * numbers.
 */
namespace DRWWWConstant
{
	/// <summary>
	/// ProjectMode
	/// 
	/// </summary>
	public enum EURL
	{
		Dalririx,
		Review,
		Master02,
		Develop05,
		Master03,
		Develop08,
		Develop07,
		Develop06,
		Develop09,
		Test02,
		Test03,
		Local,
		GUID,
	}

	public enum EURLTYPE
	{
		RELEASE_DALRIRIX = 0,
		RELEASE_REVIEW = 1,
		RELEASE_MASTER02 = 2,
		RELEASE_DEVELOP05 = 3,
		RELEASE_MASTER03 = 4,
		RELEASE_DEVELOP08 = 5,
		RELEASE_DEVELOP07 = 6,
		RELEASE_DEVELOP06 = 7,
		RELEASE_DEVELOP09 = 8,
		RELEASE_TEST02 = 9,
		RELEASE_TEST03 = 10,
		RELEASE_LOCAL = 11,

		/// <summary>
		/// DEBUG sits outside the 0–11 run, so no EURL index casts to it.
		/// </summary>
		DEBUG = 999
	}
}
