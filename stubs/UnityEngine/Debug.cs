// Stands in for the Unity engine: Debug (log to the console) and Application's log callback.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		static readonly object gate = new object();
		// A development build when the host says so (EngineHost.DevelopmentBuild).
		public static bool isDebugBuild { get { return EngineHost.DevelopmentBuild; } }

		internal static void Write(LogType type, string message, string stack)
		{
			lock (gate)
			{
				string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : type == LogType.Assert ? "Assert: " : "Error: ";
				Console.WriteLine(prefix + message);
			}
			Application.RaiseLog(message, stack ?? "", type);
		}

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Write(LogType.Log, Text(message), null); }
		/// <summary>
		/// The context object is dropped; Unity uses it to point at that object in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, Text(message), null); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write(LogType.Error, Text(message), null); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception == null ? "Null" : exception.ToString(), exception == null ? "" : exception.StackTrace); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, Text(message), null); }
		/// <summary>
		/// Nothing is drawn here; Unity draws these lines in the editor's Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		/// <summary>
		/// Only logs here; Unity pauses the editor.
		/// </summary>
		public static void Break() { Write(LogType.Log, "Debug.Break", null); }
	}
}

namespace UnityEngine
{
	public class MissingReferenceException : System.Exception
	{
		public MissingReferenceException() { }
		public MissingReferenceException(string message) : base(message) { }
	}
}
