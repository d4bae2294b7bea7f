using UnityEngine;
using System;

public class DebugHelper : MonoBehaviour
{
	public static void LogError(string error)
	{
		#if UNITY_EDITOR
			UnityEngine.Debug.LogError(error);
		#endif
	}
			
	public static void LogException(System.Exception ex)
	{
		#if UNITY_EDITOR
			UnityEngine.Debug.LogException(ex);
		#endif
	}

	public static void LogWarning(string warningMessage)
	{
		#if UNITY_EDITOR
			UnityEngine.Debug.LogWarning(warningMessage);
		#endif
	}

	public static void Log(string logMessage)
	{
		#if UNITY_EDITOR
			UnityEngine.Debug.Log(logMessage);
		#endif
	}
}
