namespace DRData
{
	/// <summary>
	/// Keys of the clear condition JSON (quest_clear_conditions.value), written there as decimal
	/// strings.
	/// </summary>
	public enum EQuestClearConditionValueType
	{
		AllowElementType = 1,
		AllowClassType = 2,
		Unuse = 3,
		UnHit = 4,
		UnGold = 5,
		UnTimer = 6,
		LimitCostMin = 7,
		UnUnitDuplication = 8,
		UnContinue = 9,
		UnBattleItem = 10,
		AllowLeaderElementType = 11,
		AllowLeaderClassType = 12,
		AllowLeaderRarity = 13,
		AllowLeaderCost = 14,
	}
}
