/*
 * Base for analytics backends: each instance joins the static active list while enabled and leaves
 * it when disabled, which is how AnaliticsManager finds its targets.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AnalyticsInterface : MonoBehaviour
{
	public static readonly List<AnalyticsInterface> active = new List<AnalyticsInterface>();

	void OnEnable()
	{
		active.Add(this);
	}

	void OnDisable()
	{
		active.Remove(this);
	}

	public abstract void LogEvent(string eventName, Dictionary<string, string> parameters);

	public abstract void GA_BusinessEvent(string eventName, string currency, int amount, string itemType = "Purchase", string cartType = "Shop", string receipt = null, string signature = null);

	public virtual void LogScreen(AnalyticsScreen screen)
	{
		// Default screen logging sends an event such as "Screen:MENU" with no parameters.
		LogEvent("Screen:" + screen, null);
	}
}
