namespace DRData
{
	/// <summary>
	/// Column positions in the rows that DRDataEconomyManager reads from treasure_groups.
	/// </summary>
	public enum EDataTreasureSetPosition
	{
		ID = 0,
	}
}
