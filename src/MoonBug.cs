/*
 * Logging helper: passes a message to the console when pShow is true.
 */
using UnityEngine;

public static class MoonBug
{
	public static void Log(string pMessage, bool pShow)
	{
		if (pShow)
		{
			Debug.Log(pMessage);
		}
	}

	public static void LogWarning(string pMessage, bool pShow)
	{
		if (pShow)
		{
			Debug.LogWarning(pMessage);
		}
	}

	public static void LogError(string pMessage, bool pShow)
	{
		if (pShow)
		{
			Debug.LogError(pMessage);
		}
	}
}
