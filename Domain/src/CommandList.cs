using System;
using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// Commands that can be sent before a user has logged in.
	/// </summary>
	public static class CommandList
	{
		private static HashSet<string> _noUserCommands = new HashSet<string>()
		{
			"Login",
			"SignUp",
			"LoginFacebook",
			"LoadGameData",
		};

		public static bool IsNoUserCommand(string name)
		{
			return name != null && _noUserCommands.Contains(name);
		}
	}
}
