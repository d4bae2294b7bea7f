/*
 * Saves and restores a game in progress as a JSON hashtable with short keys: s for score, t for
 * tiles, m for moves made, tl for time left and lb for lines burned.
 */
using System;
using System.Collections.Generic;
using System.Collections;

[Serializable]
public class StoredGameData : JsonInterface
{
	public int score;
	public int movesMade;
	public float timeLeft;
	public int linesBurned;

	public List<Hashtable> tiles;

	override public void FromJson(Hashtable json)
	{
		// A field whose key is missing keeps its current value rather than being reset.
		if(json.Contains("s"))
		{
			score = MiniJsonExtensions.GetInt32(json, "s");
		}
		if(json.Contains("t"))
		{
			// Assumes the t entry is an ArrayList of hashtables; the cast fails on any other type.
			tiles = MiniJsonExtensions.asList<Hashtable>((ArrayList)json["t"]);
		}
		if(json.Contains("m"))
		{
			movesMade = MiniJsonExtensions.GetInt32(json, "m");
		}
		if(json.Contains("tl"))
		{
			timeLeft = MiniJsonExtensions.GetFloat(json, "tl");
		}
		if(json.Contains("lb"))
		{
			linesBurned = MiniJsonExtensions.GetInt32(json, "lb");
		}
	}

	override public void ToJsonObject(Hashtable json)
	{
		// Only score is always written. Null tiles and zero counters are omitted, and on reload
		// FromJson leaves those fields at their defaults, which are the same zero or null values.
		json["s"] = score;
		if(tiles != null) json["t"] = tiles;
		if(movesMade != 0) json["m"] = movesMade;
		if(timeLeft != 0) json["tl"] = timeLeft;
		if(linesBurned != 0) json["lb"] = linesBurned;
	}
}
