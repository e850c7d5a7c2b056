// Stands in for the Unity engine: Social and UnityEngine.SocialPlatforms (no platform here: the local user is never signed in).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
	}

	internal sealed class LocalUserStandIn : ILocalUser
	{
		public bool authenticated { get { return false; } }
		/// <summary>
		/// Authenticate always reports failure and authenticated stays false, so no user is ever
		/// signed in here; in Unity the active platform decides the outcome.
		/// </summary>
		public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
	}
	internal sealed class PlatformStandIn : ISocialPlatform
	{
		readonly ILocalUser user = new LocalUserStandIn();
		public ILocalUser localUser { get { return user; } }
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
		public void ShowAchievementsUI() { }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform platform = new PlatformStandIn();
		public static ISocialPlatform Active { get { return platform; } set { platform = value ?? new PlatformStandIn(); } }
		public static ILocalUser localUser { get { return platform.localUser; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { platform.ReportProgress(achievementID, progress, callback); }
		public static void ShowAchievementsUI() { platform.ShowAchievementsUI(); }
	}
}
