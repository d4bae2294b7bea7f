// Stand-in for the NGUI toolkit: helper functions, real time and the localization table.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab);
		// Keeps the prefab's local position, rotation, scale and layer, and activates the copy,
		// unlike NGUI, which resets the local transform and gives the copy the parent's layer.
		go.transform.SetParent(parent.transform, false);
		go.SetActive(true);
		return go;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T c = t.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}

	public static GameObject GetRoot(GameObject go)
	{
		Transform t = go.transform;
		while (t.parent != null) t = t.parent;
		return t.gameObject;
	}

	public static Camera FindCameraForLayer(int layer)
	{
		foreach (Camera c in UnityEngine.Object.FindObjectsOfType<Camera>())
			if (c.gameObject.layer == layer) return c;
		return Camera.main;
	}
}

public static class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
}

// Table from Resources "Localization": CSV with a KEY column, then one column per language code.
public static class Localization
{
	/// <summary>
	/// Setting the language only stores it here; NGUI's setter also loads that language and tells
	/// localized widgets to update.
	/// </summary>
	public static string language { get; set; } = "en";

	static List<string> header;
	static Dictionary<string, List<string>> table;

	public static string Get(string key)
	{
		if (table == null) Load();
		List<string> row;
		if (key == null || !table.TryGetValue(key, out row)) return key;
		int col = header.IndexOf(language);
		string v = col > 0 && col < row.Count ? row[col] : "";
		if (v.Length == 0 && row.Count > 1) v = row[1];
		return v.Length > 0 ? v : key;
	}

	static void Load()
	{
		table = new Dictionary<string, List<string>>();
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		List<List<string>> rows = Parse(asset != null ? asset.text.TrimStart('\uFEFF') : "");
		header = rows.Count > 0 ? rows[0] : new List<string>();
		for (int i = 1; i < rows.Count; i++)
			if (rows[i][0].Length > 0) table[rows[i][0]] = rows[i];
	}

	static List<List<string>> Parse(string s)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder f = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < s.Length; i++)
		{
			char c = s[i];
			if (quoted)
			{
				if (c != '"') f.Append(c);
				else if (i + 1 < s.Length && s[i + 1] == '"') { f.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(f.ToString()); f.Clear(); }
			else if (c == '\n') { row.Add(f.ToString()); f.Clear(); rows.Add(row); row = new List<string>(); }
			else if (c != '\r') f.Append(c);
		}
		if (f.Length > 0 || row.Count > 0) { row.Add(f.ToString()); rows.Add(row); }
		return rows;
	}
}
