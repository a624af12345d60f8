using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using GameServer;
using Services;
using UnityEngine;
using UnityPlayer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Games.Tests
{
	/// <summary>
	/// Starts a game the way a user does, through the player and the engine stand-in's frame loop,
	/// on a fresh data folder; Do runs one player command and gives the screens shown after it.
	/// </summary>
	public class PlayerRun
	{
		public string DataFolder;
		public string Screens;
		private string _start;
		private string[] _settings;

		public PlayerRun(string start, string dataFolder = null, params string[] settings)
		{
			_start = start;
			_settings = settings;
			EngineLoop.Reset();
			ReloadScripts();
			DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "games-tests", Guid.NewGuid().ToString("N"));
			List<KeyValuePair<string, string>> kv = new List<KeyValuePair<string, string>>();
			foreach (string s in settings)
			{
				int eq = s.IndexOf('=');
				kv.Add(new KeyValuePair<string, string>(s.Substring(0, eq), s.Substring(eq + 1)));
			}
			Assert.Null(Player.Start(start, DataFolder, kv));
			Screens = Player.Settle();
		}

		private static Dictionary<FieldInfo, object> _firstValues;

		/// <summary>
		/// As Unity reloads the scripting domain for each play, the game scripts' static fields (the
		/// shared game state, caches of scene objects) go back to the values they had before the
		/// first start in this process; a collection comes back as a new empty one, as each starts.
		/// </summary>
		private static void ReloadScripts()
		{
			Domain.GameState.GS = null;
			if (_firstValues == null)
			{
				_firstValues = new Dictionary<FieldInfo, object>();
				foreach (Type type in Player.Scripts.GetTypes())
				{
					if (type.ContainsGenericParameters)
					{
						continue;
					}
					foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!f.IsLiteral && !f.IsInitOnly)
						{
							_firstValues[f] = f.GetValue(null);
						}
					}
				}
				return;
			}
			foreach (KeyValuePair<FieldInfo, object> first in _firstValues)
			{
				object value = first.Value;
				if (value is System.Collections.ICollection && !(value is Array))
				{
					value = Activator.CreateInstance(value.GetType());
				}
				first.Key.SetValue(null, value);
			}
		}

		public string Do(string line)
		{
			Screens = Player.Run(line);
			return Screens;
		}

		/// <summary>
		/// Combinat played on this device from its Login screen; the player is on the main menu.
		/// </summary>
		public static PlayerRun PlayLocally(params string[] settings)
		{
			PlayerRun p = new PlayerRun("CombinatMain", null, settings);
			p.Do("check Login OldEnoughCheckBox true");
			Assert.Contains("[MainMenu]", p.Do("click Login LocalPlayButtonLogin"));
			return p;
		}

		/// <summary>
		/// A new account signed up on the game server from the game's Main start; the player is on
		/// the main menu.
		/// </summary>
		public static PlayerRun NewUser(ServerRun srv, string prefix, string name)
		{
			PlayerRun p = new PlayerRun(prefix + "Main", null, srv.SiteUrl(prefix));
			Assert.Contains("[MainMenu]", p.SignUp(name, name.ToLower() + "@example.com", "secret12"));
			return p;
		}

		/// <summary>
		/// Fills the SignUp screen (opening it from Login when needed) and clicks its button.
		/// </summary>
		public string SignUp(string name, string email, string password)
		{
			if (!Screens.Contains("[SignUp]"))
			{
				Do("click Login SignUpButton");
			}
			Do("type SignUp 1ScreenNameInput " + name);
			Do("type SignUp 2EmailInput " + email);
			Do("type SignUp 4PasswordInput " + password);
			Do("check SignUp OldEnoughCheckBox true");
			return Do("click SignUp SignUpButton");
		}

		/// <summary>
		/// The same start again on this data folder with the same settings, as a user restarts the
		/// game: the stored account logs in by itself and the main menu shows.
		/// </summary>
		public PlayerRun Resume()
		{
			PlayerRun again = new PlayerRun(_start, DataFolder, _settings);
			Assert.Contains("[MainMenu]", again.Screens);
			return again;
		}

		/// <summary>
		/// Vhorse's main menu "Go Riding" with no horse claims the free one.
		/// </summary>
		public Domain.Vhorse.Animal ClaimHorse()
		{
			Do("click MainMenu NewGameButton");
			Assert.Single(GS.fullAnimals);
			return GS.fullAnimals[0].Data;
		}

		/// <summary>
		/// Opens a Vhorse horse by its id from the search screen.
		/// </summary>
		public string ShowHorse(long id)
		{
			Do("click HUD SearchAnimalsButton");
			Do("type AnimalSearch AnimalIdInput " + id);
			string s = Do("click AnimalSearch SearchAnimalButton");
			Assert.Contains("[AnimalShow]", s);
			return s;
		}

		public Domain.GameState GS
		{
			get { return Domain.GameState.GS; }
		}
	}

	/// <summary>
	/// The game server stand-in on a free port of 127.0.0.1 with its own SQLite file, serving while
	/// the test runs. SiteUrl is the setting to hand the player for a game.
	/// </summary>
	public class ServerRun : IDisposable
	{
		public int Port;
		public CommandServer Server;
		public Domain.IRepositoryFactory Repo;
		public RealtimeServer Realtime;
		private HttpListener _listener;

		public ServerRun(string prefix)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			string db = Path.Combine(Path.GetTempPath(), "games-tests", Guid.NewGuid().ToString("N") + ".db");
			Directory.CreateDirectory(Path.GetDirectoryName(db));
			Repo = new DbRepositoryFactory(db);
			Server = new CommandServer(Repo, prefix);
			_listener = GameServer.Program.Listen(Port);
			Thread t = new Thread(() => GameServer.Program.Serve(Server, _listener));
			t.IsBackground = true;
			t.Start();
			Realtime = new RealtimeServer(Server, prefix);
			Realtime.Start(0);
		}

		public string SiteUrl(string prefix)
		{
			return "DevSiteUrl=http://127.0.0.1:" + Port + "/" + prefix;
		}

		/// <summary>
		/// The setting that points the player at the game's rooms (its realtime port).
		/// </summary>
		public string RealtimePort()
		{
			return "DevRealtimePort=" + Realtime.Port;
		}

		/// <summary>
		/// The test's own setup: changes the player's user and current character as this server
		/// stores them; the player then starts again to log in with them.
		/// </summary>
		public PlayerRun Give<U, C>(PlayerRun p, Action<U, C> change) where U : Domain.User where C : Domain.Character
		{
			U user = Repo.Find<U>().Load(p.GS.user.Id);
			C ch = Repo.Find<C>().Load(p.GS.ch.Id);
			change(user, ch);
			Repo.Find<U>().Save(user);
			Repo.Find<C>().Save(ch);
			return p.Resume();
		}

		public void Dispose()
		{
			_listener.Stop();
			Realtime.Stop();
		}
	}
}
