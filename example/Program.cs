// The console: builds the game, runs its frames on simulated time and takes the player's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	const string Help = @"commands:
  start, restart, pause, resume     the buttons of the menu, lose, game and pause screens
  tap, swipe, hold SECONDS, drag    touch the screen (drag: the save-me and rate-us handles)
  click [BUTTON]                    give up on save-me/rate-us, or click any button by name
  back                              the device's back key
  shop, buy, restore, return        the shop (return also leaves settings)
  settings, language                settings and its language switch
  sound on|off, music on|off        settings' switches
  share, rate, leaderboard, achievements
  yes, no                           answer the open popup or native alert
  offline, online                   the device's network
  wait SECONDS, help, quit";

	/// <summary>
	/// Maps one-word commands to button names for Click; Touch looks here only after its own cases,
	/// so sound, music, click and the gestures never reach this table.
	/// </summary>
	static readonly Dictionary<string, string> buttons = new Dictionary<string, string>
	{
		{ "start", "Start" }, { "restart", "Restart" }, { "pause", "Pause" }, { "resume", "Resume" },
		{ "shop", "Shop" }, { "buy", "Buy" }, { "restore", "Restore" }, { "return", "Return" },
		{ "settings", "Settings" }, { "language", "Language" }, { "share", "Share" }, { "rate", "Rate" },
		{ "leaderboard", "Leaderboard" }, { "achievements", "Achievements" }, { "yes", "Yes" }, { "no", "No" },
	};

	public static Game game;

	static void Main()
	{
		string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
		// With GAME_DATA_DIR set, the folder is created if needed and handed to the engine as its
		// data path; otherwise the data path is left alone.
		if (!string.IsNullOrEmpty(dir))
		{
			Directory.CreateDirectory(dir);
			EngineHost.SetDataPath(dir);
		}
		// Wait, within reason, for the server's settings, so the first screen shows them.
		int answers = 0;
		// A success adds 1 and a failure 2, so the wait ends after two successes, any failure, or
		// 5 real seconds. Listening starts before Build, so answers sent while building count too.
		Messenger.AddListener("SettingsDownloaded", () => answers++);
		Messenger.AddListener("SettingsDownloadedFailure", () => answers += 2);
		game = GameWorld.Build();
		DateTime until = DateTime.Now.AddSeconds(5);
		Pass(1f);
		while (answers < 2 && DateTime.Now < until) Pass(0.1f);
		Pass(0.5f);
		Show();
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0) continue;
			if (Console.IsInputRedirected) Console.WriteLine("> " + line.Trim());
			string refused = Command(line);
			// null means the command was carried out, so the new screen is shown; an empty string
			// means nothing to report and no new screen, as after help.
			if (refused != null)
			{
				if (refused.Length > 0) Console.WriteLine(refused);
				continue;
			}
			Show();
			if (EngineHost.QuitRequested) Console.WriteLine("(the game has quit)");
		}
		// When input runs out without the game quitting, the console asks it to quit and prints
		// what that produced, since Show will not run again.
		if (EngineHost.QuitRequested) return;
		Application.Quit();
		foreach (string s in EngineHost.Said) Console.WriteLine(s);
	}

	// Delivers one command line to the game and lets time pass; says why when it is refused
	// (then nothing changes). Tests drive the game through it as a player would.
	public static string Command(string line)
	{
		// The line is lower-cased and split on spaces, and only the first two words count, so
		// "hold 2 now" is hold with the argument "2".
		string[] w = line.Trim().ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		return w.Length == 0 ? "" : Do(w[0], w.Length > 1 ? w[1] : null);
	}

	static string Do(string cmd, string arg)
	{
		float seconds;
		// Read once before acting: while an alert is open, back and no both press button -1, yes
		// presses 0, and other touch and button commands are refused.
		bool alert = NativePluginManager.alertButtons != null;
		switch (cmd)
		{
			case "help":
				Console.WriteLine(Help);
				return "";
			case "quit":
				Application.Quit();
				return null;
			case "wait":
				if (!Seconds(arg, out seconds)) return "wait needs seconds, e.g. wait 3";
				Pass(seconds);
				return null;
			case "offline":
			case "online":
				Application.internetReachability = cmd == "online" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
				break;
			case "back":
				if (alert) NativePluginManager.PressAlertButton(-1);
				else EngineHost.PressKey(KeyCode.Escape);
				break;
			default:
				if (alert && (cmd == "yes" || cmd == "no")) NativePluginManager.PressAlertButton(cmd == "yes" ? 0 : -1);
				else if (alert) return "a native alert is open: answer yes or no (or back)";
				else
				{
					string refused = Touch(cmd, arg);
					if (refused != null) return refused;
				}
				break;
		}
		// After an accepted action, one simulated second passes, then up to 20 tenths more while a
		// view change is under way; wait and quit return earlier and skip this.
		if (!EngineHost.QuitRequested) Pass(1f);
		for (int i = 0; i < 20 && MainViewManager.Instance.IsViewChanging; i++) Pass(0.1f);
		return null;
	}

	static string Touch(string cmd, string arg)
	{
		float seconds;
		GameObject target = game.TouchTarget();
		switch (cmd)
		{
			case "tap":
			case "swipe":
			case "drag":
			case "hold":
				// hold's seconds are checked first, so the float.Parse below only ever sees a
				// number from 0 to 600.
				if (cmd == "hold" && !Seconds(arg, out seconds)) return "hold needs seconds, e.g. hold 1";
				if (!game.Touchable(target)) return "nothing to touch here";
				if (cmd == "tap") UICamera.Tap(target);
				else if (cmd == "swipe") UICamera.Swipe(target, new Vector2(0f, 600f));
				else if (cmd == "drag") UICamera.Drag(target, new Vector2(600f, 0f));
				else UICamera.Hold(target, float.Parse(arg, CultureInfo.InvariantCulture));
				return null;
			case "sound":
			case "music":
				if (arg != "on" && arg != "off") return cmd + " needs on or off";
				bool on = cmd == "sound" ? SoundExtensions.IsSoundsOn : SoundExtensions.IsMusicOn;
				// The switch is clicked only to change its state: "sound off" clicks Sounds while
				// sounds are on, and is refused while they are already off.
				if (on == (arg == "on")) return cmd + " is already " + arg;
				return Click(cmd == "sound" ? "Sounds" : "Music");
			case "click":
				return Click(arg ?? "Skip");
		}
		string name;
		if (buttons.TryGetValue(cmd, out name)) return Click(name);
		return "unknown command: " + cmd + " (help lists the commands)";
	}

	static string Click(string name)
	{
		UIButton b = game.Button(name);
		if (b == null) return "no " + name + " button on this screen";
		UICamera.Tap(b.gameObject);
		return null;
	}

	static bool Seconds(string arg, out float seconds)
	{
		// Uses invariant culture with NumberStyles.Float: "1.5" passes, while "1,5", a missing
		// argument, negatives and values over 600 fail.
		return float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0f && seconds <= 600f;
	}

	// Frames of simulated time; a short real pause each lets the server's answers arrive.
	static void Pass(float seconds)
	{
		// At least one frame runs, even for 0 seconds, and the 1e-4 margin keeps float rounding in
		// t from adding a frame: with 0.25 s frames, Pass(1) steps at t = 0, 0.25, 0.5 and 0.75.
		for (float t = 0f; t < seconds - 1e-4f || t == 0f; t += EngineHost.FrameSeconds)
		{
			EngineHost.Step();
			Thread.Sleep(1);
		}
	}

	static void Show()
	{
		foreach (string s in EngineHost.Said) Console.WriteLine(s);
		EngineHost.Said.Clear();
		Console.WriteLine(game.Screen());
		Console.WriteLine();
	}
}
