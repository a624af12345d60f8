// Stands in for the IRC network the Vhorse client chats on (the "<Env>IRCHostName" and
// "<Env>IRCPort" settings): a console program listening on 127.0.0.1 only; ChatServer does the
// work.
//
// Start: dotnet run --project stubs/IrcServer -- [--port 6667]
using System;

namespace IrcServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 6667;
			if (args.Length > 0 && (args.Length != 2 || args[0] != "--port" || !int.TryParse(args[1], out port) || port < 1 || port > 65535))
			{
				Console.Error.WriteLine("Usage: IrcServer [--port N]");
				return 1;
			}
			ChatServer server = new ChatServer();
			server.Start(port);
			Console.WriteLine("IRC server listening on 127.0.0.1:" + server.Port);
			server.Serve();
			return 0;
		}
	}
}
