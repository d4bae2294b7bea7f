/*
 * IsNetworkReachable is true for any reachability other than NotReachable.
 */
using UnityEngine;

public static class DeviceUtils
{
	public static bool IsNetworkReachable
	{
		get { return Application.internetReachability != NetworkReachability.NotReachable; }
	}
}
