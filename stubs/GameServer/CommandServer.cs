// Stands in for the game's server-side request handling, which the project does not contain. Each
// game is set up once with the project's SetupService and its game data; each user gets one
// server GameState (IsServer) holding the user and character loaded through the game's own user
// and character services, fresh from the store at every batch. Every command runs through the
// project's CommandDispatcher; what no file implements is answered by SessionCommandService,
// which is registered with the game's services. The user id in the address is trusted, as the
// client sends nothing else that names the user.
using System;
using System.Collections.Generic;
using System.IO;
using Domain;
using Domain.Vhorse;
using Services;

namespace GameServer
{
	public class CommandServer
	{
		private static HashSet<string> _accountCommands = new HashSet<string>() { "Login", "SignUp", "LoginFacebook" };

		private IRepositoryFactory _repoFact;
		private string _defaultPrefix;
		private Dictionary<string, ServerGame> _games = new Dictionary<string, ServerGame>(StringComparer.OrdinalIgnoreCase);
		private CommandResultSerializer _serializer = new CommandResultSerializer();
		private object _lock = new object();

		private class ServerGame
		{
			public IObjectFactory fact;
			public IGameSettings settings;
			public GameData data;
			public Dictionary<string, GameState> states = new Dictionary<string, GameState>();
		}

		public CommandServer(IRepositoryFactory repoFact, string defaultPrefix)
		{
			_repoFact = repoFact;
			_defaultPrefix = defaultPrefix;
		}

		/// <summary>
		/// Whether the game's data file ships with the program.
		/// </summary>
		public bool IsGame(string prefix)
		{
			return FindPrefix(prefix) != null;
		}

		/// <summary>
		/// Runs a posted batch for the game (the default one when empty) on the state of the user,
		/// and returns the serialized results; null for a game that does not exist. A login or
		/// sign-up starts a new state, which the commands after it in the batch use.
		/// </summary>
		public string HandleBatch(string prefix, string userId, string commandText)
		{
			lock (_lock)
			{
				ServerGame game = GetGame(String.IsNullOrEmpty(prefix) ? _defaultPrefix : prefix);
				if (game == null)
				{
					return null;
				}
				IList<Command> comms = _serializer.DeserializeCommands(commandText);
				GameState gs = FindState(game, userId);
				CommandDispatcher dispatcher = game.fact.GetInstance<CommandDispatcher>();
				List<Result> results = new List<Result>();
				foreach (Command comm in comms)
				{
					if (comm == null)
					{
						continue;
					}
					if (_accountCommands.Contains(comm.Name))
					{
						SaveState(gs);
						gs = NewState(game);
					}
					SessionCommandService.LoadAnimals(gs);
					results.AddRange(dispatcher.Execute(gs, comm));
					if (gs.user != null && !String.IsNullOrEmpty(gs.user.Id))
					{
						game.states[gs.user.Id] = gs;
					}
				}
				SaveState(gs);
				return _serializer.SerializeResults(results);
			}
		}

		/// <summary>
		/// A server state for a room of the game, on a factory of its own set up for the game (as
		/// SetupLocalServer sets one up for a local room), sharing the game's data and store.
		/// </summary>
		public GameState NewRoomState(string prefix)
		{
			lock (_lock)
			{
				prefix = FindPrefix(String.IsNullOrEmpty(prefix) ? _defaultPrefix : prefix);
				GameState gs = NewState(GetGame(prefix));
				gs.fact = new ObjectFactory();
				gs.settings = new GameSettings();
				new SetupService().SetupGame(gs.fact, _repoFact, gs.settings, prefix, "Dev");
				gs.fact.Inject<SessionCommandService>(new SessionCommandService());
				return gs;
			}
		}

		private ServerGame GetGame(string prefix)
		{
			prefix = FindPrefix(prefix);
			if (prefix == null)
			{
				return null;
			}
			ServerGame game;
			if (_games.TryGetValue(prefix, out game))
			{
				return game;
			}
			game = new ServerGame();
			game.fact = new ObjectFactory();
			game.settings = new GameSettings();
			new SetupService().SetupGame(game.fact, _repoFact, game.settings, prefix, "Dev");
			game.fact.Inject<SessionCommandService>(new SessionCommandService());
			game.data = game.fact.GetInstance<IGameDataService>().GetGameData(game.fact, _repoFact, game.settings, false);
			_games[prefix] = game;
			return game;
		}

		/// <summary>
		/// The game's prefix as its data file writes it, or null when there is no such file.
		/// </summary>
		private string FindPrefix(string prefix)
		{
			if (String.IsNullOrEmpty(prefix))
			{
				return null;
			}
			string dir = Path.Combine(AppContext.BaseDirectory, GameDataService<GameData>.DataFolder);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			foreach (string file in Directory.GetFiles(dir, "*GameData.json"))
			{
				string name = Path.GetFileName(file);
				name = name.Substring(0, name.Length - "GameData.json".Length);
				if (String.Equals(name, prefix, StringComparison.OrdinalIgnoreCase))
				{
					return name;
				}
			}
			return null;
		}

		/// <summary>
		/// The user's state with the user and the current character as stored now; a new state
		/// without a user when the id names no user.
		/// </summary>
		private GameState FindState(ServerGame game, string userId)
		{
			if (String.IsNullOrEmpty(userId))
			{
				return NewState(game);
			}
			User user = game.fact.GetInstance<IUserService>().Load(userId, _repoFact);
			if (user == null)
			{
				game.states.Remove(userId);
				return NewState(game);
			}
			GameState gs;
			if (!game.states.TryGetValue(userId, out gs))
			{
				gs = NewState(game);
				game.states[userId] = gs;
			}
			gs.user = user;
			gs.ch = null;
			game.fact.GetInstance<ICharacterService>().LoadMyCharacter(gs);
			return gs;
		}

		private GameState NewState(ServerGame game)
		{
			return new GameState()
			{
				fact = game.fact,
				repoFact = _repoFact,
				settings = game.settings,
				data = game.data,
				rs = new ResultSet(),
				IsServer = true,
				animals = new List<Animal>(),
				fullAnimals = new List<AnimalFull>(),
				visitingAnimals = new List<Animal>(),
			};
		}

		/// <summary>
		/// Commands change the user and the character in the state; they are kept after each batch,
		/// by the game's state service where it has one.
		/// </summary>
		private void SaveState(GameState gs)
		{
			IGameStateService stateServ = gs.fact.GetInstance<IGameStateService>();
			if (stateServ != null)
			{
				stateServ.SaveUserData(gs);
				return;
			}
			if (gs.user != null)
			{
				gs.fact.GetInstance<IUserService>().Save(gs.user, gs.repoFact);
			}
			if (gs.ch != null)
			{
				gs.fact.GetInstance<ICharacterService>().Save(gs.ch, gs.repoFact);
			}
		}
	}
}
