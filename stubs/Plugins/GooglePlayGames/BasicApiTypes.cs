// Stand-in for the Google Play Games plug-in: the types that src/GooglePlayGames names (configuration, token client, player stats, status codes, invitation, event).
namespace GooglePlayGames
{
	public class TokenClient
	{
	}
}

namespace GooglePlayGames.Native
{
	public class PlatformConfiguration
	{
	}
}

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
	}

	public class PlayerStats
	{
	}

	/// <summary>Greater than zero is success (see CommonTypesUtil.StatusIsSuccess).</summary>
	public enum ResponseStatus
	{
		Success = 1,
		NotAuthorized = -1
	}

	public enum CommonStatusCodes
	{
		Success = 0,
		SignInRequired = 4
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
	}
}

namespace GooglePlayGames.BasicApi.Events
{
	public interface IEvent
	{
	}
}
