// Stand-in for the Unity engine: Debug logging to the console, with a record the host and tests can read (see README.md).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		public struct Entry { public LogType type; public string message; public override string ToString() { return type + ": " + message; } }
		// Everything logged since the last PlayerLoop.Reset (or Clear).
		public static readonly List<Entry> history = new List<Entry>();
		public static event Action<LogType, string> logged;
		public static bool echo = true;
		public static bool isDebugBuild { get { return true; } }

		internal static void Write(LogType type, string msg)
		{
			history.Add(new Entry { type = type, message = msg });
			if (echo) Console.WriteLine(type == LogType.Log ? msg : "[" + type + "] " + msg);
			logged?.Invoke(type, msg);
		}
		static string S(object o) { return o == null ? "Null" : o.ToString(); }
		public static void Log(object message) { Write(LogType.Log, S(message)); }
		public static void LogWarning(object message) { Write(LogType.Warning, S(message)); }
		public static void LogError(object message) { Write(LogType.Error, S(message)); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.ToString()); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}
}
