// Stand-in for the Google Play Games plug-in (GooglePlayGames.PlayGamesPlatform): the Social platform with a local user who is never signed in.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;

		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PlayGamesPlatform();
				}
				return instance;
			}
		}

		/// <summary>Makes this platform the one behind UnityEngine.Social.</summary>
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser
		{
			get { return user; }
		}

		/// <summary>Progress cannot be sent without a signed-in player: the callback gets false.</summary>
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (callback != null)
			{
				callback(false);
			}
		}

		/// <summary>There is no achievements screen without a signed-in player.</summary>
		public void ShowAchievementsUI()
		{
		}

		public void SignOut()
		{
		}
	}

	/// <summary>The player as Play Games sees them: sign-in is never granted here.</summary>
	public class PlayGamesLocalUser : ILocalUser
	{
		public string userName
		{
			get { return ""; }
		}

		public string id
		{
			get { return ""; }
		}

		public bool authenticated
		{
			get { return false; }
		}

		public void Authenticate(Action<bool> callback)
		{
			if (callback != null)
			{
				callback(false);
			}
		}
	}
}
