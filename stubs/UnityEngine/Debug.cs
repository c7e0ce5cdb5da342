// Part of the stand-in for the Unity engine (UnityEngine): the log. Each line goes to stdout
// (warnings and errors prefixed with their level) and to Host.Logged.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			string line = type == LogType.Log ? text : type + ": " + text;
			Console.WriteLine(line);
			Host.RaiseLogged(line);
		}

		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
	}
}
