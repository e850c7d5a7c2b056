namespace DRData
{
	/// <summary>
	/// Column positions in the rows that DRDataEconomyManager reads from fragment_soul_exchange_rewards.
	/// </summary>
	public enum EDataFragmentSoulExchangeRewardPosition
	{
		ID = 0,
	}
}
