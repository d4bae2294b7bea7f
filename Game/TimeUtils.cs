/*
 * Returns the current UTC Unix time in whole seconds, narrowed to int.
 */
using System;

public static class TimeUtils
{
	public static int GetTimeStamp()
	{
		return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}
}
