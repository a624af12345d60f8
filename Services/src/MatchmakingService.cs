using System;
using System.Collections.Generic;
using Domain;

namespace Services
{
	/// <summary>
	/// The player's side of finding opponents online: the game requests the player sent or got
	/// (gs.ch.Requests), and the commands that ask the server to start a match with a friend, accept
	/// one, or find an opponent at random. The server answers with the request or the new game.
	/// </summary>
	public class MatchmakingService : IService
	{
		public GameRequest GetRequestByGameId(GameState gs, string id)
		{
			if (gs == null || gs.ch == null || gs.ch.Requests == null || String.IsNullOrEmpty(id))
			{
				return null;
			}
			foreach (GameRequest req in gs.ch.Requests)
			{
				if (req != null && req.Id == id)
				{
					return req;
				}
			}
			return null;
		}

		/// <summary>
		/// A waiting request in which the user plays.
		/// </summary>
		public GameRequest FindRequestWithOpponent(GameState gs, string userId)
		{
			if (gs == null || gs.ch == null || gs.ch.Requests == null || String.IsNullOrEmpty(userId))
			{
				return null;
			}
			foreach (GameRequest req in gs.ch.Requests)
			{
				if (req == null || req.Players == null)
				{
					continue;
				}
				foreach (GameRequestPlayer player in req.Players)
				{
					if (player != null && player.Id == userId)
					{
						return req;
					}
				}
			}
			return null;
		}

		public void RemoveRequest(GameState gs, GameRequest req)
		{
			if (gs == null || gs.ch == null || gs.ch.Requests == null || req == null)
			{
				return;
			}
			for (int i = gs.ch.Requests.Count - 1; i >= 0; i--)
			{
				GameRequest other = gs.ch.Requests[i];
				if (other == req || (other != null && other.Id == req.Id))
				{
					gs.ch.Requests.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Asks the friend to play, with the skin picked (matchData, a skin id) for the player's team.
		/// </summary>
		public void ClientStartFriendMatch(GameState gs, string userId, string userName, string matchData)
		{
			if (!CanPlayOnline(gs) || String.IsNullOrEmpty(userId))
			{
				return;
			}
			if (FindRequestWithOpponent(gs, userId) != null)
			{
				gs.Message("You have a pending request with this player.");
				return;
			}
			Command comm = new Command();
			comm.Name = "StartFriendMatch";
			comm.SetVar("userid", userId);
			comm.SetVar("username", userName);
			comm.SetVar("skinid", matchData);
			gs.fact.GetInstance<ClientCommandService>().GetData(gs, comm);
		}

		/// <summary>
		/// Accepts the request with the skin picked for the player's team; the server starts the game.
		/// </summary>
		public void ClientAcceptFriendMatch(GameState gs, string requestId, string matchData)
		{
			if (!CanPlayOnline(gs) || String.IsNullOrEmpty(requestId))
			{
				return;
			}
			Command comm = new Command();
			comm.Name = "AcceptFriendMatch";
			comm.SetVar("gameid", requestId);
			comm.SetVar("skinid", matchData);
			gs.fact.GetInstance<ClientCommandService>().GetData(gs, comm);
		}

		/// <summary>
		/// Asks the server for a game against another player looking for one; when nobody is, the
		/// player's request waits for the next.
		/// </summary>
		public void ClientFindRandomMatch(GameState gs, string matchData)
		{
			if (!CanPlayOnline(gs))
			{
				return;
			}
			Command comm = new Command();
			comm.Name = "FindRandomMatch";
			comm.SetVar("skinid", matchData);
			gs.fact.GetInstance<ClientCommandService>().GetData(gs, comm);
		}

		private bool CanPlayOnline(GameState gs)
		{
			if (gs == null || gs.fact == null || gs.ch == null)
			{
				return false;
			}
			if (gs.user == null || gs.user.Id == ClientCommandService.LocalUserId)
			{
				gs.Message("Log in to play against other players.");
				return false;
			}
			return true;
		}
	}
}
