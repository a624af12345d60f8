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
		/// the setting overrides are applied once its setup has run.
		/// </summary>
		public static string LoadScene(string scene)
		{
			string initName = scene.EndsWith("Main") ? scene.Substring(0, scene.Length - "Main".Length) + "InitProject" : null;
			Type init = initName == null ? null : Scripts.GetType(initName);
			if (init == null || !typeof(MonoBehaviour).IsAssignableFrom(init))
			{
				string error = "no scene named " + scene;
				Debug.LogError(error);
				return error;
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
			sb.Append(UIDriver.Describe());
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
				case "key":
					KeyCode key;
					if (words.Length != 2 || !Enum.TryParse(words[1], true, out key))
					{
						return "usage: key <KeyCode>\n";
					}
					UIDriver.PressKey(key);
					break;
				case "frames":
					int count;
					if (words.Length != 2 || !int.TryParse(words[1], out count) || count < 0)
					{
						return "usage: frames <N>\n";
					}
					EngineLoop.RunFrames(count);
					return Shown();
				default:
					return "unknown command: " + command + " (show, click, type, check, select, key, frames, quit)\n";
			}
			if (error != null)
			{
				return "error: " + error + "\n";
			}
			return Settle();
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
