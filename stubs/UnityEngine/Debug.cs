// Stand-in for Unity's Debug, LogType and StackTraceUtility (engine, not available here).
// Every message goes to the AlRegistrar event (the host's hook) and, unless Silencio is set, to standard error.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		/// <summary>Raised for each message with its type and text (an exception's text is "Type: message").</summary>
		public static event Action<LogType, string> AlRegistrar;

		/// <summary>When true nothing is written to standard error (the event is still raised).</summary>
		public static bool Silencio;

		/// <summary>False, as in the release build a player runs; a host may set it to pick the development settings.</summary>
		public static bool isDebugBuild;

		public static void Log(object message) { Escribir(LogType.Log, message); }
		public static void LogWarning(object message) { Escribir(LogType.Warning, message); }
		public static void LogError(object message) { Escribir(LogType.Error, message); }

		/// <summary>For the stand-ins that run the game's code (an exception thrown by a script is logged, not fatal).</summary>
		public static void LogException(Exception exception)
		{
			Escribir(LogType.Exception, exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
		}

		static void Escribir(LogType tipo, object message)
		{
			string texto = message == null ? "Null" : message.ToString();
			if (!Silencio)
			{
				lock (Console.Error) Console.Error.WriteLine((tipo == LogType.Log ? "" : tipo + ": ") + texto);
			}
			AlRegistrar?.Invoke(tipo, texto);
		}
	}

	public static class StackTraceUtility
	{
		/// <summary>The caller's stack, one frame a line, without this stand-in's own frames.</summary>
		public static string ExtractStackTrace()
		{
			System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(1, true);
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (System.Diagnostics.StackFrame f in st.GetFrames())
			{
				System.Reflection.MethodBase m = f.GetMethod();
				if (m == null || m.DeclaringType == typeof(Debug)) continue;
				sb.Append(m.DeclaringType != null ? m.DeclaringType.FullName + ":" : "").Append(m.Name).Append("()");
				if (f.GetFileName() != null) sb.Append(" (at ").Append(f.GetFileName()).Append(':').Append(f.GetFileLineNumber()).Append(')');
				sb.Append('\n');
			}
			return sb.ToString();
		}
	}
}
