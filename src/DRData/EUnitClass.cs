namespace DRData
{
	/// <summary>
	/// The classes a skill's class flags cover, one flag for each in EClass order (Knight to
	/// GoldSacrifice); NUM is how many, the length of such a flag array.
	/// </summary>
	public enum EUnitClass
	{
		NUM = 15,
	}
}
