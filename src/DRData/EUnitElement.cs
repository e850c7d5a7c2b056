namespace DRData
{
	/// <summary>
	/// The elements a skill's element flags cover, one flag for each in EElement order (Fire to
	/// None); NUM is how many, the length of such a flag array.
	/// </summary>
	public enum EUnitElement
	{
		NUM = 6,
	}
}
