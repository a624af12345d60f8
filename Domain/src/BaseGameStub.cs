using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// The short entry for a board game in a player's list of current games: whose turn it is, the
	/// teams, and whether it is over and who won (the winner's user id).
	/// </summary>
	public class BaseGameStub
	{
		public string Id { get; set; }
		public GameRequestType GameType { get; set; }
		public int CurrentTeam { get; set; }
		public int CurrentTurn { get; set; }
		public bool GameIsOver { get; set; }
		public string Winner { get; set; }
		public List<BaseTeam> Teams { get; set; }

		public BaseGameStub()
		{
			Teams = new List<BaseTeam>();
		}

		public BaseTeam GetTeamById(int id)
		{
			if (Teams == null)
			{
				return null;
			}
			foreach (BaseTeam team in Teams)
			{
				if (team != null && team.Id == id)
				{
					return team;
				}
			}
			return null;
		}
	}
}
