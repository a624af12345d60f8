using System;

namespace Domain
{
	public static class LocalTrace
	{
		/// <summary>
		/// Writes the exception with where it happened to the error output.
		/// </summary>
		public static void TraceException(Exception ex, string where)
		{
			Console.Error.WriteLine("Exception in " + where + ": " + (ex != null ? ex.ToString() : "(none)"));
		}
	}
}
