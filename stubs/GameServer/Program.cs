// Stands in for the game's web server: the site named by the "<Env>SiteUrl" setting, to which
// ClientCommandService posts command batches (form field "Data", the user id as "?userid=" in the
// address) and which answers with the serialized results. It listens on 127.0.0.1 only. The game
// is the first part of the path (http://127.0.0.1:8080/Genrpg), or the --prefix game when the
// path is empty. The work is done by CommandServer, with the project's own services.
//
// Start: dotnet run --project stubs/GameServer -- [--port 8080] [--realtime-port 8081] [--db FILE] [--prefix Vhorse]
// The SQLite file defaults to gameserver.db beside the program. The rooms of the --prefix game are
// served on the realtime port (RealtimeServer), by default the next one after the site's.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using Services;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 8080;
			int realtimePort = 0;
			string db = Path.Combine(AppContext.BaseDirectory, "gameserver.db");
			string prefix = "Vhorse";
			for (int i = 0; i < args.Length; i++)
			{
				string next = i + 1 < args.Length ? args[i + 1] : null;
				if (args[i] == "--port" && int.TryParse(next, out port) && port > 0 && port < 65536)
				{
					i++;
				}
				else if (args[i] == "--realtime-port" && int.TryParse(next, out realtimePort) && realtimePort > 0 && realtimePort < 65536)
				{
					i++;
				}
				else if (args[i] == "--db" && !String.IsNullOrEmpty(next))
				{
					db = next;
					i++;
				}
				else if (args[i] == "--prefix" && !String.IsNullOrEmpty(next))
				{
					prefix = next;
					i++;
				}
				else
				{
					Console.Error.WriteLine("Usage: GameServer [--port N] [--realtime-port N] [--db FILE] [--prefix Vhorse|Genrpg|Combinat]");
					return 1;
				}
			}

			CommandServer server = new CommandServer(new DbRepositoryFactory(db), prefix);
			if (!server.IsGame(prefix))
			{
				Console.Error.WriteLine("No game data for " + prefix);
				return 1;
			}
			HttpListener listener = Listen(port);
			RealtimeServer realtime = new RealtimeServer(server, prefix);
			realtime.Start(realtimePort > 0 ? realtimePort : port + 1);
			Console.WriteLine("GameServer for " + prefix + " listening on http://127.0.0.1:" + port + "/ (database " + Path.GetFullPath(db) + ")");
			Console.WriteLine("Rooms of " + prefix + " on 127.0.0.1:" + realtime.Port);
			Serve(server, listener);
			return 0;
		}

		public static HttpListener Listen(int port)
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			return listener;
		}

		/// <summary>
		/// Answers requests until the listener is stopped.
		/// </summary>
		public static void Serve(CommandServer server, HttpListener listener)
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = listener.GetContext();
				}
				catch (HttpListenerException)
				{
					return;
				}
				Console.WriteLine(ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery);
				try
				{
					Answer(server, ctx);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(e);
					try
					{
						Reply(ctx, 500, "Server error");
					}
					catch (Exception)
					{
						// The listener stopped or the client left meanwhile: nobody to answer.
					}
				}
			}
		}

		private static void Answer(CommandServer server, HttpListenerContext ctx)
		{
			if (ctx.Request.HttpMethod != "POST")
			{
				Reply(ctx, 405, "Only POST");
				return;
			}
			string body;
			using (StreamReader reader = new StreamReader(ctx.Request.InputStream, ctx.Request.ContentEncoding ?? Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			NameValueCollection form = HttpUtility.ParseQueryString(body);
			string game = ctx.Request.Url.AbsolutePath.Trim('/');
			string userId = ctx.Request.QueryString["userid"];
			string text = server.HandleBatch(game, userId, form["Data"]);
			if (text == null)
			{
				Reply(ctx, 404, "No such game");
				return;
			}
			Reply(ctx, 200, text);
		}

		private static void Reply(HttpListenerContext ctx, int status, string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "text/plain; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}
	}
}
