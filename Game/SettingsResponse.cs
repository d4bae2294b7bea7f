using System.Collections;

public class SettingsResponse : Response
{
	public Hashtable gameSettingData;
	public int version;
	public string kind;

	public override void FromJson(Hashtable json)
	{
		base.FromJson(json);
		gameSettingData = json["d"] as Hashtable;
		version = json.GetInt32("z");
		kind = json.GetString("k");
		// The version of settings sent is kept for the next request of the same kind ("k").
		if (code == 200 && gameSettingData != null)
		{
			if (kind == "phrases") GameSettings.Z_Phrases = version;
			else if (kind == "default") GameSettings.Z_Default = version;
		}
	}
}
