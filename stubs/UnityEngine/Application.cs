// Stand-in for the Unity engine: Application, the running player (not the editor) and its log event.
namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }

		// No browser here: the URL is logged.
		public static void OpenURL(string url)
		{
			Debug.Log(url);
		}

		// No application to close: the request is logged.
		public static void Quit()
		{
			Debug.Log("Application.Quit");
		}

		internal static void RaiseLog(string pCondition, string pStackTrace, LogType pType)
		{
			LogCallback lHandler = logMessageReceived;
			if (lHandler != null)
			{
				lHandler(pCondition, pStackTrace, pType);
			}
		}
	}
}
