/*
 * Base server answer that reads and writes a status code under key c and a message under key m.
 */
using System.Collections;

public class Response : JsonInterface
{
	public int code;
	public string message;

	public Response()
	{
	}

	public Response(Hashtable ht)
	{
		FromJson(ht);
	}

	public override void FromJson(Hashtable json)
	{
		code = json.GetInt32("c");
		message = json.GetString("m");
	}

	public override void ToJsonObject(Hashtable json)
	{
		json["c"] = code;
		json["m"] = message;
	}
}
