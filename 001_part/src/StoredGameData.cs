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
		if(json.Contains("s"))
		{
			score = MiniJsonExtensions.GetInt32(json, "s");
		}
		if(json.Contains("t"))
		{
			tiles = MiniJsonExtensions.asList<Hashtable>((ArrayList)json["t"]);
		}
	}

	override public void ToJsonObject(Hashtable json)
	{
		json["s"] = score;
	}
}
