/*
 * Holds fixed bundle and platform version strings. BuildNumber parses its text on each read and
 * returns int.MaxValue if parsing fails.
 */
using UnityEngine;

public static class Version
{
    public static readonly string BundleVersion = "1.0.5";
    public static readonly string PlatformVersion = "5.2";

    public static int BuildNumber
    {
        get
        {
            int buildNumber;
            bool success = int.TryParse("961", out buildNumber);
            if (! success)
            {
                buildNumber = int.MaxValue;
            }
            return buildNumber;
        }
    }
}
