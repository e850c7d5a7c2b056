namespace DRData
{
	/// <summary>
	/// Column positions in the rows that DRDataEconomyManager reads from user_party_possessions.
	/// </summary>
	public enum EDataUserPartyPossessionPosition
	{
		ID = 0,
	}
}
