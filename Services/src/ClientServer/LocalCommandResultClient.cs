using System.Collections.Generic;
using Domain;
using Domain.ClientServer;

namespace Services.ClientServer
{
	/// <summary>
	/// Client of a room running in the same process. Commands travel to the room as text through
	/// the local connection Conn; the room's text comes back into HandleServerResponses.
	/// </summary>
	public class LocalCommandResultClient : ICommandResultClient
	{
		public IRoom Room { get; set; }
		public LocalBaseClientConnection Conn { get; set; }
		public ResultResponseHandler ResultHandler { get; set; }
		public ResponseHandler TextHandler { get; set; }

		protected bool _shutdown;

		/// <summary>
		/// There is no network for a local client, so host, port, userId and firstCommand are not
		/// used: the room manager puts the client into its room. Text from the room goes to textHandler when
		/// there is one, else it is read into results for resultHandler.
		/// </summary>
		public virtual void StartCommandResponse(string host, int port, string userId, string firstCommand,
			ResultResponseHandler resultHandler, ResponseHandler textHandler)
		{
			ResultHandler = resultHandler;
			TextHandler = textHandler;
			_shutdown = false;
		}

		public virtual void SendCommands(IList<Command> commands)
		{
			InnerSendCommands(commands);
		}

		protected void InnerSendCommands(IList<Command> commands)
		{
			LocalBaseClientConnection conn = Conn;
			if (_shutdown || conn == null || commands == null || commands.Count < 1)
			{
				return;
			}
			CommandResultSerializer crs = new CommandResultSerializer();
			conn.ClientSend(crs.SerializeCommands(commands));
		}

		public virtual void HandleServerResponses(IBaseConnection conn, string txt)
		{
			InnerHandleServerResponses(conn, txt);
		}

		protected void InnerHandleServerResponses(IBaseConnection conn, string txt)
		{
			if (_shutdown || string.IsNullOrEmpty(txt))
			{
				return;
			}
			if (TextHandler != null)
			{
				TextHandler(conn, txt);
				return;
			}
			ResultResponseHandler handler = ResultHandler;
			if (handler == null)
			{
				return;
			}
			CommandResultSerializer crs = new CommandResultSerializer();
			IList<Result> results = crs.DeserializeResultsFromRealtimeServer(txt);
			if (results != null && results.Count > 0)
			{
				handler(this, results);
			}
		}

		/// <summary>
		/// A local client owns its room, so closing it also shuts the room down.
		/// </summary>
		public void Close()
		{
			_shutdown = true;
			if (Conn != null)
			{
				Conn.Close();
			}
			if (Room != null)
			{
				Room.Shutdown();
			}
		}

		public bool IsLocal()
		{
			return true;
		}

		public bool HaveShutdown()
		{
			return _shutdown;
		}
	}
}
