namespace DRData
{
	/// <summary>
	/// Column positions in the rows that DRDataEconomyManager reads from login_boards.
	/// </summary>
	public enum EDataLoginBonusTablePosition
	{
		ID = 0,
	}
}
