// Stand-in for the Google Play services binding (Com.Google.Android.Gms): the types that src/Com names (Status, PendingResult, GoogleApiClient, the player-stats result object).
namespace Com.Google.Android.Gms.Common.Api
{
	public class Status
	{
	}

	public class PendingResult<R> where R : Result
	{
	}

	public class GoogleApiClient
	{
	}
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public class Stats_LoadPlayerStatsResultObject : Stats_LoadPlayerStatsResult
	{
		readonly Com.Google.Android.Gms.Common.Api.Status status;
		readonly PlayerStats playerStats;

		public Stats_LoadPlayerStatsResultObject(Com.Google.Android.Gms.Common.Api.Status status, PlayerStats playerStats)
		{
			this.status = status;
			this.playerStats = playerStats;
		}

		public Com.Google.Android.Gms.Common.Api.Status getStatus()
		{
			return status;
		}

		public PlayerStats getPlayerStats()
		{
			return playerStats;
		}
	}
}
