// The board game's online commands, which no file of the project implements on the server side.
// Games are kept in the store as they are (table BaseGames, by id); each player's character lists
// its games (Character.CurrentGames) until the player removes one. Game requests are kept in table
// GameRequests. A friend match is a request from one player to a friend, started when the friend
// accepts it; a random match pairs the player with the first other player waiting for one, or
// makes the player wait. The game itself is made by the game's own CombinatService. A game is
// stored again only from the player whose turn it was. Two players matched become each other's
// buddies, which are the friends this server lists.
using System;
using System.Collections.Generic;
using Common;
using Domain;
using Domain.Combinat;
using Services.Combinat;

namespace GameServer
{
	public partial class SessionCommandService
	{
		public Result LoadGameComm(GameState gs, Command comm)
		{
			if (Params.Bad(gs, comm))
			{
				return Params.Failure(gs, comm);
			}
			BaseGame game = LoadBoardGame(gs, comm.GetVar("gameid"));
			if (game == null || !IsPlayer(gs, game, gs.user.Id))
			{
				return Refuse(comm, "That game was not found.");
			}
			return new Result() { Ok = true, Data = game };
		}

		/// <summary>
		/// Keeps the game a player sent after playing: only the player whose turn it was may, in a
		/// game that was not over, with the same players. The game as stored is accepted from any of
		/// its players: it changes nothing.
		/// </summary>
		public Result SaveGameComm(GameState gs, Command comm)
		{
			if (Params.Bad(gs, comm))
			{
				return Params.Failure(gs, comm);
			}
			BaseGame game = comm.Data as BaseGame;
			BaseGame stored = game != null ? LoadBoardGame(gs, game.Id) : null;
			if (stored == null || !IsPlayer(gs, stored, gs.user.Id))
			{
				return Refuse(comm, "That game was not found.");
			}
			if (game.Id == stored.Id && DomainSerializer.Serialize(game) == DomainSerializer.Serialize(stored))
			{
				return new Result() { Ok = true, Data = stored.CreateStub() };
			}
			BaseTeam turnTeam = stored.GetTeamById(stored.CurrentTeam);
			if (stored.GameIsOver || turnTeam == null || turnTeam.UserId != gs.user.Id)
			{
				return Refuse(comm, "It is not your turn in this game.");
			}
			if (game.GetType() != stored.GetType() || game.Teams == null || game.Teams.Count != stored.Teams.Count)
			{
				return Refuse(comm, "That is not the same game.");
			}
			foreach (BaseTeam team in stored.Teams)
			{
				BaseTeam sent = game.GetTeamById(team.Id);
				if (sent == null || sent.UserId != team.UserId)
				{
					return Refuse(comm, "That is not the same game.");
				}
			}
			game.GameType = stored.GameType;
			gs.repoFact.Find<BaseGame>().Save(game, game.Id);
			UpdateStubs(gs, game, false);
			return new Result() { Ok = true, Data = game.CreateStub() };
		}

		/// <summary>
		/// Takes the game off the player's list. Leaving a game that goes on resigns it: the other
		/// player wins.
		/// </summary>
		public Result RemoveGameComm(GameState gs, Command comm)
		{
			if (Params.Bad(gs, comm))
			{
				return Params.Failure(gs, comm);
			}
			string gameId = comm.GetVar("gameid");
			bool listed = false;
			for (int i = gs.ch.CurrentGames.Count - 1; i >= 0; i--)
			{
				if (gs.ch.CurrentGames[i] != null && gs.ch.CurrentGames[i].Id == gameId)
				{
					gs.ch.CurrentGames.RemoveAt(i);
					listed = true;
				}
			}
			BaseGame game = LoadBoardGame(gs, gameId);
			if (!listed || game == null || !IsPlayer(gs, game, gs.user.Id))
			{
				return Refuse(comm, "That game was not found.");
			}
			if (!game.GameIsOver)
			{
				game.GameIsOver = true;
				game.MovesRemaining = 0;
				game.Winner = null;
				foreach (BaseTeam team in game.Teams)
				{
					if (!String.IsNullOrEmpty(team.UserId) && team.UserId != gs.user.Id)
					{
						game.Winner = team.UserId;
						break;
					}
				}
				gs.repoFact.Find<BaseGame>().Save(game, game.Id);
				UpdateStubs(gs, game, false);
			}
			return new Result() { Ok = true };
		}

		/// <summary>
		/// Asks a friend ("userid") to play; "skinid" is the skin the sender picked.
		/// </summary>
		public Result StartFriendMatchComm(GameState gs, Command comm)
		{
			if (Params.Bad(gs, comm))
			{
				return Params.Failure(gs, comm);
			}
			string otherId = comm.GetVar("userid");
			User other = String.IsNullOrEmpty(otherId) ? null : gs.fact.GetInstance<IUserService>().Load(otherId, gs.repoFact);
			if (other == null || other.Id == gs.user.Id)
			{
				return Refuse(comm, "That player was not found.");
			}
			foreach (GameRequest old in LoadRequests(gs, gs.user.Id))
			{
				if (FindPlayer(old, other.Id) != null)
				{
					return Refuse(comm, "You have a pending request with this player.");
				}
			}
			GameRequest req = new GameRequest();
			req.Id = HashUtils.NewGuid();
			req.SenderId = gs.user.Id;
			req.RequestType = GameRequestType.Friend;
			req.Players.Add(new GameRequestPlayer() { Id = gs.user.Id, Name = gs.user.Name, SkinId = comm.GetInt("skinid") });
			req.Players.Add(new GameRequestPlayer() { Id = other.Id, Name = other.Name });
			gs.repoFact.Find<GameRequest>().Save(req, req.Id);
			gs.rs.AddResult(RequestListResult(gs));
			return new Result() { Ok = true, Data = req };
		}

		/// <summary>
		/// The friend accepts the request "gameid" with the skin "skinid": the game starts, the sender
		/// playing first.
		/// </summary>
		public Result AcceptFriendMatchComm(GameState gs, Command comm)
		{
			if (Params.Bad(gs, comm))
			{
				return Params.Failure(gs, comm);
			}
			GameRequest req = gs.repoFact.Find<GameRequest>().Load(comm.GetVar("gameid"));
			GameRequestPlayer me = req != null ? FindPlayer(req, gs.user.Id) : null;
			if (me == null || req.SenderId == gs.user.Id)
			{
				return Refuse(comm, "That request was not found.");
			}
			me.SkinId = comm.GetInt("skinid");
			CombinatGame game = StartMatch(gs, req, GameRequestType.Friend);
			if (game == null)
			{
				return Refuse(comm, "The game could not be started.");
			}
			return new Result() { Ok = true, Data = game };
		}

		/// <summary>
		/// Starts a game against the first other player waiting for a random match; when nobody
		/// waits, the player's own request ("skinid" is the skin picked) waits.
		/// </summary>
		public Result FindRandomMatchComm(GameState gs, Command comm)
		{
			if (Params.Bad(gs, comm))
			{
				return Params.Failure(gs, comm);
			}
			int skinId = comm.GetInt("skinid");
			GameRequest mine = null;
			GameRequest waiting = null;
			foreach (GameRequest req in gs.repoFact.Find<GameRequest>().LoadAll(""))
			{
				if (req == null || req.RequestType != GameRequestType.Random)
				{
					continue;
				}
				if (req.SenderId == gs.user.Id)
				{
					mine = req;
				}
				else if (waiting == null)
				{
					waiting = req;
				}
			}
			if (waiting != null)
			{
				if (mine != null)
				{
					gs.repoFact.Find<GameRequest>().Delete(mine);
				}
				waiting.Players.Add(new GameRequestPlayer() { Id = gs.user.Id, Name = gs.user.Name, SkinId = skinId });
				CombinatGame game = StartMatch(gs, waiting, GameRequestType.Random);
				if (game == null)
				{
					return Refuse(comm, "The game could not be started.");
				}
				return new Result() { Ok = true, Data = game };
			}
			if (mine == null)
			{
				mine = new GameRequest() { Id = HashUtils.NewGuid(), SenderId = gs.user.Id, RequestType = GameRequestType.Random };
				mine.Players.Add(new GameRequestPlayer() { Id = gs.user.Id, Name = gs.user.Name });
			}
			mine.Players[0].SkinId = skinId;
			gs.repoFact.Find<GameRequest>().Save(mine, mine.Id);
			gs.rs.AddResult(RequestListResult(gs));
			return new Result() { Ok = true, Data = mine };
		}

		/// <summary>
		/// The sender takes back a request.
		/// </summary>
		public Result DeleteGameRequestComm(GameState gs, Command comm)
		{
			if (Params.Bad(gs, comm))
			{
				return Params.Failure(gs, comm);
			}
			GameRequest req = gs.repoFact.Find<GameRequest>().Load(comm.GetVar("gameid"));
			if (req == null || req.SenderId != gs.user.Id)
			{
				return Refuse(comm, "That request was not found.");
			}
			gs.repoFact.Find<GameRequest>().Delete(req);
			return new Result() { Ok = true };
		}

		/// <summary>
		/// A player asked turns a request down.
		/// </summary>
		public Result DeclineGameRequestComm(GameState gs, Command comm)
		{
			if (Params.Bad(gs, comm))
			{
				return Params.Failure(gs, comm);
			}
			GameRequest req = gs.repoFact.Find<GameRequest>().Load(comm.GetVar("gameid"));
			if (req == null || req.SenderId == gs.user.Id || FindPlayer(req, gs.user.Id) == null)
			{
				return Refuse(comm, "That request was not found.");
			}
			gs.repoFact.Find<GameRequest>().Delete(req);
			return new Result() { Ok = true };
		}

		/// <summary>
		/// The user ("userid") is no longer the player's buddy; the other side keeps its own row.
		/// </summary>
		public Result RemoveFriendComm(GameState gs, Command comm)
		{
			if (Params.Bad(gs, comm))
			{
				return Params.Failure(gs, comm);
			}
			string otherId = comm.GetVar("userid");
			User other = String.IsNullOrEmpty(otherId) ? null : gs.fact.GetInstance<IUserService>().Load(otherId, gs.repoFact);
			bool removed = false;
			if (other != null)
			{
				IRepository<Buddy> repo = gs.repoFact.Find<Buddy>();
				foreach (Buddy buddy in repo.LoadAll(gs.user.DatabaseId.ToString()))
				{
					if (buddy.BuddyId == other.DatabaseId.ToString())
					{
						removed = repo.Delete(buddy) || removed;
					}
				}
			}
			if (!removed)
			{
				return Refuse(comm, "That friend was not found.");
			}
			return new Result() { Ok = true };
		}

		/// <summary>
		/// The user's accepted buddies, each as a friend under the buddy's user id.
		/// </summary>
		private FriendList LoadBuddyFriends(GameState gs)
		{
			FriendList friends = new FriendList();
			IUserService userServ = gs.fact.GetInstance<IUserService>();
			foreach (Buddy buddy in gs.repoFact.Find<Buddy>().LoadAll(gs.user.DatabaseId.ToString()))
			{
				IUserStub other = buddy.Accepted ? userServ.LoadStubBy(gs, "DatabaseId", buddy.BuddyId) : null;
				if (other != null)
				{
					friends.Data.Add(new Friend() { Id = other.Id, Name = buddy.BuddyName });
				}
			}
			return friends;
		}

		/// <summary>
		/// The requests the user sent or got, which become the character's list.
		/// </summary>
		private Result RequestListResult(GameState gs)
		{
			gs.ch.Requests = LoadRequests(gs, gs.user.Id);
			return new Result() { Ok = true, Name = "UpdateRequestList", Data = new List<GameRequest>(gs.ch.Requests) };
		}

		/// <summary>
		/// The character's games, each entry as the game now stands; games no longer stored drop out.
		/// </summary>
		private Result CurrentGamesResult(GameState gs)
		{
			List<BaseGameStub> list = new List<BaseGameStub>();
			foreach (BaseGameStub stub in gs.ch.CurrentGames)
			{
				BaseGame game = stub != null ? LoadBoardGame(gs, stub.Id) : null;
				if (game != null)
				{
					list.Add(game.CreateStub());
				}
			}
			gs.ch.CurrentGames = list;
			return new Result() { Ok = true, Name = "UpdateCurrentGames", Data = new List<BaseGameStub>(list) };
		}

		/// <summary>
		/// Makes the game of the request with the game's own service (the sender's team first), keeps
		/// it, lists it for every player, ends the request and makes the players buddies.
		/// </summary>
		private CombinatGame StartMatch(GameState gs, GameRequest req, GameRequestType gameType)
		{
			CombinatService service = gs.fact.GetInstance<IGameService>() as CombinatService;
			if (service == null || req.Players.Count < 2)
			{
				return null;
			}
			List<CombinatTeam> teams = new List<CombinatTeam>();
			List<GameRequestPlayer> players = new List<GameRequestPlayer>(req.Players);
			GameRequestPlayer sender = FindPlayer(req, req.SenderId);
			if (sender != null)
			{
				players.Remove(sender);
				players.Insert(0, sender);
			}
			IList<Skin> skins = service.GetSkinList(gs, null, gs.ch);
			foreach (GameRequestPlayer player in players)
			{
				int skinId = player.SkinId;
				if (gs.data.Get<Skin>(skinId) == null && skins.Count > 0)
				{
					skinId = skins[teams.Count % skins.Count].Id;
				}
				teams.Add(new CombinatTeam() { Id = teams.Count, UserId = player.Id, Name = player.Name, SkinId = skinId });
			}
			CombinatGame game = service.CreateGame(gs, gameType, teams);
			game.Id = HashUtils.NewGuid();
			gs.repoFact.Find<BaseGame>().Save(game, game.Id);
			UpdateStubs(gs, game, true);
			gs.repoFact.Find<GameRequest>().Delete(req);
			for (int i = 0; i < players.Count; i++)
			{
				for (int j = 0; j < players.Count; j++)
				{
					if (i != j)
					{
						MakeBuddy(gs, players[i].Id, players[j].Id);
					}
				}
			}
			gs.rs.AddResult(RequestListResult(gs));
			return game;
		}

		/// <summary>
		/// Brings the game's entry up to date in the list of every player who has it; with add, a
		/// player who does not have it gets it.
		/// </summary>
		private void UpdateStubs(GameState gs, BaseGame game, bool add)
		{
			List<string> done = new List<string>();
			foreach (BaseTeam team in game.Teams)
			{
				if (String.IsNullOrEmpty(team.UserId) || done.Contains(team.UserId))
				{
					continue;
				}
				done.Add(team.UserId);
				Character ch = team.UserId == gs.user.Id ? gs.ch : LoadCurrentCharacter(gs, team.UserId);
				if (ch == null)
				{
					continue;
				}
				bool found = false;
				for (int i = 0; i < ch.CurrentGames.Count; i++)
				{
					if (ch.CurrentGames[i] != null && ch.CurrentGames[i].Id == game.Id)
					{
						ch.CurrentGames[i] = game.CreateStub();
						found = true;
					}
				}
				if (!found && add)
				{
					ch.CurrentGames.Add(game.CreateStub());
				}
				if (ch != gs.ch && (found || add))
				{
					gs.fact.GetInstance<ICharacterService>().Save(ch, gs.repoFact);
				}
			}
		}

		private Character LoadCurrentCharacter(GameState gs, string userId)
		{
			User user = gs.fact.GetInstance<IUserService>().Load(userId, gs.repoFact);
			if (user == null || user.Chars == null || String.IsNullOrEmpty(user.Chars.CurrId))
			{
				return null;
			}
			return gs.fact.GetInstance<ICharacterService>().Load(user.Chars.CurrId, gs.repoFact);
		}

		/// <summary>
		/// An accepted Buddy row from one user to the other, as the buddy service keeps them (by
		/// database id), unless there is one.
		/// </summary>
		private void MakeBuddy(GameState gs, string userId, string otherId)
		{
			IUserService userServ = gs.fact.GetInstance<IUserService>();
			User user = userServ.Load(userId, gs.repoFact);
			User other = userServ.Load(otherId, gs.repoFact);
			if (user == null || other == null)
			{
				return;
			}
			IRepository<Buddy> repo = gs.repoFact.Find<Buddy>();
			foreach (Buddy buddy in repo.LoadAll(user.DatabaseId.ToString()))
			{
				if (buddy.BuddyId == other.DatabaseId.ToString())
				{
					if (!buddy.Accepted)
					{
						buddy.Accepted = true;
						repo.Save(buddy);
					}
					return;
				}
			}
			repo.Save(new Buddy() { UserId = user.DatabaseId.ToString(), BuddyId = other.DatabaseId.ToString(), BuddyName = other.Name, Accepted = true });
		}

		private BaseGame LoadBoardGame(GameState gs, string gameId)
		{
			return String.IsNullOrEmpty(gameId) ? null : gs.repoFact.Find<BaseGame>().Load(gameId);
		}

		private List<GameRequest> LoadRequests(GameState gs, string userId)
		{
			List<GameRequest> list = new List<GameRequest>();
			foreach (GameRequest req in gs.repoFact.Find<GameRequest>().LoadAll(""))
			{
				if (req != null && FindPlayer(req, userId) != null)
				{
					list.Add(req);
				}
			}
			return list;
		}

		private GameRequestPlayer FindPlayer(GameRequest req, string userId)
		{
			if (req == null || req.Players == null)
			{
				return null;
			}
			foreach (GameRequestPlayer player in req.Players)
			{
				if (player != null && player.Id == userId)
				{
					return player;
				}
			}
			return null;
		}

		private bool IsPlayer(GameState gs, BaseGame game, string userId)
		{
			return gs.fact.GetInstance<IGameService>().IsValidUserId(gs, game, userId);
		}
	}
}
