// Stands in for an IRC server, with the part of the protocol the client uses (RFC 1459): NICK and
// USER register a connection, which is welcomed (001) and told what the server supports (005);
// JOIN and PART a channel (the members see it, the joiner gets the names in it, 353 and 366);
// PRIVMSG to a channel goes to its other members, to a nick to that user (401 when there is none);
// PING is answered with PONG; QUIT leaves, and the channels' members see it. Nicks are unique
// (433). Lines are written as ":nick!user@127.0.0.1 COMMAND ...".
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace IrcServer
{
	public class ChatServer
	{
		public const string ServerName = "irc.local";

		private TcpListener _listener;
		private List<ChatClient> _clients = new List<ChatClient>();
		private Dictionary<string, List<ChatClient>> _channels = new Dictionary<string, List<ChatClient>>(StringComparer.OrdinalIgnoreCase);
		private object _lock = new object();

		private class ChatClient
		{
			public TcpClient Tcp;
			public StreamWriter Writer;
			public string Nick;
			public string User;
			public bool Registered;

			public string Prefix
			{
				get { return ":" + Nick + "!" + User + "@127.0.0.1"; }
			}
		}

		public int Port
		{
			get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
		}

		/// <summary>
		/// Listens on the port (0 picks a free one).
		/// </summary>
		public void Start(int port)
		{
			_listener = new TcpListener(IPAddress.Loopback, port);
			_listener.Start();
		}

		/// <summary>
		/// Accepts clients until stopped, each on a thread of its own.
		/// </summary>
		public void Serve()
		{
			while (true)
			{
				TcpClient tcp;
				try
				{
					tcp = _listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				Thread t = new Thread(() => Talk(tcp));
				t.IsBackground = true;
				t.Start();
			}
		}

		/// <summary>
		/// Serves on a background thread.
		/// </summary>
		public void ServeInBackground()
		{
			Thread t = new Thread(Serve);
			t.IsBackground = true;
			t.Start();
		}

		public void Stop()
		{
			_listener.Stop();
			lock (_lock)
			{
				foreach (ChatClient c in _clients)
				{
					c.Tcp.Close();
				}
			}
		}

		private void Talk(TcpClient tcp)
		{
			NetworkStream stream = tcp.GetStream();
			ChatClient client = new ChatClient()
			{
				Tcp = tcp,
				Writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\r\n" },
			};
			lock (_lock)
			{
				_clients.Add(client);
			}
			StreamReader reader = new StreamReader(stream, new UTF8Encoding(false));
			try
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (!Handle(client, line))
					{
						break;
					}
				}
			}
			catch (Exception)
			{
			}
			Leave(client, "Connection closed");
			tcp.Close();
		}

		/// <summary>
		/// Carries out one line from the client; false when the client quits.
		/// </summary>
		private bool Handle(ChatClient client, string line)
		{
			string trailing = null;
			int colon = line.IndexOf(" :", StringComparison.Ordinal);
			if (colon >= 0)
			{
				trailing = line.Substring(colon + 2);
				line = line.Substring(0, colon);
			}
			string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length < 1)
			{
				return true;
			}
			string command = words[0].ToUpperInvariant();
			string arg = words.Length > 1 ? words[1] : trailing;
			lock (_lock)
			{
				switch (command)
				{
					case "NICK":
						SetNick(client, arg);
						break;
					case "USER":
						client.User = arg;
						Welcome(client);
						break;
					case "PING":
						Send(client, ":" + ServerName + " PONG " + ServerName + " :" + (trailing ?? arg));
						break;
					case "PONG":
						break;
					case "JOIN":
						if (Ready(client, command))
						{
							Join(client, arg);
						}
						break;
					case "PART":
						if (Ready(client, command))
						{
							Part(client, arg);
						}
						break;
					case "PRIVMSG":
						if (Ready(client, command))
						{
							PrivateMessage(client, arg, trailing);
						}
						break;
					case "QUIT":
						return false;
					default:
						if (client.Registered)
						{
							Reply(client, "421", command + " :Unknown command");
						}
						break;
				}
			}
			return true;
		}

		private void SetNick(ChatClient client, string nick)
		{
			if (string.IsNullOrEmpty(nick))
			{
				Reply(client, "431", ":No nickname given");
				return;
			}
			foreach (ChatClient other in _clients)
			{
				if (other != client && string.Equals(other.Nick, nick, StringComparison.OrdinalIgnoreCase))
				{
					Reply(client, "433", nick + " :Nickname is already in use");
					return;
				}
			}
			client.Nick = nick;
			Welcome(client);
		}

		/// <summary>
		/// Once both NICK and USER have come.
		/// </summary>
		private void Welcome(ChatClient client)
		{
			if (client.Registered || client.Nick == null || client.User == null)
			{
				return;
			}
			client.Registered = true;
			Reply(client, "001", ":Welcome to the IRC stand-in " + client.Nick);
			Reply(client, "005", "CHANTYPES=# PREFIX=(o)@ :are supported by this server");
		}

		private bool Ready(ChatClient client, string command)
		{
			if (!client.Registered)
			{
				Reply(client, "451", command + " :You have not registered");
			}
			return client.Registered;
		}

		private void Join(ChatClient client, string channel)
		{
			if (string.IsNullOrEmpty(channel) || !channel.StartsWith("#"))
			{
				Reply(client, "403", (channel ?? "") + " :No such channel");
				return;
			}
			List<ChatClient> members;
			if (!_channels.TryGetValue(channel, out members))
			{
				members = new List<ChatClient>();
				_channels[channel] = members;
			}
			if (!members.Contains(client))
			{
				members.Add(client);
				foreach (ChatClient member in members)
				{
					Send(member, client.Prefix + " JOIN " + channel);
				}
			}
			List<string> nicks = new List<string>();
			foreach (ChatClient member in members)
			{
				nicks.Add(member.Nick);
			}
			Reply(client, "353", "= " + channel + " :" + string.Join(" ", nicks));
			Reply(client, "366", channel + " :End of /NAMES list");
		}

		private void Part(ChatClient client, string channel)
		{
			List<ChatClient> members;
			if (channel == null || !_channels.TryGetValue(channel, out members) || !members.Contains(client))
			{
				Reply(client, "442", (channel ?? "") + " :You're not on that channel");
				return;
			}
			foreach (ChatClient member in members)
			{
				Send(member, client.Prefix + " PART " + channel);
			}
			members.Remove(client);
		}

		private void PrivateMessage(ChatClient client, string target, string text)
		{
			if (string.IsNullOrEmpty(target) || text == null)
			{
				Reply(client, "411", ":No recipient or text");
				return;
			}
			string line = client.Prefix + " PRIVMSG " + target + " :" + text;
			if (target.StartsWith("#"))
			{
				List<ChatClient> members;
				if (!_channels.TryGetValue(target, out members) || !members.Contains(client))
				{
					Reply(client, "404", target + " :Cannot send to channel");
					return;
				}
				foreach (ChatClient member in members)
				{
					if (member != client)
					{
						Send(member, line);
					}
				}
				return;
			}
			foreach (ChatClient other in _clients)
			{
				if (other.Registered && string.Equals(other.Nick, target, StringComparison.OrdinalIgnoreCase))
				{
					Send(other, line);
					return;
				}
			}
			Reply(client, "401", target + " :No such nick/channel");
		}

		/// <summary>
		/// Takes the client off the server; the members of its channels see it quit.
		/// </summary>
		private void Leave(ChatClient client, string reason)
		{
			lock (_lock)
			{
				if (!_clients.Remove(client))
				{
					return;
				}
				HashSet<ChatClient> told = new HashSet<ChatClient>();
				foreach (List<ChatClient> members in _channels.Values)
				{
					if (!members.Remove(client) || !client.Registered)
					{
						continue;
					}
					foreach (ChatClient member in members)
					{
						if (told.Add(member))
						{
							Send(member, client.Prefix + " QUIT :" + reason);
						}
					}
				}
			}
		}

		private void Reply(ChatClient client, string code, string text)
		{
			Send(client, ":" + ServerName + " " + code + " " + (client.Nick ?? "*") + " " + text);
		}

		private void Send(ChatClient client, string line)
		{
			try
			{
				client.Writer.WriteLine(line);
			}
			catch (Exception)
			{
			}
		}
	}
}
