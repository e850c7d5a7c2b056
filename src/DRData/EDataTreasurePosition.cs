namespace DRData
{
	/// <summary>
	/// Column positions in the rows that DRDataEconomyManager reads from treasures.
	/// </summary>
	public enum EDataTreasurePosition
	{
		ID = 0,
	}
}
