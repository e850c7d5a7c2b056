namespace DRData
{
	/// <summary>
	/// Column positions in the rows that DRDataEconomyManager reads from ring_exchange_rewards.
	/// </summary>
	public enum EDataRingExchangeRewardPosition
	{
		ID = 0,
	}
}
