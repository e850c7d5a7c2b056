/// <summary>
/// Values of the user data that the screens compare against.
/// </summary>
public static class DRDataConstant
{
	/// <summary>
	/// The team of the player (team_id of the user data); 0 is no team.
	/// </summary>
	public enum Team
	{
		None = 0,
		White = 1,
		Red = 2,
	}
}
