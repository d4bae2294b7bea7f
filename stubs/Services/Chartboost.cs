// Stand-in for the interstitial ad SDK behind ChartboostManager as the game calls it.
using UnityEngine;

public class ChartboostManager
{
	public static bool hostReady = true; // host: is an interstitial available

	public static ChartboostManager Instance { get; } = new ChartboostManager();

	public void ShowInterstitial()
	{
		EngineHost.Say(hostReady ? "[Chartboost] interstitial shown" : "[Chartboost] interstitial not ready");
	}
}
