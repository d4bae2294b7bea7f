/*
 * Base for objects that fill themselves from a decoded JSON Hashtable and write themselves into
 * one; the string forms go through MiniJSON.
 */
using System.Collections;

public abstract class JsonInterface
{
	public abstract void FromJson(Hashtable json);

	public abstract void ToJsonObject(Hashtable json);

	public void FromJson(string json)
	{
		FromJson(json.hashtableFromJson());
	}

	public string ToJsonString()
	{
		return MiniJSON.jsonEncode(this);
	}
}
