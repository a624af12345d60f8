using System;
using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// A named request with string variables (keys compared without case) and an object payload.
	/// </summary>
	public class Command
	{
		public string Name { get; set; }
		public object Data { get; set; }
		public Dictionary<string, string> Vars { get; set; }

		public Command()
		{
			Vars = new Dictionary<string, string>();
		}

		public void SetVar(string key, string value)
		{
			if (key == null)
			{
				return;
			}
			if (Vars == null)
			{
				Vars = new Dictionary<string, string>();
			}
			Vars[key.ToLower()] = value;
		}

		/// <summary>
		/// A missing value reads as an empty string.
		/// </summary>
		public string GetVar(string key)
		{
			if (key == null || Vars == null)
			{
				return "";
			}
			string val;
			if (Vars.TryGetValue(key.ToLower(), out val))
			{
				return val;
			}
			return "";
		}

		public int GetInt(string key)
		{
			int val;
			return int.TryParse(GetVar(key), out val) ? val : 0;
		}

		public long GetLong(string key)
		{
			long val;
			return long.TryParse(GetVar(key), out val) ? val : 0;
		}
	}
}
