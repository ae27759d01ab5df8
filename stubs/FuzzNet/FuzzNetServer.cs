// Stand-in for the maker's FuzzNet client library, game server: server values are read from local JSON files that these settings name; nothing is fetched.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace FuzzNet
{
	public static class FuzzNetServer
	{
		/// <summary> JSON object file read by FuzzNetStaticData.UpdateFromServer (null: the server has nothing). </summary>
		public static string StaticDataFile;
		/// <summary> JSON object file read by FuzzNetStaticConfig.UpdateStaticConfig (null: the server has nothing). </summary>
		public static string StaticConfigFile;

		/// <summary>
		/// Reads a JSON object as the server sends it: objects become Dictionary&lt;string, object&gt;, arrays
		/// List&lt;object&gt;, whole numbers long, other numbers double. Null when the file is not there.
		/// </summary>
		public static Dictionary<string, object> ReadValues(string pFile)
		{
			if (string.IsNullOrEmpty(pFile) || !File.Exists(pFile))
			{
				return null;
			}
			using (JsonDocument lDoc = JsonDocument.Parse(File.ReadAllText(pFile)))
			{
				return Decode(lDoc.RootElement) as Dictionary<string, object>;
			}
		}

		static object Decode(JsonElement pElement)
		{
			switch (pElement.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> lDict = new Dictionary<string, object>();
					foreach (JsonProperty lProp in pElement.EnumerateObject())
					{
						lDict[lProp.Name] = Decode(lProp.Value);
					}
					return lDict;
				case JsonValueKind.Array:
					List<object> lList = new List<object>();
					foreach (JsonElement lItem in pElement.EnumerateArray())
					{
						lList.Add(Decode(lItem));
					}
					return lList;
				case JsonValueKind.String:
					return pElement.GetString();
				case JsonValueKind.Number:
					long lLong;
					if (pElement.TryGetInt64(out lLong))
					{
						return lLong;
					}
					return pElement.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
