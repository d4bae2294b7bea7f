// Stand-in for the video ad SDK of namespace UnityEngine.Advertisements as the game calls it.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool hostReady = true;                       // host: is a video ready in every placement
		public static ShowResult hostResult = ShowResult.Finished; // host: how a shown video ends

		public static bool IsReady(string placementId) { return hostReady; }

		public static void Show(string placementId, ShowOptions options)
		{
			ShowResult result = hostReady ? hostResult : ShowResult.Failed;
			EngineHost.Say("[UnityAds] video shown: " + placementId + " -> " + result);
			EngineHost.Later(() => options?.resultCallback?.Invoke(result));
		}
	}
}
