// Stands in for UnityEngine.Debug: the console log, written to the player's error stream; errors and exceptions are also kept for tests to read.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Where log lines go; standard error by default, so standard output keeps the screens.
		/// </summary>
		public static TextWriter Output = Console.Error;

		/// <summary>
		/// Errors and exceptions logged since the start (or since a test cleared it).
		/// </summary>
		public static readonly List<string> Errors = new List<string>();

		public static void Log(object message)
		{
			Write("Log", message);
		}

		public static void LogError(object message)
		{
			lock (Errors)
			{
				Errors.Add(Convert.ToString(message));
			}
			Write("Error", message);
		}

		public static void LogException(Exception exception)
		{
			lock (Errors)
			{
				Errors.Add(exception.ToString());
			}
			Write("Exception", exception);
		}

		private static void Write(string kind, object message)
		{
			TextWriter w = Output;
			if (w != null)
			{
				lock (w)
				{
					w.WriteLine("[" + kind + "] " + message);
				}
			}
		}
	}
}
