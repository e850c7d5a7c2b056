namespace DRData
{
	/// <summary>
	/// Column positions in the rows that DRDataEconomyManager reads from user_presents.
	/// </summary>
	public enum EDataUserPresentPosition
	{
		ID = 0,
	}
}
