namespace DRData
{
	/// <summary>
	/// Column positions in a user_fragment_soul_exchange_rewards row (id, user_id, fragment_soul_exchange_reward_id, ...) as the server sends it.
	/// </summary>
	public enum EResponseUserFragmentSoulExchangeRewards
	{
		FragmentSoulExchangeRewardID = 2,
	}
}
