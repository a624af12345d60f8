// Stands in for the game's realtime server: the host and port named by the "<Env>RealtimeHost" and
// "<Env>RealtimePort" settings, to which the client's CommandResultClient connects to play in a
// zone's room. It listens on 127.0.0.1 only. The protocol is the client's: one text a line; the
// first line is "Connect <charId> <roomId> worldid W zoneid Z entrance E userid U", then each line
// a batch of serialized commands; the room answers with lines of serialized results. Rooms are the
// project's own (the game's room class, kept by its BaseRoomManager); each room runs on a server
// state of its own, set up as SetupLocalServer sets one up for a local room, so that the monsters
// of one zone stay in its room. What the room's players need from the store and the project never
// loads for a room (their animals) is loaded here, as the command server does for each batch.
// A client whose connection drops leaves the zone (not when its room closed the connection
// for a newer one of the same client).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Domain;
using Domain.ClientServer;
using Domain.Vhorse;
using Services;
using Services.ClientServer;
using Services.Vhorse.ClientServer;

namespace GameServer
{
	public class RealtimeServer
	{
		private static readonly string[] _keys = { "worldid", "zoneid", "entrance", "userid" };

		private CommandServer _server;
		private string _prefix;
		private TcpListener _listener;
		private Dictionary<string, IRoomKeeper> _rooms = new Dictionary<string, IRoomKeeper>();
		private object _lock = new object();

		public int Port
		{
			get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
		}

		public RealtimeServer(CommandServer server, string prefix)
		{
			_server = server;
			_prefix = prefix;
		}

		/// <summary>
		/// Listens on the port (0 picks a free one) and accepts clients on a background thread.
		/// </summary>
		public void Start(int port)
		{
			_listener = new TcpListener(IPAddress.Loopback, port);
			_listener.Start();
			Thread t = new Thread(AcceptLoop);
			t.IsBackground = true;
			t.Start();
		}

		public void Stop()
		{
			_listener.Stop();
			lock (_lock)
			{
				foreach (IRoomKeeper keeper in _rooms.Values)
				{
					keeper.Shutdown();
				}
				_rooms.Clear();
			}
		}

		private void AcceptLoop()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = _listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				Thread t = new Thread(() => Serve(client));
				t.IsBackground = true;
				t.Start();
			}
		}

		/// <summary>
		/// Reads the connect line, puts the client into its room and then hands every later line
		/// to the room through the connection.
		/// </summary>
		private void Serve(TcpClient client)
		{
			RoomSocketConnection conn = null;
			string clientId = null;
			IRoomKeeper keeper = null;
			try
			{
				StreamReader reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
				string first = reader.ReadLine();
				Dictionary<string, string> args;
				string roomId;
				if (!ParseConnect(first, out clientId, out roomId, out args))
				{
					client.Close();
					return;
				}
				Console.WriteLine("Realtime: " + clientId + " joins room " + roomId);
				lock (_lock)
				{
					if (!_rooms.TryGetValue(roomId, out keeper) || keeper.Empty())
					{
						if (keeper != null)
						{
							keeper.Shutdown();
						}
						keeper = NewKeeper();
						_rooms[roomId] = keeper;
					}
					conn = keeper.AddClient(clientId, roomId, args, client) as RoomSocketConnection;
				}
				if (conn == null)
				{
					client.Close();
					return;
				}
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					conn.Receive(line);
				}
			}
			catch (Exception e)
			{
				if (conn == null || !conn.Closed)
				{
					Console.Error.WriteLine("Realtime: " + e.Message);
				}
			}
			if (conn != null && !conn.Closed)
			{
				Console.WriteLine("Realtime: " + clientId + " leaves");
				conn.Receive(new CommandResultSerializer().SerializeCommands(new List<Command>() { new Command() { Name = "ExitZone" } }));
				conn.Close();
			}
		}

		/// <summary>
		/// "Connect &lt;charId&gt; &lt;roomId&gt;" then the known keys, each followed by its value
		/// unless the value is empty.
		/// </summary>
		public static bool ParseConnect(string line, out string clientId, out string roomId, out Dictionary<string, string> args)
		{
			clientId = null;
			roomId = null;
			args = new Dictionary<string, string>();
			string[] words = line == null ? new string[0] : line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length < 3 || words[0] != "Connect")
			{
				return false;
			}
			clientId = words[1];
			roomId = words[2];
			for (int i = 3; i < words.Length; i++)
			{
				if (Array.IndexOf(_keys, words[i]) < 0)
				{
					continue;
				}
				bool hasValue = i + 1 < words.Length && Array.IndexOf(_keys, words[i + 1]) < 0;
				args[words[i]] = hasValue ? words[i + 1] : string.Empty;
				if (hasValue)
				{
					i++;
				}
			}
			return true;
		}

		private IRoomKeeper NewKeeper()
		{
			GameState gs = _server.NewRoomState(_prefix);
			if (gs.data is VhorseGameData)
			{
				return new RoomKeeper<ServerVhorseGameRoom>(gs);
			}
			return new RoomKeeper<Services.Genrpg.ClientServer.GenrpgGameRoom>(gs);
		}

		private interface IRoomKeeper
		{
			IBaseConnection AddClient(string clientId, string roomId, Dictionary<string, string> args, TcpClient client);
			bool Empty();
			void Shutdown();
		}

		/// <summary>
		/// One room's manager, on the room's own server state.
		/// </summary>
		private class RoomKeeper<R> : IRoomKeeper where R : IRoom, new()
		{
			private BaseRoomManager<R> _manager;
			private IRoom _room;

			public RoomKeeper(GameState gs)
			{
				_manager = new BaseRoomManager<R>(new SocketConnectionFactory());
				_manager.Start(gs, new LocalServer(), 0, 1);
			}

			public IBaseConnection AddClient(string clientId, string roomId, Dictionary<string, string> args, TcpClient client)
			{
				IBaseConnection conn = _manager.AddClient(clientId, roomId, ConnectionType.RemoteClient, args, client, "Connect", null);
				_room = _manager.GetRoom(roomId);
				return conn;
			}

			public bool Empty()
			{
				return _room == null || _room.HaveShutdown() || _room.NumClients() < 1;
			}

			public void Shutdown()
			{
				_manager.Shutdown();
			}
		}

		private class SocketConnectionFactory : IBaseClientConnectionFactory
		{
			public IBaseConnection Create(ConnectionType connType, object connData)
			{
				TcpClient client = connData as TcpClient;
				if (connType != ConnectionType.RemoteClient || client == null)
				{
					return null;
				}
				return new RoomSocketConnection(client);
			}
		}
	}

	/// <summary>
	/// A remote client's connection as its room sees it: lines the client sends go to Handler,
	/// Send writes a line to the client.
	/// </summary>
	public class RoomSocketConnection : IBaseConnection
	{
		public StringBuilder readBuffer { get; private set; }
		public ResponseHandler Handler { get; set; }
		public bool Closed;

		private TcpClient _client;
		private object _sendLock = new object();

		public RoomSocketConnection(TcpClient client)
		{
			_client = client;
			readBuffer = new StringBuilder();
		}

		public void Receive(string line)
		{
			ResponseHandler handler = Handler;
			if (handler != null && !string.IsNullOrEmpty(line))
			{
				handler(this, line);
			}
		}

		public void Send(string txt)
		{
			if (Closed || string.IsNullOrEmpty(txt))
			{
				return;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(txt.Replace("\n", " ") + "\n");
			try
			{
				lock (_sendLock)
				{
					_client.GetStream().Write(bytes, 0, bytes.Length);
				}
			}
			catch (Exception)
			{
				Close();
			}
		}

		public void Close()
		{
			Closed = true;
			_client.Close();
		}
	}

	/// <summary>
	/// The Vhorse room, whose players also hold their animals as the server's checks count them.
	/// </summary>
	public class ServerVhorseGameRoom : VhorseGameRoom
	{
		public override VhorseCharacter InnerLoadClient(string clientId, GameState currState = null, Dictionary<string, string> args = null)
		{
			VhorseCharacter ch = base.InnerLoadClient(clientId, currState, args);
			GameState pgs = FindPlayer(clientId);
			if (ch != null && pgs != null)
			{
				SessionCommandService.LoadAnimals(pgs);
				pgs.visitingAnimals = new List<Animal>();
			}
			return ch;
		}
	}
}
