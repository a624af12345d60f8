// Stands in for UnityEngine.PlayerPrefs: string settings kept in a file of the data folder, written at each change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> _values = new Dictionary<string, string>();
		private static string _file;

		internal static void Load(string file)
		{
			_file = file;
			_values = new Dictionary<string, string>();
			if (File.Exists(file))
			{
				_values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) ?? new Dictionary<string, string>();
			}
		}

		private static void EnsureLoaded()
		{
			if (_file == null)
			{
				_ = Application.persistentDataPath;
			}
		}

		public static string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		public static string GetString(string key, string defaultValue)
		{
			EnsureLoaded();
			string value;
			return _values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			EnsureLoaded();
			_values[key] = value;
			// Each change rewrites the whole file at once. Unity writes preferences to disk only
			// on Save or when the application quits.
			Save();
		}

		public static void DeleteKey(string key)
		{
			EnsureLoaded();
			if (_values.Remove(key))
			{
				Save();
			}
		}

		public static void Save()
		{
			if (_file != null)
			{
				File.WriteAllText(_file, JsonSerializer.Serialize(_values));
			}
		}
	}
}
