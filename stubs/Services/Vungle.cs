// Stand-in for the video ad SDK behind the Vungle and AdFinishedEventArgs types as the game calls it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdFinishedEventArgs
{
	public bool IsCompletedView { get; }
	public AdFinishedEventArgs(bool completed) { IsCompletedView = completed; }
}

public static class Vungle
{
	public static bool hostReady = true;     // host: is an ad available after init
	public static bool hostCompleted = true; // host: does a played ad end as a completed view

	static bool initialised;
	public static event Action onAdStartedEvent;
	public static event Action<AdFinishedEventArgs> onAdFinishedEvent;
	public static event Action<bool> adPlayableEvent;

	public static void init(string androidAppId, string iosAppId, string windowsAppId)
	{
		EngineHost.Later(() => { initialised = true; adPlayableEvent?.Invoke(hostReady); });
	}

	public static bool isAdvertAvailable() { return initialised && hostReady; }

	public static void playAdWithOptions(Dictionary<string, object> options)
	{
		bool completed = hostCompleted;
		bool incentivized = options != null && options.TryGetValue("incentivized", out object v) && v is bool b && b;
		EngineHost.Say("[Vungle] " + (incentivized ? "rewarded " : "") + "ad played -> " + (completed ? "completed" : "closed early"));
		EngineHost.Later(() => {
			onAdStartedEvent?.Invoke();
			onAdFinishedEvent?.Invoke(new AdFinishedEventArgs(completed));
		});
	}

	public static void onPause() { }
	public static void onResume() { }
}
