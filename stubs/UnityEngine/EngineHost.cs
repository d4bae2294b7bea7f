// Stand-in for the Unity engine: the host side (frame loop, simulated time, keys) plus Time, Input, Screen, Debug, Application.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static float FrameSeconds = 1f / 30f;
		public static int FrameCount { get; private set; }
		public static readonly List<string> Said = new List<string>();
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static bool QuitRequested { get; internal set; }

		internal class Pending { internal MonoBehaviour target; internal MethodInfo method; internal double at; }

		internal static double now;
		internal static readonly List<GameObject> objects = new List<GameObject>(), dead = new List<GameObject>();
		internal static readonly List<Component> comps = new List<Component>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		static readonly List<Action> later = new List<Action>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		const double Eps = 1e-5;

		// One frame: Later actions, Start, Update, coroutines, Invoke, end-of-frame coroutines, removal of the destroyed.
		public static void Step()
		{
			FrameCount++;
			now += FrameSeconds;
			keys.Clear();
			keys.UnionWith(pressed);
			pressed.Clear();
			Action[] acts = later.ToArray();
			later.Clear();
			foreach (Action a in acts)
			{
				try { a(); } catch (Exception e) { Life.Report(e); }
			}
			foreach (Component c in comps.ToArray())
				if (c is MonoBehaviour b && !b.started && b.enabledCalled && !b.destroyed) { b.started = true; Life.Call(b, "Start"); }
			foreach (Component c in comps.ToArray())
				if (c is MonoBehaviour b && b.started && b.enabledCalled && !b.destroyed) Life.Call(b, "Update");
			foreach (Routine r in routines.ToArray())
				if (!r.done && !r.eof && FrameCount > r.frame && now >= r.until - Eps) r.Step();
			foreach (Pending p in invokes.Where(i => i.at <= now + Eps).OrderBy(i => i.at).ToArray())
			{
				if (invokes.Remove(p) && !p.target.destroyed) Life.Invoke(p.target, p.method, null);
			}
			foreach (Routine r in routines.ToArray()) if (!r.done && r.eof) r.Step();
			routines.RemoveAll(r => r.done);
			foreach (GameObject g in dead.ToArray())
			{
				g.transform.parent?.children.Remove(g.transform);
				objects.Remove(g);
			}
			dead.Clear();
			keys.Clear();
		}

		public static void Run(float seconds)
		{
			double end = now + seconds;
			do Step(); while (now < end - Eps);
		}

		public static void Later(Action action) { later.Add(action); }
		public static void PressKey(KeyCode key) { pressed.Add(key); }
		public static void Say(string line) { Said.Add(line); }

		public static void SetDataPath(string folder)
		{
			Application.persistentDataPath = folder;
			PlayerPrefs.Reload();
		}

		public static void ResetWorld()
		{
			// A teardown may create objects (a singleton asked for in OnDisable): destroy those too.
			for (int i = 0; i < 5 && objects.Exists(g => !g.destroyed); i++)
				foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.transform.parent is null) Object.Destroy(g);
			objects.Clear(); dead.Clear(); comps.Clear(); routines.Clear(); invokes.Clear(); later.Clear();
			keys.Clear(); pressed.Clear(); Said.Clear();
			now = 0; FrameCount = 0; QuitRequested = false;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			RenderTexture.active = null;
		}
	}

	public class Time
	{
		/// <summary>
		/// Always the fixed FrameSeconds, not measured frame time.
		/// </summary>
		public static float deltaTime { get { return EngineHost.FrameSeconds; } }
		public static float time { get { return (float)EngineHost.now; } }
		/// <summary>
		/// Simulated time, the same as Time.time, whereas Unity gives real time that keeps running.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)EngineHost.now; } }
		public static int frameCount { get { return EngineHost.FrameCount; } }
	}

	public class Input
	{
		public static bool GetKeyDown(KeyCode key) { return EngineHost.keys.Contains(key); }
	}

	public class Screen
	{
		/// <summary>
		/// Fixed portrait size and dpi, whatever the machine's display.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
		public static float dpi { get { return 320f; } }
	}

	public class Debug
	{
		static readonly bool verbose = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_VERBOSE"));
		/// <summary>
		/// Writes to standard error only when GAME_VERBOSE is set and otherwise drops the message,
		/// unlike Unity, which always logs.
		/// </summary>
		public static void Log(object message) { if (verbose) Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { if (verbose) Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { if (verbose) Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { if (verbose) Console.Error.WriteLine(exception); }
	}

	public class Application
	{
		static string dataPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR") is string s && s.Length > 0
			? s : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");

		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(dataPath); return dataPath; }
			internal set { dataPath = value; }
		}

		public static SystemLanguage systemLanguage
		{
			get
			{
				// Only seven languages are told apart; any other culture reports English.
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "ru": return SystemLanguage.Russian;
					case "uk": return SystemLanguage.Ukrainian;
					case "de": return SystemLanguage.German;
					case "fr": return SystemLanguage.French;
					case "es": return SystemLanguage.Spanish;
					case "it": return SystemLanguage.Italian;
					case "pt": return SystemLanguage.Portuguese;
					default: return SystemLanguage.English;
				}
			}
		}

		public static void Quit()
		{
			// OnApplicationQuit goes at once to each MonoBehaviour not destroyed, but nothing
			// stops the program: only QuitRequested is set, whereas Unity closes the application.
			foreach (Component c in EngineHost.comps.ToArray()) if (c is MonoBehaviour && !c.destroyed) Life.Call(c, "OnApplicationQuit");
			EngineHost.QuitRequested = true;
		}
	}
}
