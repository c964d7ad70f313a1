// Stand-in for UnityEngine.Debug: writes each message to standard output with its type.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild => false;

		static void Write(string type, object message)
		{
			Console.WriteLine("[" + type + "] " + (message?.ToString() ?? "Null"));
		}

		public static void Log(object message) => Write("Log", message);
		public static void LogWarning(object message) => Write("Warning", message);
		public static void LogError(object message) => Write("Error", message);
		public static void LogException(Exception exception) => Write("Exception", exception);
	}
}
