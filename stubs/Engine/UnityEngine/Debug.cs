// Stand-in for UnityEngine.Debug: writes each message to standard output with its type and sends it to
// Application.logMessageReceived (errors and exceptions with their stack trace).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild => false;

		static void Write(LogType type, object message, string stackTrace = null)
		{
			string text = message?.ToString() ?? "Null";
			Console.WriteLine("[" + type + "] " + text);
			if (type == LogType.Error || type == LogType.Exception)
				stackTrace ??= StackTraceUtility.ExtractStackTrace();
			Application.SendLog(text, stackTrace ?? "", type);
		}

		public static void Log(object message) => Write(LogType.Log, message);
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogException(Exception exception) => Write(LogType.Exception, exception, exception.StackTrace);
	}
}
