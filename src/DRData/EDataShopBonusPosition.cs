namespace DRData
{
	/// <summary>
	/// Column positions in the rows that DRDataEconomyManager reads from shop_item_set_bonuses.
	/// </summary>
	public enum EDataShopBonusPosition
	{
		ID = 0,
	}
}
