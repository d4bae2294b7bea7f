/*
 * Collects string form fields for a POST. Setting an existing key replaces its value, and integers
 * are written with the invariant culture.
 */
using System.Collections.Generic;
using System.Globalization;

public class Request
{
	public Dictionary<string, string> fields = new Dictionary<string, string>();

	public void AddField(string key, string value)
	{
		fields[key] = value;
	}

	public void AddField(string key, int value)
	{
		fields[key] = value.ToString(CultureInfo.InvariantCulture);
	}

	public void UseToken()
	{
		AddField("token", NativePluginManager.Instance.androidId);
	}
}
