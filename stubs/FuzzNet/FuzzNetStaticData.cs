// Stand-in for the maker's FuzzNet client library, remote config: key values from the server (FuzzNetServer.StaticDataFile).
using System;
using System.Collections.Generic;

namespace FuzzNet
{
	public class FuzzNetStaticData<T> : SingletonMonoBehaviour<T> where T : FuzzNetStaticData<T>
	{
		/// <summary> Raised when new server values arrive. </summary>
		public event Action OnValuesUpdated;

		/// <summary> The server's key values; null until loaded. </summary>
		protected Dictionary<string, object> Dictionary { get; private set; }

		public void UpdateFromServer()
		{
			Dictionary<string, object> lValues = FuzzNetServer.ReadValues(FuzzNetServer.StaticDataFile);
			if (lValues != null)
			{
				Dictionary = lValues;
				OnConfigKeyValuesUpdated();
			}
		}

		protected virtual void OnConfigKeyValuesUpdated()
		{
			if (OnValuesUpdated != null)
			{
				OnValuesUpdated();
			}
		}
	}
}
