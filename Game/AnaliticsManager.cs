/*
 * Forwards screen, event and purchase calls to every AnalyticsInterface currently in the static
 * active list. Nothing is stored here; the set of targets is whatever backends are enabled at call
 * time.
 */
using System.Collections.Generic;

public class AnaliticsManager : Singleton<AnaliticsManager>
{
	public GameAnaliticsParametrProcessor parameterProcessor = new GameAnaliticsParametrProcessor();

	public void LogScreen(AnalyticsScreen screen)
	{
		// Iterates a ToArray snapshot, so a backend that enables or disables during the call
		// cannot invalidate the enumeration.
		foreach (AnalyticsInterface analytics in AnalyticsInterface.active.ToArray())
		{
			analytics.LogScreen(screen);
		}
	}

	public void LogEvent(string eventName, Dictionary<string, string> parameters = null)
	{
		foreach (AnalyticsInterface analytics in AnalyticsInterface.active.ToArray())
		{
			analytics.LogEvent(eventName, parameters);
		}
	}

	public void LogGA_BusinessEvent(string eventName, string currency, int amount, string itemType, string cartType, string receipt, string signature)
	{
		foreach (AnalyticsInterface analytics in AnalyticsInterface.active.ToArray())
		{
			analytics.GA_BusinessEvent(eventName, currency, amount, itemType, cartType, receipt, signature);
		}
	}
}
