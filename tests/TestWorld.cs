// The shared fixture: a game world built by the start's own code on a fresh preferences folder, the server stand-in in process.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using GameAnalyticsSDK;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using Control = GameManager.ControlType;

/// <summary>
/// Launches the whole game on its own temporary folder and drives it frame by frame; Dispose resets
/// the world and deletes the folder. The server is static and shared by all instances.
/// </summary>
public sealed class TestWorld : IDisposable
{
	/// <summary>
	/// Binding to port 0 lets the OS pick a loopback port. The listener closes at once, and the
	/// number is used for the whole process.
	/// </summary>
	public static readonly int Port = FreePort();
	/// <summary>
	/// ServerUp starts the server only when none is listening, so a test that calls ServerDown gets
	/// it back at the next construction or Dispose.
	/// </summary>
	static HttpListener server;
	public readonly string Dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	public Game G;
	public bool SettingsFailed;

	// Before any test touches NetworkController or GameSettings, whose URLs are read once.
	[ModuleInitializer]
	internal static void PointAtServer()
	{
		string url = "http://127.0.0.1:" + Port + "/";
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
		NetworkController.BASE_URL = url;
	}

	public TestWorld(bool launch = true)
	{
		Directory.CreateDirectory(Dir);
		ServerUp();
		// Purchases owned in an earlier test would otherwise carry over.
		GoogleIAB.owned.Clear();
		// Passing false lets a test prepare state before calling Launch itself.
		if (launch) Launch();
	}

	public static void ServerUp()
	{
		if (server == null || !server.IsListening) server = GameServer.GameServerHost.Start(Port, Path.Combine(AppContext.BaseDirectory, "data"));
	}

	public static void ServerDown()
	{
		if (server != null) server.Close();
		server = null;
	}

	// A launch of the program on this folder: what a new process starts with, then the main menu once the settings are answered.
	public Game Launch()
	{
		EngineHost.ResetWorld();
		EngineHost.SetDataPath(Dir);
		CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
		// Static fields survive ResetWorld, so each one the game reads is set back to a start
		// value, as a new process would have it.
		Advertisement.hostReady = BannerView.hostLoaded = InterstitialAd.hostLoaded = ChartboostManager.hostReady = true;
		Vungle.hostReady = Vungle.hostCompleted = GoogleSocial.hostSignIn = true;
		Advertisement.hostResult = ShowResult.Finished;
		BannerView.visible = GoogleIAB.paidForTests = false;
		NativePluginManager.alertId = null;
		NativePluginManager.alertButtons = null;
		NativePluginManager.alertOnButton = null;
		GameAnalytics.Events.Clear();
		ScoreManager.lastScore = ScoreManager.gameFailScore = 0;
		GameManager.objectiveTransition = UserPrefs.protectedDataChanged = false;
		ShareContent.onScreenShotAction = delegate { };
		UICamera.onDrag = null;
		ControlEventsProvider.onTap = null;
		ControlEventsProvider.onSwipe = null;
		ControlEventsProvider.onHold = null;
		ControlEventsProvider.onPress = null;
		Static(typeof(GameLocalization), "currentLanguage", "");
		Static(typeof(LoseView), "keyPhrase", "default");
		((IDictionary)typeof(Messenger).GetField("eventTable", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		int answers = 0;
		SettingsFailed = false;
		// Each success adds 1 and a failure adds 2, so the wait needs two successes or any
		// failure. The listeners go in before Build so no message is missed.
		Messenger.AddListener("SettingsDownloaded", () => answers++);
		Messenger.AddListener("SettingsDownloadedFailure", () => { answers += 2; SettingsFailed = true; });
		G = GameWorld.Build();
		DateTime start = DateTime.Now;
		while (!(answers >= 2 && G.CurrentView == G.mainMenu && !Changing))
		{
			// The limit is 20 real seconds, and the failure message carries a dump of the screen.
			Assert.True(DateTime.Now < start.AddSeconds(20), "no main menu with settings answered\n" + G.Screen());
			Frame();
		}
		return G;
	}

	public void Dispose()
	{
		EngineHost.ResetWorld();
		ServerUp();
		try { Directory.Delete(Dir, true); } catch (IOException) { }
	}

	static void Static(Type t, string field, object value) { t.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value); }

	static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	// Frames of simulated time; a short real pause each lets the server's answers arrive.
	public void Run(float seconds)
	{
		// The t == 0 term makes even Run(0) step one frame. The small slack stops float rounding
		// from adding an extra frame.
		for (float t = 0f; t < seconds - 1e-4f || t == 0f; t += EngineHost.FrameSeconds) Frame();
	}

	static void Frame()
	{
		EngineHost.Step();
		Thread.Sleep(1);
	}

	public bool Until(Func<bool> done, float seconds = 10)
	{
		// done is checked before each frame, so Until returns true without stepping if it already
		// holds, and false once more than the given seconds of simulated frames have passed.
		for (float t = 0f; !done(); t += EngineHost.FrameSeconds)
		{
			if (t > seconds) return false;
			Frame();
		}
		return true;
	}

	public static bool Changing { get { return MainViewManager.Instance.IsViewChanging; } }
	public bool At(GameObject view, float seconds = 10) { return Until(() => G.CurrentView == view && !Changing, seconds); }
	/// <summary>
	/// One second, then up to two more for any view change to finish; the result of that wait is
	/// ignored.
	/// </summary>
	public void Settle() { Run(1f); Until(() => !Changing, 2f); }
	public string Screen { get { return G.Screen(); } }
	public bool Shows(string text) { return G.Screen().Contains(text); }
	public static bool Said(string part) { return EngineHost.Said.Exists(l => l.Contains(part)); }
	public static string Pref(string key) { return PlayerPrefs.GetString(key); }
	public static GameSettings Settings { get { return Singleton<GameSettings>.Instance; } }
	/// <summary>
	/// First throws if the current language has no phrase with that id.
	/// </summary>
	public static string Phrase(string id) { return Settings.Phrases.First(p => p.id == id && p.language == GameLocalization.CurrentLanguage).phrase; }

	// The player's touches, as the console's commands deliver them.
	GameObject Target()
	{
		GameObject t = G.TouchTarget();
		Assert.True(G.Touchable(t), "nothing to touch\n" + G.Screen());
		return t;
	}

	public void Tap() { UICamera.Tap(Target()); }
	public void Swipe() { UICamera.Swipe(Target(), new Vector2(0f, 600f)); }
	public void Drag() { UICamera.Drag(Target(), new Vector2(600f, 0f)); }
	public void Hold(float seconds) { UICamera.Hold(Target(), seconds); }

	public void Click(string name, bool settle = true)
	{
		UIButton b = G.Button(name);
		Assert.True(b != null, "no " + name + " button\n" + G.Screen());
		UICamera.Tap(b.gameObject);
		// Passing false returns right after the tap, so the caller can watch the transition
		// itself.
		if (settle) Settle();
	}

	public void Back()
	{
		// An open native alert takes the cancel button, -1; otherwise Escape is pressed.
		if (NativePluginManager.alertButtons != null) NativePluginManager.PressAlertButton(-1);
		else EngineHost.PressKey(KeyCode.Escape);
		Settle();
	}

	public void Alert(bool yes)
	{
		Assert.NotNull(NativePluginManager.alertButtons);
		NativePluginManager.PressAlertButton(yes ? 0 : -1);
		Settle();
	}

	// Play: read the shown objective, find what it asks, answer with those gestures.
	public static GameManager GM { get { return Singleton<GameManager>.Instance; } }
	public string Objective { get { return GM.objectiveLabel.text; } }
	public int Score { get { return int.Parse(GM.scoreLabel.text); } }
	public bool Ready() { return Until(() => !GameManager.objectiveTransition && Objective.Length > 0, 3); }

	public List<Control> Asked()
	{
		Assert.True(Ready(), "no objective\n" + G.Screen());
		GameSettings s = Singleton<GameSettings>.Instance;
		// The shown text is matched back to phrase ids in every language. The first level
		// objective with one of those keys gives the gestures to answer.
		List<string> keys = s.Phrases.Where(p => p.phrase == Objective).Select(p => p.id).ToList();
		LevelObjective asked = s.LevelSettings.SelectMany(l => l.objectives).FirstOrDefault(o => o.phraseKeys.Any(keys.Contains));
		Assert.True(asked != null, "unknown objective: " + Objective);
		return asked.objective.controls;
	}

	public void Do(Control c)
	{
		if (c == Control.Tap) Tap();
		else if (c == Control.Swipe) Swipe();
		else Hold(Singleton<GameSettings>.Instance.press_Hold_Duration + 0.1f);
		EngineHost.Step();
	}

	public void Meet()
	{
		int score = Score;
		foreach (Control c in Asked()) Do(c);
		// The score must rise within 5 simulated seconds after the gestures.
		Assert.True(Until(() => Score > score, 5), "objective not met: " + Objective);
	}

	public void PlayTo(int score) { while (Score < score) Meet(); }

	public void Miss()
	{
		List<Control> asked = Asked();
		// The wrong answer is Tap when the first asked gesture is Swipe, and Swipe otherwise,
		// including when nothing is asked.
		Do(asked.Count > 0 && asked[0] == Control.Swipe ? Control.Tap : Control.Swipe);
		Assert.False(GM.isGameGoing);
	}

	// Starts a game from the menu or the lose view and ends it at once; returns the view it leads to.
	public GameObject LoseAt(int score)
	{
		// The button to press depends on whether the lose view or the menu is showing.
		Click(G.CurrentView == G.lose ? "Restart" : "Start", false);
		Assert.True(At(G.gameView));
		PlayTo(score);
		Miss();
		Assert.True(Until(() => G.CurrentView != G.gameView && !Changing, 5));
		return G.CurrentView;
	}
}
