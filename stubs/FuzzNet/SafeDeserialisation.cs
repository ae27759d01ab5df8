// Stand-in for the maker's FuzzNet client library: typed reads of decoded server values.
using System.Collections.Generic;

namespace FuzzNet
{
	public static class SafeDeserialisation
	{
		/// <summary> The value under pKey, or default(T) when it is missing or of another type. </summary>
		public static T GetValueOrDefault<T>(Dictionary<string, object> pDict, string pKey)
		{
			object lValue;
			if (pDict != null && pDict.TryGetValue(pKey, out lValue) && lValue is T)
			{
				return (T)lValue;
			}
			return default(T);
		}

		public static T[] SafelyToArray<T>(List<T> pList)
		{
			return pList == null ? null : pList.ToArray();
		}
	}
}
