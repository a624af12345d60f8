using System;
using System.Collections.Generic;
using Domain;
using Domain.ClientServer;
using Domain.Rpg;
using Services.ClientServer;

namespace Services.Rpg.ClientServer
{
	/// <summary>
	/// Room for one zone. Each connected player gets a server GameState of their own (FindPlayer),
	/// with the game's user U and character C (G names the game; the room itself needs nothing of
	/// it). Commands are queued (AddCommand) and run in ProcessRoom: the room's own commands
	/// (Connect, LoadZoneData, AddPlayerToZone, ExitZone, Ping, UpdatePlayerPosition) here, all
	/// others through the CommandDispatcher on the player's state. Results go back as text through
	/// the player's connection; the successful results of AddProjectile, ProjectileHitMonster and
	/// MonsterHitItem also go to the others in the zone, and results of commands queued by the
	/// server itself go to every player who has loaded the zone.
	/// </summary>
	public class RpgGameRoom<U, C, G> : ICommandResultRoom
		where U : User
		where C : Character
	{
		public string Id { get; set; }
		public Action<ILoadSaveObject> LoadSaveHandler { get; set; }

		/// <summary>
		/// The state the room works in: the server's state it got with its first client, or, for
		/// the room object a client keeps for itself, the client state it was first handed.
		/// </summary>
		protected GameState roomGs;

		/// <summary>
		/// The monsters of the room's zone, as kept by the monster service of the room's state (the
		/// client's state for a room object a client keeps without having handed it one).
		/// </summary>
		public IDictionary<string, IWorldMonster> Monsters
		{
			get
			{
				GameState gs = roomGs != null ? roomGs : GameState.GS;
				IMonsterGenService monsterService = gs != null && gs.fact != null ? gs.fact.GetInstance<IMonsterGenService>() : null;
				IDictionary<string, IWorldMonster> monsters = monsterService != null ? monsterService.GetMonsters(gs) : null;
				return monsters != null ? monsters : new Dictionary<string, IWorldMonster>();
			}
		}

		private Dictionary<string, RoomClient> _clients = new Dictionary<string, RoomClient>();
		private List<QueuedCommand> _commands = new List<QueuedCommand>();
		private Dictionary<string, List<Result>> _outbox = new Dictionary<string, List<Result>>();
		private Dictionary<string, MoveToZoneData> _moveData = new Dictionary<string, MoveToZoneData>();
		private Dictionary<string, StubWorldObject> _positions = new Dictionary<string, StubWorldObject>();
		private object _lock = new object();
		private bool _zonePopulated;
		private DateTime _lastMonsterUpdate;
		public const int MonsterUpdateMs = 1000;
		private bool _shutdown;

		private class RoomClient
		{
			public string ClientId;
			public IBaseConnection Conn;
			public Dictionary<string, string> Args;
			public GameState CurrState;
			public GameState gs;
			public bool LoadedZone;
			public bool InZone;
		}

		private class QueuedCommand
		{
			public GameState gs;
			public string ClientId;
			public Command Comm;
			public DateTime DueTime;
		}

		#region Clients

		/// <summary>
		/// Registers the client's connection; the player is loaded when its Connect command runs.
		/// Text the client sends on the connection is queued as commands.
		/// </summary>
		public void AddClient(GameState gs, string clientId, IBaseConnection conn, Dictionary<string, string> args, GameState currState)
		{
			if (string.IsNullOrEmpty(clientId) || _shutdown)
			{
				return;
			}
			RoomClient client = new RoomClient()
			{
				ClientId = clientId,
				Conn = conn,
				Args = args,
				CurrState = currState,
			};
			RoomClient old = null;
			lock (_lock)
			{
				if (roomGs == null)
				{
					roomGs = gs;
				}
				_clients.TryGetValue(clientId, out old);
				_clients[clientId] = client;
			}
			if (old != null && old.Conn != null && old.Conn != conn)
			{
				old.Conn.Close();
			}
			if (conn != null)
			{
				conn.Handler = (c, txt) => ReceiveClientText(clientId, txt);
			}
		}

		private void ReceiveClientText(string clientId, string txt)
		{
			CommandResultSerializer crs = new CommandResultSerializer();
			IList<Command> commands = crs.DeserializeCommands(txt);
			foreach (Command comm in commands)
			{
				AddCommand(null, clientId, comm, 0);
			}
		}

		public int NumClients()
		{
			lock (_lock)
			{
				return _clients.Count;
			}
		}

		/// <summary>
		/// The server state of a connected player, or null.
		/// </summary>
		public GameState FindPlayer(string clientId)
		{
			RoomClient client = GetClient(clientId);
			return client != null ? client.gs : null;
		}

		private RoomClient GetClient(string clientId)
		{
			if (clientId == null)
			{
				return null;
			}
			lock (_lock)
			{
				RoomClient client;
				_clients.TryGetValue(clientId, out client);
				return client;
			}
		}

		private List<RoomClient> GetClients()
		{
			lock (_lock)
			{
				return new List<RoomClient>(_clients.Values);
			}
		}

		/// <summary>
		/// Makes the player's server state with its user and character: taken from currState when
		/// the client hands its own (copied) state in, else loaded from the state's repository
		/// through the character and user services (the character by the client id, the user by
		/// args["userid"]). World and zone come from currState or are loaded by args["worldid"]
		/// and args["zoneid"]. Returns the character as C; no player state is made when the user
		/// or character can't be found.
		/// </summary>
		public virtual C InnerLoadClient(string clientId, GameState currState = null, Dictionary<string, string> args = null)
		{
			GameState source = currState != null ? currState : roomGs;
			if (string.IsNullOrEmpty(clientId) || source == null || source.fact == null)
			{
				return null;
			}
			if (args == null)
			{
				args = new Dictionary<string, string>();
			}

			Character ch = currState != null ? currState.ch : null;
			if (ch == null && source.repoFact != null)
			{
				ch = source.fact.GetInstance<ICharacterService>().Load(clientId, source.repoFact);
			}
			User user = currState != null ? currState.user : null;
			string userId;
			if (user == null && source.repoFact != null && args.TryGetValue("userid", out userId) && !string.IsNullOrEmpty(userId))
			{
				user = source.fact.GetInstance<IUserService>().Load(userId, source.repoFact);
			}
			if (ch == null || user == null)
			{
				return null;
			}

			GameState pgs = new GameState();
			pgs.IsServer = true;
			pgs.fact = source.fact;
			pgs.repoFact = source.repoFact;
			pgs.settings = source.settings;
			pgs.data = source.data;
			pgs.rs = new ResultSet();
			pgs.user = user;
			pgs.ch = ch;
			pgs.quests = source.quests;
			pgs.room = this;
			pgs.world = currState != null ? currState.world : null;
			pgs.zone = currState != null ? currState.zone : null;

			int worldId = 0;
			int zoneId = 0;
			string val;
			if (args.TryGetValue("worldid", out val))
			{
				int.TryParse(val, out worldId);
			}
			if (args.TryGetValue("zoneid", out val))
			{
				int.TryParse(val, out zoneId);
			}
			if (pgs.world == null && worldId > 0)
			{
				pgs.world = pgs.fact.GetInstance<IWorldService>().LoadWorld(pgs, worldId);
			}
			if (pgs.zone == null && pgs.world != null)
			{
				pgs.zone = pgs.fact.GetInstance<IZoneService>().GetZone(pgs, pgs.world.Id, zoneId);
			}

			CopyExtraGameStateData(source, pgs);

			lock (_lock)
			{
				RoomClient client;
				if (!_clients.TryGetValue(clientId, out client))
				{
					client = new RoomClient() { ClientId = clientId };
					_clients[clientId] = client;
				}
				client.gs = pgs;
				client.CurrState = null;
			}
			return ch as C;
		}

		/// <summary>
		/// Game-specific state carried from start into a new player state.
		/// </summary>
		protected virtual void CopyExtraGameStateData(GameState start, GameState end)
		{
		}

		private void RemoveClient(RoomClient client)
		{
			lock (_lock)
			{
				RoomClient current;
				if (_clients.TryGetValue(client.ClientId, out current) && current == client)
				{
					_clients.Remove(client.ClientId);
				}
				_moveData.Remove(client.ClientId);
				_positions.Remove(client.ClientId);
			}
			if (client.Conn != null)
			{
				client.Conn.Handler = null;
			}
		}

		#endregion

		#region Commands

		/// <summary>
		/// Queues a command to run delayMs from now. clientId names the player it comes from; a
		/// clientId that is no player of the room (such as "ServerClientId") runs the command on gs
		/// and sends the results to every player who has loaded the zone.
		/// </summary>
		public void AddCommand(GameState gs, string clientId, Command comm, int delayMs)
		{
			if (comm == null || string.IsNullOrEmpty(comm.Name))
			{
				return;
			}
			QueuedCommand qc = new QueuedCommand()
			{
				gs = gs,
				ClientId = clientId,
				Comm = comm,
				DueTime = DateTime.UtcNow.AddMilliseconds(Math.Max(0, delayMs)),
			};
			lock (_lock)
			{
				if (!_shutdown)
				{
					_commands.Add(qc);
				}
			}
		}

		/// <summary>
		/// Runs the commands that are due, in the order they were queued, then sends the results.
		/// </summary>
		public virtual void ProcessRoom()
		{
			if (_shutdown)
			{
				return;
			}
			List<QueuedCommand> due = new List<QueuedCommand>();
			DateTime now = DateTime.UtcNow;
			lock (_lock)
			{
				for (int i = 0; i < _commands.Count; i++)
				{
					if (_commands[i].DueTime <= now)
					{
						due.Add(_commands[i]);
						_commands.RemoveAt(i);
						i--;
					}
				}
			}
			foreach (QueuedCommand qc in due)
			{
				try
				{
					RunCommand(qc);
				}
				catch (Exception e)
				{
					LocalTrace.TraceException(e, "Room " + Id + " command " + qc.Comm.Name);
				}
			}
			if (now >= _lastMonsterUpdate.AddMilliseconds(MonsterUpdateMs))
			{
				_lastMonsterUpdate = now;
				SendMonsterPositions();
			}
			SendResults();
		}

		/// <summary>
		/// Tells the players in the zone where the zone's monsters stand (Data: monster id to
		/// position), so that each client can show the ones near its player.
		/// </summary>
		private void SendMonsterPositions()
		{
			IDictionary<string, IWorldMonster> monsters = Monsters;
			Dictionary<string, StubWorldObject> positions = new Dictionary<string, StubWorldObject>();
			lock (monsters)
			{
				foreach (KeyValuePair<string, IWorldMonster> pair in monsters)
				{
					StubWorldObject pos = pair.Value != null ? pair.Value.WorldObject as StubWorldObject : null;
					if (pos != null)
					{
						positions[pair.Key] = pos;
					}
				}
			}
			if (positions.Count > 0)
			{
				SendToZone(new Result() { Ok = true, Name = "MoveMonsters", Data = positions }, null);
			}
		}

		private void RunCommand(QueuedCommand qc)
		{
			RoomClient client = GetClient(qc.ClientId);
			if (client == null)
			{
				// Only the server queues commands for someone who is no client of the room; text
				// from a client that has left is dropped.
				if (qc.gs != null)
				{
					RunDispatched(qc.gs, qc.Comm, null);
				}
				return;
			}
			if (qc.Comm.Name == "Connect")
			{
				Connect(client);
				return;
			}
			if (client.gs == null)
			{
				Reply(client, new Result("Not connected to the room.", false) { Name = qc.Comm.Name });
				return;
			}
			switch (qc.Comm.Name)
			{
				case "LoadZoneData":
					LoadZoneData(client);
					break;
				case "AddPlayerToZone":
					AddPlayerToZone(client, qc.Comm);
					break;
				case "ExitZone":
					ExitZone(client);
					break;
				case "Ping":
					Reply(client, new Result() { Ok = true, Name = "Ping" });
					break;
				case "UpdatePlayerPosition":
					UpdatePlayerPosition(client, qc.Comm);
					break;
				case "AddProjectile":
					RunForZone(client, qc.Comm, false);
					break;
				case "ProjectileHitMonster":
				case "MonsterHitItem":
					RunForZone(client, qc.Comm, true);
					break;
				default:
					RunDispatched(client.gs, qc.Comm, client);
					break;
			}
			SavePendingChanges(client.gs);
		}

		/// <summary>
		/// Runs a command through the dispatcher; the results go to the client, or to everyone who
		/// has loaded the zone when there is no client.
		/// </summary>
		private void RunDispatched(GameState gs, Command comm, RoomClient client)
		{
			if (gs == null || gs.fact == null)
			{
				return;
			}
			IList<Result> results = gs.fact.GetInstance<CommandDispatcher>().Execute(gs, comm);
			if (client != null)
			{
				Reply(client, results);
			}
			else
			{
				foreach (RoomClient other in GetClients())
				{
					if (other.LoadedZone)
					{
						Reply(other, results);
					}
				}
				SavePendingChanges(gs);
			}
		}

		/// <summary>
		/// Runs a command whose success the whole zone sees: its successful results go to every
		/// player in the zone (the sender too when includeSender), failures only to the sender.
		/// </summary>
		private void RunForZone(RoomClient client, Command comm, bool includeSender)
		{
			IList<Result> results = client.gs.fact.GetInstance<CommandDispatcher>().Execute(client.gs, comm);
			foreach (Result res in results)
			{
				if (res == null)
				{
					continue;
				}
				if (!res.Ok)
				{
					Reply(client, res);
					continue;
				}
				if (includeSender)
				{
					Reply(client, res);
				}
				SendToZone(res, client.ClientId);
			}
		}

		private void Connect(RoomClient client)
		{
			InnerLoadClient(client.ClientId, client.CurrState, client.Args);
			if (FindPlayer(client.ClientId) == null)
			{
				Reply(client, new Result("Couldn't load the character " + client.ClientId, false) { Name = "Connect" });
				return;
			}
			Reply(client, new Result() { Ok = true, Name = "Connect", Msg = Id });
		}

		/// <summary>
		/// Sends the monsters now in the room. The first load also places the zone's monsters,
		/// whose results follow.
		/// </summary>
		private void LoadZoneData(RoomClient client)
		{
			GameState gs = client.gs;
			List<MonsterGenData> monsters = new List<MonsterGenData>();
			if (Monsters != null)
			{
				foreach (IWorldMonster wm in Monsters.Values)
				{
					if (wm != null && wm.GenData != null)
					{
						monsters.Add(wm.GenData);
					}
				}
			}
			List<Result> results = new List<Result>();
			results.Add(new Result() { Ok = true, Name = "LoadZoneData", Data = monsters });

			if (!_zonePopulated && gs.world != null && gs.zone != null)
			{
				_zonePopulated = true;
				IAddMonsterService addMonsterService = gs.fact.GetInstance<IAddMonsterService>();
				if (addMonsterService != null)
				{
					addMonsterService.AddSpecificMonsters(gs, gs.world, gs.zone, client.ClientId);
				}
				results.AddRange(TakeExtraResults(gs));
			}
			client.LoadedZone = true;
			Reply(client, results);
		}

		/// <summary>
		/// The zone service places the new player (at its entrance unless the room knows where it
		/// stands); everyone in the zone (the player too) is told of it, and the new player is told
		/// of the players already there.
		/// </summary>
		private void AddPlayerToZone(RoomClient client, Command comm)
		{
			MoveToZoneData mtz = SetupNewMoveToZoneData(client.gs, client.gs.ch as RpgCharacter, comm.GetVar("entrance"));
			if (mtz != null && !client.gs.fact.GetInstance<IZoneService>().AddPlayerToZone(client.gs, mtz))
			{
				mtz = null;
			}
			if (mtz == null)
			{
				Reply(client, new Result("Couldn't add the player to the zone.", false) { Name = "AddPlayerToZone" });
				return;
			}
			client.InZone = true;
			SendToZone(new Result() { Ok = true, Name = "AddPlayerToZone", Data = mtz }, client.ClientId);
			Reply(client, new Result() { Ok = true, Name = "AddPlayerToZone", Data = mtz });
			foreach (RoomClient other in GetClients())
			{
				MoveToZoneData otherMtz;
				StubWorldObject pos;
				lock (_lock)
				{
					_moveData.TryGetValue(other.ClientId, out otherMtz);
					_positions.TryGetValue(other.ClientId, out pos);
				}
				if (other == client || !other.InZone || otherMtz == null)
				{
					continue;
				}
				if (pos != null)
				{
					otherMtz.WorldStub = pos;
				}
				Reply(client, new Result() { Ok = true, Name = "AddPlayerToZone", Data = otherMtz });
			}
		}

		/// <summary>
		/// A player who entered the zone leaves the room; the others remove its avatar. An ExitZone
		/// from a player not yet in the zone is ignored.
		/// </summary>
		private void ExitZone(RoomClient client)
		{
			if (!client.InZone)
			{
				return;
			}
			SavePendingChanges(client.gs);
			RemoveClient(client);
			SendToZone(new Result() { Ok = true, Name = "DeleteMonster", Data = client.ClientId }, client.ClientId);
		}

		private void UpdatePlayerPosition(RoomClient client, Command comm)
		{
			StubWorldObject pos = comm.Data as StubWorldObject;
			if (pos == null || !client.InZone)
			{
				return;
			}
			lock (_lock)
			{
				_positions[client.ClientId] = pos;
			}
			SendToZone(new Result() { Ok = true, Name = "UpdatePlayerPosition", Msg = client.ClientId, Data = pos }, client.ClientId);
		}

		/// <summary>
		/// Character changes the server made (pending update commands) are handed to the room
		/// manager to store, once.
		/// </summary>
		private void SavePendingChanges(GameState gs)
		{
			Action<ILoadSaveObject> handler = LoadSaveHandler;
			if (handler == null || gs == null || gs.ch == null || gs.ch.UpdateCommands == null || gs.ch.UpdateCommands.Count < 1)
			{
				return;
			}
			handler(new LoadSaveObject() { Action = LoadSaveAction.Save, Data = gs.ch });
			gs.ch.UpdateCommands = new List<Command>();
		}

		#endregion

		#region Results

		private List<Result> TakeExtraResults(GameState gs)
		{
			List<Result> results = new List<Result>();
			if (gs.rs == null)
			{
				return results;
			}
			lock (gs.rs)
			{
				if (gs.rs.Results != null)
				{
					results.AddRange(gs.rs.Results);
					gs.rs.Results.Clear();
				}
			}
			return results;
		}

		private void Reply(RoomClient client, Result res)
		{
			Reply(client, new List<Result>() { res });
		}

		private void Reply(RoomClient client, IList<Result> results)
		{
			if (client == null || client.Conn == null || results == null || results.Count < 1)
			{
				return;
			}
			List<Result> list;
			if (!_outbox.TryGetValue(client.ClientId, out list))
			{
				list = new List<Result>();
				_outbox[client.ClientId] = list;
			}
			list.AddRange(results);
		}

		/// <summary>
		/// To every other player who has entered the zone.
		/// </summary>
		private void SendToZone(Result res, string exceptClientId)
		{
			foreach (RoomClient other in GetClients())
			{
				if (other.InZone && other.ClientId != exceptClientId)
				{
					Reply(other, res);
				}
			}
		}

		private void SendResults()
		{
			if (_outbox.Count < 1)
			{
				return;
			}
			CommandResultSerializer crs = new CommandResultSerializer();
			foreach (KeyValuePair<string, List<Result>> pair in _outbox)
			{
				RoomClient client = GetClient(pair.Key);
				if (client != null && client.Conn != null)
				{
					client.Conn.Send(crs.SerializeResults(pair.Value));
				}
			}
			_outbox.Clear();
		}

		#endregion

		#region Zone moves

		/// <summary>
		/// The move data for the character entering this room's zone through the entrance, with
		/// its last known position when the room has one. The room keeps it for the players who
		/// come later.
		/// </summary>
		public MoveToZoneData SetupNewMoveToZoneData(GameState gs, RpgCharacter ch, string entrance)
		{
			if (gs == null || ch == null)
			{
				return null;
			}
			MoveToZoneData mtz = CreateMoveToZoneData();
			mtz.ch = ch;
			mtz.entrance = entrance;
			lock (_lock)
			{
				if (roomGs == null)
				{
					roomGs = gs;
				}
				StubWorldObject pos;
				if (_positions.TryGetValue(ch.Id, out pos))
				{
					mtz.WorldStub = pos;
				}
			}
			SetupExtraMoveToZoneData(gs, mtz);
			lock (_lock)
			{
				_moveData[ch.Id] = mtz;
			}
			return mtz;
		}

		protected virtual MoveToZoneData CreateMoveToZoneData()
		{
			return new MoveToZoneData();
		}

		protected virtual void SetupExtraMoveToZoneData(GameState gs, MoveToZoneData mtz, IWorldMonster wm = null)
		{
		}

		#endregion

		public void Shutdown()
		{
			if (_shutdown)
			{
				return;
			}
			_shutdown = true;
			List<RoomClient> clients = GetClients();
			foreach (RoomClient client in clients)
			{
				SavePendingChanges(client.gs);
				RemoveClient(client);
			}
			lock (_lock)
			{
				_commands.Clear();
			}
		}

		public bool HaveShutdown()
		{
			return _shutdown;
		}
	}
}
