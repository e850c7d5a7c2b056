namespace DRData
{
	/// <summary>
	/// Column positions in a user_shop_item_set_bonuses row (id, user_id, shop_item_set_bonus_id, ...) as the server sends it.
	/// </summary>
	public enum EResponseUserShopBonus
	{
		ShopItemSetBonusID = 2,
	}
}
