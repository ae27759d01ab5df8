/*
 * The build's values (AppVersion among them), read from the Resources text file BuildConfig:
 * one "Key=Value" per line.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BuildConfig
{
	static Dictionary<string, string> s_Data;

	/// <summary> The value under pKey, or null when the build has none. </summary>
	public static string GetData(string pKey)
	{
		if (s_Data == null)
		{
			s_Data = new Dictionary<string, string>();
			TextAsset lFile = Resources.Load<TextAsset>("BuildConfig");
			foreach (string lLine in lFile.text.Split('\n'))
			{
				int lSplit = lLine.IndexOf('=');
				if (lSplit > 0)
				{
					s_Data[lLine.Substring(0, lSplit).Trim()] = lLine.Substring(lSplit + 1).Trim();
				}
			}
		}
		string lValue;
		s_Data.TryGetValue(pKey, out lValue);
		return lValue;
	}
}
