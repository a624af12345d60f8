using System;
using Domain;

namespace Common
{
	/// <summary>
	/// Checks made at the start of command methods.
	/// </summary>
	public static class Params
	{
		/// <summary>
		/// True when the state, the command, the factory, the user or the character is missing.
		/// </summary>
		public static bool Bad(GameState gs, Command comm)
		{
			return gs == null || comm == null || gs.fact == null || gs.user == null || gs.ch == null;
		}

		public static Result Failure(GameState gs, Command comm)
		{
			string msg = "Bad parameters";
			if (gs == null || gs.fact == null)
			{
				msg = "Missing game state";
			}
			else if (comm == null)
			{
				msg = "Missing command";
			}
			else if (gs.user == null)
			{
				msg = "Not logged in";
			}
			else if (gs.ch == null)
			{
				msg = "No character found";
			}
			return new Result(msg, false)
			{
				Name = comm != null ? comm.Name : null
			};
		}

		public static bool GSBad(GameState gs)
		{
			return gs == null || gs.fact == null;
		}

		public static Result GSFailure(GameState gs)
		{
			return new Result("Missing game state", false);
		}
	}
}
