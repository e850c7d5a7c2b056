namespace DRData
{
	/// <summary>
	/// The player's ordinary battle items: the user table they are kept in. DRDataBattleItemManager
	/// loads and replaces its rows.
	/// </summary>
	public static class DRDataNormalBattleItemManager
	{
		public const string TableName = "user_battle_items";
	}
}
