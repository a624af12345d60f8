using System;
using System.Collections.Generic;
using System.Threading;
using Domain;
using Domain.ClientServer;

namespace Services.ClientServer
{
	/// <summary>
	/// Keeps the rooms of a server, keyed by room id and spread over update slots, gives them their
	/// clients and runs them: each slot has a thread that calls ProcessRoom on its rooms about every
	/// UpdateMs milliseconds.
	/// </summary>
	public class BaseRoomManager<R> where R : IRoom, new()
	{
		public const int UpdateMs = 100;

		protected bool _shuttingDown;
		protected Dictionary<string, IRoom>[] Rooms;
		protected object[] RoomLocks;
		protected GameState gs;

		protected IBaseClientConnectionFactory clientFactory;
		protected LocalServer server;
		protected int maxClients;
		protected int numUpdateThreads = 1;

		public BaseRoomManager(IBaseClientConnectionFactory clientFact)
		{
			clientFactory = clientFact;
		}

		public virtual void Start(GameState serverGs, LocalServer serverIn, int maxClientsIn, int numThreads)
		{
			gs = serverGs;
			server = serverIn;
			maxClients = maxClientsIn;
			numUpdateThreads = Math.Max(1, numThreads);
			_shuttingDown = false;
			SetupRoomThreads(serverGs);
		}

		public int GetNumUpdateThreads()
		{
			return numUpdateThreads;
		}

		public virtual void SetupRoomThreads(GameState gs)
		{
			Rooms = new Dictionary<string, IRoom>[GetNumUpdateThreads()];
			RoomLocks = new object[GetNumUpdateThreads()];
			for (int ii = 0; ii < GetNumUpdateThreads(); ii++)
			{
				Rooms[ii] = new Dictionary<string, IRoom>();
				RoomLocks[ii] = new object();
			}
			for (int ii = 0; ii < GetNumUpdateThreads(); ii++)
			{
				int slot = ii;
				Thread thread = new Thread(() => UpdateRooms(slot));
				thread.IsBackground = true;
				thread.Start();
			}
		}

		private void UpdateRooms(int slot)
		{
			while (!_shuttingDown)
			{
				DateTime startTime = DateTime.UtcNow;
				IList<IRoom> rooms = GetAllRooms(slot);
				if (rooms != null)
				{
					foreach (IRoom room in rooms)
					{
						try
						{
							room.ProcessRoom();
						}
						catch (Exception e)
						{
							LocalTrace.TraceException(e, "Room " + room.Id);
						}
					}
				}
				int sleepMs = UpdateMs - (int)(DateTime.UtcNow - startTime).TotalMilliseconds;
				if (sleepMs > 0)
				{
					Thread.Sleep(sleepMs);
				}
			}
		}

		public virtual void Shutdown()
		{
			_shuttingDown = true;
			if (Rooms != null)
			{
				for (int n = 0; n < Rooms.Length; n++)
				{
					IList<IRoom> rooms = GetAllRooms(n);
					if (rooms == null)
					{
						continue;
					}
					foreach (IRoom room in rooms)
					{
						room.Shutdown();
					}
				}
			}
			if (server != null)
			{
				server.CloseAll();
			}
		}

		/// <summary>
		/// The open rooms of one update slot. Rooms that have shut down are dropped here.
		/// </summary>
		public IList<IRoom> GetAllRooms(int slot)
		{
			if (Rooms == null || RoomLocks == null || slot < 0 || slot >= Rooms.Length)
			{
				return null;
			}
			List<IRoom> list = new List<IRoom>();
			lock (RoomLocks[slot])
			{
				List<string> closed = new List<string>();
				foreach (KeyValuePair<string, IRoom> pair in Rooms[slot])
				{
					if (pair.Value.HaveShutdown())
					{
						closed.Add(pair.Key);
					}
					else
					{
						list.Add(pair.Value);
					}
				}
				foreach (string id in closed)
				{
					Rooms[slot].Remove(id);
				}
			}
			return list;
		}

		public IRoom GetRoom(string roomId)
		{
			int slot = GetSlot(roomId);
			if (slot < 0)
			{
				return null;
			}
			lock (RoomLocks[slot])
			{
				IRoom room;
				if (Rooms[slot].TryGetValue(roomId, out room) && !room.HaveShutdown())
				{
					return room;
				}
			}
			return null;
		}

		/// <summary>
		/// Puts the client into the room (made if there is none with that id) on a new connection of
		/// the given type and queues firstCommand for it, with args as its variables. currState is
		/// the client's own state when the client runs in the same process. Returns the connection,
		/// or null when the manager is not running or is full.
		/// </summary>
		public IBaseConnection AddClient(string clientId, string roomId, ConnectionType connType,
			Dictionary<string, string> args, object connData, string firstCommand, GameState currState)
		{
			int slot = GetSlot(roomId);
			if (_shuttingDown || slot < 0 || string.IsNullOrEmpty(clientId) || clientFactory == null)
			{
				return null;
			}
			if (maxClients > 0 && GetNumClients() >= maxClients)
			{
				return null;
			}

			IBaseConnection conn = clientFactory.Create(connType, connData);
			if (conn == null)
			{
				return null;
			}

			IRoom room;
			lock (RoomLocks[slot])
			{
				if (!Rooms[slot].TryGetValue(roomId, out room) || room.HaveShutdown())
				{
					room = new R();
					room.Id = roomId;
					room.LoadSaveHandler = HandleLoadSaveRequest;
					Rooms[slot][roomId] = room;
				}
			}

			room.AddClient(gs, clientId, conn, args, currState);
			if (server != null)
			{
				server.AddConnection(conn);
			}

			if (!string.IsNullOrEmpty(firstCommand))
			{
				Command comm = new Command() { Name = firstCommand };
				if (args != null)
				{
					foreach (KeyValuePair<string, string> arg in args)
					{
						comm.SetVar(arg.Key, arg.Value);
					}
				}
				room.AddCommand(gs, clientId, comm, 0);
			}
			return conn;
		}

		/// <summary>
		/// Stores a character a room hands back, in the server state's repository.
		/// </summary>
		public virtual void HandleLoadSaveRequest(ILoadSaveObject obj)
		{
			if (gs == null || gs.fact == null || obj == null || obj.Action != LoadSaveAction.Save)
			{
				return;
			}
			Character ch = obj.GetData() as Character;
			if (ch == null)
			{
				return;
			}
			ICharacterService service = gs.fact.GetInstance<ICharacterService>();
			service.Save(ch, gs.repoFact, string.Empty);
		}

		private int GetNumClients()
		{
			int total = 0;
			for (int n = 0; n < Rooms.Length; n++)
			{
				IList<IRoom> rooms = GetAllRooms(n);
				foreach (IRoom room in rooms)
				{
					total += room.NumClients();
				}
			}
			return total;
		}

		private int GetSlot(string roomId)
		{
			if (string.IsNullOrEmpty(roomId) || Rooms == null || RoomLocks == null || Rooms.Length < 1)
			{
				return -1;
			}
			return (roomId.GetHashCode() & 0x7fffffff) % Rooms.Length;
		}
	}
}
