// Stand-in for the Unity engine: the Social API (static Social forwarding to the active platform) and its interfaces.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public class Social
	{
		/// <summary>
		/// Active is null until it is set in this stub, so every forwarding call below silently
		/// does nothing. Unity supplies a default platform.
		/// </summary>
		public static ISocialPlatform Active { get; set; }
		public static ILocalUser localUser { get { return Active?.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active?.ReportScore(score, board, callback); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active?.ReportProgress(achievementID, progress, callback); }
		public static void ShowLeaderboardUI() { Active?.ShowLeaderboardUI(); }
		public static void ShowAchievementsUI() { Active?.ShowAchievementsUI(); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
		string userName { get; }
		string id { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void Authenticate(ILocalUser user, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowLeaderboardUI();
		void ShowAchievementsUI();
	}

	public enum TimeScope { Today, Week, AllTime }
}
