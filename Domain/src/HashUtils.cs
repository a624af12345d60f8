/*
 * NewGuid returns a fresh GUID as 32 hex digits without hyphens.
 */
using System;

namespace Domain
{
	public static class HashUtils
	{
		public static string NewGuid()
		{
			return Guid.NewGuid().ToString("N");
		}
	}
}
