// Stand-in for Unity's Debug (UnityEngine): log lines go to standard output, so a host run can be read.
using System;
using System.Globalization;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message, object context = null)
		{
			Console.Out.WriteLine(Text(message));
		}

		public static void LogFormat(string format, params object[] args)
		{
			Console.Out.WriteLine(string.Format(CultureInfo.InvariantCulture, format, args));
		}

		public static void LogWarning(object message, object context = null)
		{
			Console.Out.WriteLine("WARNING: " + Text(message));
		}

		public static void LogError(object message, object context = null)
		{
			Console.Out.WriteLine("ERROR: " + Text(message));
		}

		static string Text(object message)
		{
			return message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture);
		}
	}
}
