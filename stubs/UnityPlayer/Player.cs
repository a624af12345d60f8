// Stand-in for the Unity player's own work: starting a loader or the main scene, building the scene when a level is loaded, applying setting overrides, and carrying out the commands typed at it on the NGUI screens.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace UnityPlayer
{
	public static class Player
	{
		private static readonly List<KeyValuePair<string, string>> _settings = new List<KeyValuePair<string, string>>();
		private static int _urlsShown;

		/// <summary>
		/// The game scripts (Assembly-CSharp), where loaders and init scripts are found by name.
		/// </summary>
		public static Assembly Scripts
		{
			get { return typeof(BaseInit).Assembly; }
		}

		/// <summary>
		/// True once the game asked to quit.
		/// </summary>
		public static bool Quit
		{
			get { return Application.isQuitting; }
		}

		/// <summary>
		/// Starts with a loader script (a new object carrying it) or a main scene by name. Returns an
		/// error text, or null when started.
		/// </summary>
		public static string Start(string start, string dataFolder, IEnumerable<KeyValuePair<string, string>> settings)
		{
			Application.UseDataFolder(dataFolder);
			_settings.Clear();
			if (settings != null)
			{
				_settings.AddRange(settings);
			}
			_urlsShown = Application.OpenedURLs.Count;
			UIDriver.TakeShownTexts();
			EngineLoop.SceneLoader = scene => LoadScene(scene);

			if (start.EndsWith("Main"))
			{
				return LoadScene(start);
			}
			Type loader = Scripts.GetType(start);
			if (loader == null || !typeof(MonoBehaviour).IsAssignableFrom(loader))
			{
				return "no loader script named " + start;
			}
			new GameObject(start).AddComponent(loader);
			return null;
		}

		/// <summary>
		/// The scene "&lt;Prefix&gt;Main" is one object named "__Init" carrying "&lt;Prefix&gt;InitProject";
		/// the setting overrides are applied once its setup has run. The scenes of the games with a
		/// 3D world (Genrpg, Vhorse) also hold the objects their code finds by name and never makes:
		/// the main camera and the terrain root "StartTerrain".
		/// </summary>
		public static string LoadScene(string scene)
		{
			string prefix = scene.EndsWith("Main") ? scene.Substring(0, scene.Length - "Main".Length) : null;
			Type init = prefix == null ? null : Scripts.GetType(prefix + "InitProject");
			if (init == null || !typeof(MonoBehaviour).IsAssignableFrom(init))
			{
				string error = "no scene named " + scene;
				Debug.LogError(error);
				return error;
			}
			if (prefix == "Genrpg" || prefix == "Vhorse")
			{
				GameObject cam = new GameObject("MainCamera");
				cam.tag = "MainCamera";
				cam.AddComponent<Camera>();
				new GameObject("StartTerrain");
			}
			new GameObject("__Init").AddComponent(init);
			ApplySettings();
			return null;
		}

		private static void ApplySettings()
		{
			if (_settings.Count == 0)
			{
				return;
			}
			Domain.GameState gs = Domain.GameState.GS;
			if (gs == null || gs.settings == null)
			{
				Debug.LogError("settings could not be set: the game's setup did not make its settings");
				return;
			}
			foreach (KeyValuePair<string, string> pair in _settings)
			{
				gs.settings.Add(pair.Key, pair.Value);
			}
		}

		/// <summary>
		/// Runs frames until nothing changes, then gives the shown screens (and any URL the game
		/// opened meanwhile).
		/// </summary>
		public static string Settle()
		{
			UIDriver.Settle();
			return Shown();
		}

		private static string Shown()
		{
			StringBuilder sb = new StringBuilder();
			while (_urlsShown < Application.OpenedURLs.Count)
			{
				sb.AppendLine("(opened URL " + Application.OpenedURLs[_urlsShown++] + ")");
			}
			foreach (string text in UIDriver.TakeShownTexts())
			{
				sb.AppendLine("(shown: " + text + ")");
			}
			sb.Append(UIDriver.Describe());
			sb.Append(UIDriver.DescribeScene());
			return sb.ToString();
		}

		/// <summary>
		/// Carries out one command line and gives what the screens show after it.
		/// </summary>
		public static string Run(string line)
		{
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			string command = words.Length > 0 ? words[0] : string.Empty;
			string error = null;
			switch (command)
			{
				case "show":
					return Shown();
				case "click":
					if (words.Length != 3)
					{
						return "usage: click <Screen> <Button>\n";
					}
					error = UIDriver.Click(words[1], words[2]);
					break;
				case "type":
					if (words.Length < 3)
					{
						return "usage: type <Screen> <Input> <text>\n";
					}
					error = UIDriver.Type(words[1], words[2], Rest(line, 3));
					break;
				case "check":
					bool value;
					if (words.Length != 4 || !bool.TryParse(words[3], out value))
					{
						return "usage: check <Screen> <Checkbox> true|false\n";
					}
					error = UIDriver.Check(words[1], words[2], value);
					break;
				case "select":
					if (words.Length < 4)
					{
						return "usage: select <Screen> <PopupList> <item>\n";
					}
					error = UIDriver.Select(words[1], words[2], Rest(line, 3));
					break;
				case "drag":
					if (words.Length != 3)
					{
						return "usage: drag <Object|x,y> <Object|x,y>\n";
					}
					error = UIDriver.Drag(words[1], words[2]);
					break;
				case "key":
					KeyCode key;
					int held = 1;
					if (words.Length < 2 || words.Length > 3 || !Enum.TryParse(words[1], true, out key)
						|| (words.Length == 3 && (!int.TryParse(words[2], out held) || held < 1)))
					{
						return "usage: key <KeyCode> [frames held]\n";
					}
					UIDriver.PressKey(key, held);
					break;
				case "frames":
					int count;
					if (words.Length != 2 || !int.TryParse(words[1], out count) || count < 0)
					{
						return "usage: frames <N>\n";
					}
					RunFramesInTime(count);
					return Shown();
				default:
					return "unknown command: " + command + " (show, click, type, check, select, drag, key, frames, quit)\n";
			}
			if (error != null)
			{
				return "error: " + error + "\n";
			}
			return Settle();
		}

		/// <summary>
		/// Runs the frames as long as they take in a Unity player (a frame each EngineLoop.FrameTime
		/// seconds), so that what the game times by the clock (a replay's steps) moves on meanwhile.
		/// </summary>
		private static void RunFramesInTime(int count)
		{
			System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
			for (int i = 1; i <= count; i++)
			{
				EngineLoop.RunFrame();
				UIDriver.NoteSceneTexts();
				int wait = (int)(i * EngineLoop.FrameTime * 1000f - watch.ElapsedMilliseconds);
				if (wait > 0)
				{
					System.Threading.Thread.Sleep(wait);
				}
			}
		}

		/// <summary>
		/// The line after its first count words, as typed (inner spaces kept).
		/// </summary>
		private static string Rest(string line, int count)
		{
			int pos = 0;
			for (int i = 0; i < count; i++)
			{
				while (pos < line.Length && char.IsWhiteSpace(line[pos]))
				{
					pos++;
				}
				while (pos < line.Length && !char.IsWhiteSpace(line[pos]))
				{
					pos++;
				}
			}
			if (pos < line.Length)
			{
				pos++;
			}
			return pos < line.Length ? line.Substring(pos) : string.Empty;
		}
	}
}
