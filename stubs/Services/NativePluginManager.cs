// Stand-in for the game's native device plugin (alerts, share sheet, review page, device id).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class NativePluginManager
{
	public static NativePluginManager Instance { get; } = new NativePluginManager();

	// A stable 16-hex-digit id for this machine and user.
	public string androidId { get; } = Convert.ToHexString(SHA256.HashData(
		Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).Substring(0, 16).ToLowerInvariant();

	// The open alert, for the host to press its buttons (null when none is open).
	public static string alertId;
	public static string[] alertButtons;
	public static Action<string> alertOnButton;

	public static void ShowAlert(string id, string title, string message, string button, string otherButton, Action<string> onButton, bool cancelable, Action onCancel = null)
	{
		alertId = id;
		alertButtons = new[] { button, otherButton }.Where(b => !string.IsNullOrEmpty(b)).ToArray();
		alertOnButton = b => { if (b == null) onCancel?.Invoke(); else onButton?.Invoke(b); };
		EngineHost.Say("[Native] alert: " + title + " | " + message + " | " + string.Join(", ", alertButtons));
	}

	// Host: presses button `index` of the open alert (-1: dismisses it) and closes it.
	public static void PressAlertButton(int index)
	{
		if (alertButtons == null) return;
		string b = index >= 0 && index < alertButtons.Length ? alertButtons[index] : null;
		Action<string> press = alertOnButton;
		alertId = null; alertButtons = null; alertOnButton = null;
		EngineHost.Say("[Native] alert closed: " + (b ?? "dismissed"));
		press(b);
	}

	public static void ShowShareDialog(string subject, string text, string url, string imagePath, Dictionary<string, string> meta)
	{
		if (string.IsNullOrEmpty(subject)) meta?.TryGetValue("android.intent.extra.SUBJECT", out subject);
		if (string.IsNullOrEmpty(text)) meta?.TryGetValue("android.intent.extra.TEXT", out text);
		EngineHost.Say("[Native] share: " + subject + " | " + text + " | " + url + " | " + imagePath);
	}

	public static void OpenReviewPage(string appId) { EngineHost.Say("[Native] review page: " + appId); }
}
