namespace DRData
{
	/// <summary>
	/// Column positions in a user_treasures row (id, user_id, treasure_id, amount) as the server sends it.
	/// </summary>
	public enum EResponseUserTreasures
	{
		TreasureID = 2,
	}
}
