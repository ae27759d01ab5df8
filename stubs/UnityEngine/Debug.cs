// Stand-in for the Unity engine: Debug logging and LogType; each log goes to the console and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Warning,
		Log,
		Exception,
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Write(message, string.Empty, LogType.Log);
		}

		public static void LogWarning(object message)
		{
			Write(message, string.Empty, LogType.Warning);
		}

		public static void LogError(object message)
		{
			Write(message, string.Empty, LogType.Error);
		}

		public static void LogError(object message, Object context)
		{
			// The context is ignored here; Unity uses it to highlight that object when the console
			// entry is selected.
			Write(message, string.Empty, LogType.Error);
		}

		public static void LogException(Exception exception)
		{
			Write(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty, LogType.Exception);
		}

		static void Write(object pMessage, string pStackTrace, LogType pType)
		{
			string lText = pMessage == null ? "Null" : pMessage.ToString();
			Console.WriteLine(pType == LogType.Log ? lText : pType + ": " + lText);
			Application.RaiseLog(lText, pStackTrace, pType);
		}
	}
}
