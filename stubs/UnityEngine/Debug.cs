// Stand-in for the engine's Debug log: each message is written to the console and raised as
// Application.logMessageReceived.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Routes every log call through Write, which prints it and raises the log event; unlike
	/// Unity's, this LogType has no Assert.
	/// </summary>
	public enum LogType
	{
		Error,
		Warning,
		Log,
		Exception
	}

	public static partial class Debug
	{
		public static void Log(object message)
		{
			Write(message, LogType.Log, "");
		}

		public static void LogWarning(object message)
		{
			Write(message, LogType.Warning, "");
		}

		public static void LogError(object message)
		{
			Write(message, LogType.Error, "");
		}

		public static void LogErrorFormat(string format, params object[] args)
		{
			Write(string.Format(format, args), LogType.Error, "");
		}

		public static void LogException(Exception exception)
		{
			Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");
		}

		private static void Write(object message, LogType type, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			if (type == LogType.Log) Console.WriteLine(text);
			else Console.Error.WriteLine(type + ": " + text + (stackTrace.Length > 0 ? "\n" + stackTrace : ""));
			Application.RaiseLog(text, stackTrace, type);
		}
	}
}
