// Stands in for UnityEngine.Application: the data folder the player gives (persistentDataPath), level loads handed to EngineLoop, and the URLs, page scripts and quit the game asks for, kept so the player and tests can read them.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		private static string _dataFolder;

		/// <summary>
		/// URLs the game asked to open, in order.
		/// </summary>
		public static readonly List<string> OpenedURLs = new List<string>();

		/// <summary>
		/// Scripts the game asked the hosting web page to run, in order (there is no page).
		/// </summary>
		public static readonly List<string> ExternalScripts = new List<string>();

		public static bool isQuitting { get; private set; }

		public static int targetFrameRate { get; set; } = -1;

		public static bool isEditor
		{
			get { return false; }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static string unityVersion
		{
			get { return "5.6.7f1"; }
		}

		/// <summary>
		/// Folder for saved files and PlayerPrefs, given by the player with UseDataFolder.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				if (_dataFolder == null)
				{
					UseDataFolder(Path.Combine(System.AppContext.BaseDirectory, "PlayerData"));
				}
				return _dataFolder;
			}
		}

		/// <summary>
		/// Points persistentDataPath and PlayerPrefs at that folder, creating it.
		/// </summary>
		public static void UseDataFolder(string folder)
		{
			_dataFolder = Path.GetFullPath(folder).Replace('\\', '/').TrimEnd('/');
			Directory.CreateDirectory(_dataFolder);
			PlayerPrefs.Load(Path.Combine(_dataFolder, "PlayerPrefs.txt"));
		}

		/// <summary>
		/// The level is loaded at the end of the current (or next) frame, after the scene is emptied.
		/// </summary>
		public static void LoadLevel(string name)
		{
			EngineLoop.RequestLevel(name);
		}

		public static void OpenURL(string url)
		{
			OpenedURLs.Add(url);
		}

		public static void ExternalEval(string script)
		{
			ExternalScripts.Add(script);
		}

		public static void Quit()
		{
			isQuitting = true;
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17
	}
}
