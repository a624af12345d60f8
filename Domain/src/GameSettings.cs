/*
 * Two dictionaries, each guarded by its own lock, so a settings call never waits on an asset path
 * call.
 */
using System;
using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// Named string settings and asset paths. Adding a key again overwrites it; a missing key gives null.
	/// </summary>
	public class GameSettings : IGameSettings
	{
		private Dictionary<string, string> _settings = new Dictionary<string, string>();
		private Dictionary<string, string> _assetPaths = new Dictionary<string, string>();

		public GameSettings()
		{
		}

		public void Add(string key, string val)
		{
			if (key == null)
			{
				return;
			}
			lock (_settings)
			{
				_settings[key] = val;
			}
		}

		public string Find(string key)
		{
			if (key == null)
			{
				return null;
			}
			lock (_settings)
			{
				string val;
				return _settings.TryGetValue(key, out val) ? val : null;
			}
		}

		public int FindInt(string key)
		{
			int val;
			// Missing or non-numeric values read as 0, for example "abc" or an absent key.
			return int.TryParse(Find(key), out val) ? val : 0;
		}

		public void AddAssetPath(string category, string path)
		{
			if (category == null)
			{
				return;
			}
			lock (_assetPaths)
			{
				// Categories are lower-cased on both write and read, so "Icons" and "icons" share
				// one path; setting keys stay case-sensitive.
				_assetPaths[category.ToLower()] = path;
			}
		}

		public string GetAssetPath(string category)
		{
			if (category == null)
			{
				return null;
			}
			lock (_assetPaths)
			{
				string path;
				return _assetPaths.TryGetValue(category.ToLower(), out path) ? path : null;
			}
		}
	}
}
