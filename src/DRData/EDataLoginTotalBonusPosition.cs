namespace DRData
{
	/// <summary>
	/// Column positions in the rows that DRDataEconomyManager reads from login_total_bonuses.
	/// </summary>
	public enum EDataLoginTotalBonusPosition
	{
		ID = 0,
	}
}
