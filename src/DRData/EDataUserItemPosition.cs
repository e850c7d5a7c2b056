namespace DRData
{
	/// <summary>
	/// Column positions in the rows that DRDataEconomyManager reads from user_items.
	/// </summary>
	public enum EDataUserItemPosition
	{
		ID = 0,
	}
}
