/// <summary>
/// Static array of device identifier strings, empty by default with no entries.
/// </summary>
public static class AdMobTestDevices
{
	public static string[] devices = new string[0];
}
