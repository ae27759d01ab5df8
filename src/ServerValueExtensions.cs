/*
 * Reads server values of whatever number or bool type they arrived as.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class ServerValueExtensions
{
	/// <summary>
	/// Writes pValue only when pKey is present and its value converts to T; a missing key is
	/// logged when pLogIfMissing.
	/// </summary>
	public static void SafeTryGet<T>(this Dictionary<string, object> pDict, string pKey, ref T pValue, bool pLogIfMissing)
	{
		object lValue;
		if (!pDict.TryGetValue(pKey, out lValue) || lValue == null)
		{
			if (pLogIfMissing)
			{
				Debug.LogWarning("[SafeTryGet] Missing key: " + pKey);
			}
			return;
		}
		try
		{
			pValue = (T)Convert.ChangeType(lValue, typeof(T), CultureInfo.InvariantCulture);
		}
		catch (Exception ex)
		{
			Debug.LogWarning("[SafeTryGet] Could not read " + pKey + ": " + ex.Message);
		}
	}

	/// <summary> The value as a float (a bool as 1 or 0), or pDefault when it is no number. </summary>
	public static float GetAsFloat(this object pValue, float pDefault)
	{
		if (pValue is bool)
		{
			return (bool)pValue ? 1f : 0f;
		}
		try
		{
			return pValue == null ? pDefault : Convert.ToSingle(pValue, CultureInfo.InvariantCulture);
		}
		catch (Exception)
		{
			return pDefault;
		}
	}
}
