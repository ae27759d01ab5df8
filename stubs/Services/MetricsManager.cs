// Stand-in for the analytics service: each event is logged with its parameters, nothing is sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MetricsManager : SingletonMonoBehaviour<MetricsManager>
{
	public static void LogEventWithParameters(string pEventName, Dictionary<string, string> pParameters)
	{
		Debug.Log("[Metrics] " + pEventName + " {" + string.Join(", ", pParameters.Select(p => p.Key + ":" + p.Value)) + "}");
	}

	public static void LogGoogleEvent(string pCategory, string pAction, int pValue)
	{
		Debug.Log("[Metrics] " + pCategory + " {" + pAction + ":" + pValue + "}");
	}
}
