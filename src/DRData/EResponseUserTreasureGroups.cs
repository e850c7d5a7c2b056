namespace DRData
{
	/// <summary>
	/// Column positions in a user_treasure_groups row (id, user_id, treasure_group_id, reward_obtained) as the server sends it.
	/// </summary>
	public enum EResponseUserTreasureGroups
	{
		TreasureGroupID = 2,
	}
}
