// Stand-in for the maker's FuzzNet client library, static config: the build's server settings (FuzzNetServer.StaticConfigFile).
using System.Collections.Generic;

namespace FuzzNet
{
	public class FuzzNetStaticConfig<T> : SingletonMonoBehaviour<T> where T : FuzzNetStaticConfig<T>
	{
		/// <summary> The oldest app version the server still accepts. </summary>
		public string requiredServerVersion;

		public void UpdateStaticConfig()
		{
			Dictionary<string, object> lValues = FuzzNetServer.ReadValues(FuzzNetServer.StaticConfigFile);
			if (lValues != null)
			{
				requiredServerVersion = SafeDeserialisation.GetValueOrDefault<string>(lValues, "requiredServerVersion");
			}
		}
	}
}
