// Stand-in for the sign-in/social SDKs: GoogleSocial (ISocialPlatform), PlayGameServices, Prime31.FacebookAndroid.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GoogleSocial : ISocialPlatform
{
	public static bool hostSignIn = true; // host: does sign-in succeed

	class LocalUser : ILocalUser
	{
		public GoogleSocial platform;
		public bool authenticated { get; set; }
		public string userName { get { return authenticated ? "Player" : ""; } }
		public string id { get { return authenticated ? NativePluginManager.Instance.androidId : "0"; } }
		public void Authenticate(Action<bool> callback) { platform.Authenticate(this, callback); }
	}

	readonly LocalUser user;
	public GoogleSocial() { user = new LocalUser { platform = this }; }
	public ILocalUser localUser { get { return user; } }

	public void Authenticate(ILocalUser who, Action<bool> callback)
	{
		// Sign-in succeeds or fails by hostSignIn alone, and the callback runs on the next Step.
		bool ok = hostSignIn;
		user.authenticated = ok;
		EngineHost.Say(ok ? "[PlayGames] signed in" : "[PlayGames] sign-in failed");
		EngineHost.Later(() => callback?.Invoke(ok));
	}

	public void ReportScore(long score, string board, Action<bool> callback)
	{
		EngineHost.Say("[PlayGames] score " + score + " -> " + board);
		// Scores are not stored; the callback gives only whether the user is signed in.
		EngineHost.Later(() => callback?.Invoke(user.authenticated));
	}

	public void ReportProgress(string achievementID, double progress, Action<bool> callback)
	{
		EngineHost.Say("[PlayGames] achievement " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture));
		EngineHost.Later(() => callback?.Invoke(user.authenticated));
	}

	public void ShowLeaderboardUI() { EngineHost.Say("[PlayGames] leaderboard UI"); }
	public void ShowAchievementsUI() { EngineHost.Say("[PlayGames] achievements UI"); }
}

public static class PlayGameServices
{
	public static void showShareDialog(string prefillText, string urlToShare)
	{
		EngineHost.Say("[PlayGames] share: " + prefillText + " | " + urlToShare);
	}
}

namespace Prime31
{
	public static class FacebookAndroid
	{
		public static void init(bool flag) { EngineHost.Say("[Facebook] init"); }
	}
}
