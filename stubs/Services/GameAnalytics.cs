// Stand-in for the analytics SDK of namespace GameAnalyticsSDK as the game calls it.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public class GA_Progression
	{
		public enum GAProgressionStatus { Undefined, Start, Complete, Fail }
	}

	public class GA_Error
	{
		public enum GAErrorSeverity { Undefined, Debug, Info, Warning, Error, Critical }
	}

	public static class GameAnalytics
	{
		public static readonly List<string> Events = new List<string>(); // every event sent, as printed

		/// <summary>
		/// Events are only kept in Events and echoed through EngineHost.Say; nothing is sent to the
		/// analytics service.
		/// </summary>
		static void Send(string line)
		{
			Events.Add(line);
			EngineHost.Say("[GameAnalytics] " + line);
		}

		public static void NewDesignEvent(string eventName) { Send("design " + eventName); }

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			Send("design " + eventName + " " + eventValue.ToString(CultureInfo.InvariantCulture));
		}

		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
		{
			Send("business " + currency + " " + amount + " " + itemType + ":" + itemId + " " + cartType);
		}

		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
		{
			Send("business googleplay " + currency + " " + amount + " " + itemType + ":" + itemId + " " + cartType + (string.IsNullOrEmpty(receipt) ? "" : " with receipt"));
		}

		public static void NewProgressionEvent(GA_Progression.GAProgressionStatus status, string progression01, int score)
		{
			Send("progression " + status + ":" + progression01 + " " + score);
		}

		public static void NewErrorEvent(GA_Error.GAErrorSeverity severity, string message)
		{
			Send("error " + severity + " " + message);
		}
	}
}
