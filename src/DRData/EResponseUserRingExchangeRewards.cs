namespace DRData
{
	/// <summary>
	/// Column positions in a user_ring_exchange_rewards row (id, user_id, ring_exchange_reward_id, ...) as the server sends it.
	/// </summary>
	public enum EResponseUserRingExchangeRewards
	{
		RingExchangeRewardID = 2,
	}
}
