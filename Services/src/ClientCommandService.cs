using System;
using System.Collections.Generic;
using Domain;

namespace Services
{
	/// <summary>
	/// Sends client commands. The local (offline) user's commands run in this process through the
	/// CommandDispatcher on the same state; the others are posted to the site given by the
	/// "&lt;Env&gt;SiteUrl" setting, one batch at a time: while a batch waits for its answer, new commands
	/// are queued and go out together once it arrives. Results go to the ResultHandlerService.
	/// </summary>
	public class ClientCommandService
	{
		public const string LocalUserId = "LocalUserId";

		// A batch with no answer after this long no longer holds back the queue.
		private const double PendingTimeoutSeconds = 120;

		private static HashSet<string> _accountCommands = new HashSet<string>() { "Login", "SignUp", "LoginFacebook" };

		private List<Command> _queue = new List<Command>();
		private List<Command> _pending = new List<Command>();
		private DateTime _pendingSince = DateTime.MinValue;
		private DateTime _lastSendTimeBesidesPing = DateTime.UtcNow;
		private object _lock = new object();

		public ClientCommandService()
		{
		}

		public virtual bool GetData(GameState gs, Command comm, bool innerSend = false)
		{
			if (comm == null)
			{
				return false;
			}
			return Send(gs, new List<Command>() { comm }, innerSend);
		}

		/// <summary>
		/// innerSend posts at once even while another batch is waiting for its answer.
		/// </summary>
		public virtual bool GetData(GameState gs, IList<Command> comms, bool innerSend = false)
		{
			return Send(gs, comms, innerSend);
		}

		/// <summary>
		/// Sends changes already made and told here (a zone room's) for the server to store; its
		/// answers are not handled again.
		/// </summary>
		public virtual bool StoreData(GameState gs, IList<Command> comms)
		{
			return Send(gs, comms, true, true);
		}

		private bool Send(GameState gs, IList<Command> comms, bool innerSend, bool store = false)
		{
			if (gs == null || gs.fact == null || comms == null)
			{
				return false;
			}
			List<Command> list = new List<Command>();
			foreach (Command comm in comms)
			{
				if (comm != null && !string.IsNullOrEmpty(comm.Name))
				{
					list.Add(comm);
				}
			}
			if (list.Count < 1)
			{
				return true;
			}
			NoteSendTime(list);

			if (RunsInProcess(gs, list))
			{
				return RunInProcess(gs, list);
			}

			lock (_lock)
			{
				if (_pending.Count > 0 && (DateTime.UtcNow - _pendingSince).TotalSeconds >= PendingTimeoutSeconds)
				{
					_pending.Clear();
				}
				if (_pending.Count > 0 && !innerSend)
				{
					_queue.AddRange(list);
					return true;
				}
				if (!innerSend)
				{
					_queue.AddRange(list);
					list = new List<Command>(_queue);
					_queue.Clear();
				}
				_pending.AddRange(list);
				_pendingSince = DateTime.UtcNow;
			}
			return Post(gs, list, store);
		}

		/// <summary>
		/// Handles the results of a posted batch, then sends what was queued meanwhile.
		/// </summary>
		public void HandleResults(GameState gs, IList<Result> results)
		{
			lock (_lock)
			{
				_pending.Clear();
			}
			if (gs != null && gs.fact != null && results != null)
			{
				ResultHandlerService rhs = gs.fact.GetInstance<ResultHandlerService>();
				rhs.HandleResults(gs, results);
			}
			List<Command> next = null;
			lock (_lock)
			{
				if (_queue.Count > 0 && _pending.Count < 1)
				{
					next = new List<Command>(_queue);
					_queue.Clear();
					_pending.AddRange(next);
					_pendingSince = DateTime.UtcNow;
				}
			}
			if (next != null && gs != null)
			{
				Post(gs, next);
			}
		}

		public void ClearQueue()
		{
			lock (_lock)
			{
				_queue.Clear();
			}
		}

		public void ClearPending()
		{
			lock (_lock)
			{
				_pending.Clear();
			}
		}

		public bool HaveCommands()
		{
			lock (_lock)
			{
				return _queue.Count > 0 || _pending.Count > 0;
			}
		}

		public DateTime GetLastSendTimeBesidesPing(GameState gs)
		{
			lock (_lock)
			{
				return _lastSendTimeBesidesPing;
			}
		}

		/// <summary>
		/// The local user has no server, so its commands run here; a batch that logs in or signs
		/// up goes to the server whoever sends it.
		/// </summary>
		private bool RunsInProcess(GameState gs, List<Command> list)
		{
			if (gs.user == null || gs.user.Id != LocalUserId)
			{
				return false;
			}
			foreach (Command comm in list)
			{
				if (_accountCommands.Contains(comm.Name))
				{
					return false;
				}
			}
			return true;
		}

		private bool RunInProcess(GameState gs, List<Command> list)
		{
			CommandDispatcher dispatcher = gs.fact.GetInstance<CommandDispatcher>();
			List<Result> results = new List<Result>();
			foreach (Command comm in list)
			{
				results.AddRange(dispatcher.Execute(gs, comm));
			}
			ResultHandlerService rhs = gs.fact.GetInstance<ResultHandlerService>();
			rhs.HandleResults(gs, results);
			return true;
		}

		private bool Post(GameState gs, List<Command> list, bool store = false)
		{
			string env = gs.settings != null ? gs.settings.Find("Env") : null;
			string url = gs.settings != null ? gs.settings.Find(env + "SiteUrl") : null;
			IWWWFactory wwwFactory = gs.fact.GetInstance<IWWWFactory>();
			IWWW www = wwwFactory != null ? wwwFactory.GetWWW() : null;
			if (string.IsNullOrEmpty(url) || www == null)
			{
				lock (_lock)
				{
					_pending.Clear();
				}
				gs.Dispatch("ShowError", new EventData("text", "No connection to the game server."));
				return false;
			}
			if (gs.user != null && !string.IsNullOrEmpty(gs.user.Id))
			{
				url += (url.Contains("?") ? "&" : "?") + "userid=" + Uri.EscapeDataString(gs.user.Id);
			}
			gs.Log("Send To Server: " + CommandNames(list));
			string postData = new CommandResultSerializer().SerializeCommands(list);
			www.GetData(gs, url, postData, store ? OnStored : OnServerText);
			return true;
		}

		/// <summary>
		/// Parses the server's answer. The request object passes the results back through
		/// resultHandler and then calls HandleResults; without one they are handled here.
		/// </summary>
		private void OnServerText(GameState gs, string text, string uri, Exception ex, Action<GameState, IList<Result>> resultHandler)
		{
			IList<Result> results = new CommandResultSerializer().DeserializeResults(text);
			if (results.Count < 1 && !string.IsNullOrEmpty(text))
			{
				gs.Log("Got Result that is not readable from " + uri);
			}
			if (resultHandler != null)
			{
				resultHandler(gs, results);
			}
			else
			{
				HandleResults(gs, results);
			}
		}

		private void OnStored(GameState gs, string text, string uri, Exception ex, Action<GameState, IList<Result>> resultHandler)
		{
			OnServerText(gs, string.Empty, uri, ex, resultHandler);
		}

		private void NoteSendTime(List<Command> list)
		{
			foreach (Command comm in list)
			{
				if (comm.Name != "Ping")
				{
					lock (_lock)
					{
						_lastSendTimeBesidesPing = DateTime.UtcNow;
					}
					return;
				}
			}
		}

		private string CommandNames(List<Command> list)
		{
			List<string> names = new List<string>();
			foreach (Command comm in list)
			{
				names.Add(comm.Name);
			}
			return string.Join(" ", names);
		}
	}
}
