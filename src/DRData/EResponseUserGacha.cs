namespace DRData
{
	/// <summary>
	/// Column positions in a user_gachas row (id, user_id, gacha_id, params) as the server sends it.
	/// </summary>
	public enum EResponseUserGacha
	{
		GachaID = 2,
	}
}
