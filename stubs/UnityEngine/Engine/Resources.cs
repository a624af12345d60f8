// Stands in for UnityEngine.Resources: loads a file from a Resources folder where the project ships one, else gives a blank placeholder of the requested type (missing art is blank). Loaded assets are kept, so a path gives the same object each time.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>
		/// Folders searched for shipped resources, in order; the player and tests may add to it.
		/// </summary>
		public static readonly List<string> Folders = new List<string> { Path.Combine(AppContext.BaseDirectory, "Resources") };

		private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

		private static readonly string[] _imageExtensions = { ".png", ".jpg", ".jpeg" };

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null)
			{
				return null;
			}
			string key = path.Replace('\\', '/').Trim('/') + "|" + systemTypeInstance.FullName;
			Object asset;
			if (_loaded.TryGetValue(key, out asset) && asset)
			{
				return asset;
			}
			asset = LoadFile(path, systemTypeInstance) ?? Placeholder(path, systemTypeInstance);
			if (asset != null)
			{
				_loaded[key] = asset;
			}
			return asset;
		}

		private static Object LoadFile(string path, Type type)
		{
			foreach (string folder in Folders)
			{
				string dir = Path.GetDirectoryName(Path.Combine(folder, path));
				string stem = Path.GetFileName(path);
				if (!Directory.Exists(dir))
				{
					continue;
				}
				foreach (string file in Directory.GetFiles(dir, stem + ".*"))
				{
					if (Path.GetFileNameWithoutExtension(file) != stem)
					{
						continue;
					}
					Object asset = FromFile(file, stem);
					if (type.IsInstanceOfType(asset))
					{
						return asset;
					}
				}
			}
			return null;
		}

		private static Object FromFile(string file, string name)
		{
			byte[] bytes = File.ReadAllBytes(file);
			if (Array.IndexOf(_imageExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0)
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(bytes);
				tex.name = name;
				return tex;
			}
			TextAsset text = new TextAsset(bytes);
			text.name = name;
			return text;
		}

		/// <summary>
		/// The fonts the project's text meshes load by name, without a type, from its Resources
		/// folder (Unity font assets, not had here).
		/// </summary>
		private static readonly string[] _fontAssets = { "Arial", "DefaultTextMeshFont" };

		/// <summary>
		/// The GUI skins the project loads by name, without a type (the chat windows' skin).
		/// </summary>
		private static readonly string[] _skinAssets = { "IrcSkin" };

		/// <summary>
		/// A blank asset named after the path: a prefab (GameObject) when no type is asked for (a
		/// font for the project's font names), and for a component type a prefab carrying that
		/// component.
		/// </summary>
		private static Object Placeholder(string path, Type type)
		{
			string name = Path.GetFileName(path);
			if (type == typeof(Object) && Array.IndexOf(_fontAssets, name) >= 0)
			{
				type = typeof(Font);
			}
			if (type == typeof(Object) && Array.IndexOf(_skinAssets, name) >= 0)
			{
				type = typeof(GUISkin);
			}
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = new GameObject(name, false);
				prefab.placeholder = true;
				prefab.hideFlags = HideFlags.HideInHierarchy;
				_assetObjects.Add(prefab);
				if (typeof(Component).IsAssignableFrom(type))
				{
					return prefab.GetComponent(type);
				}
				return prefab;
			}
			Object blank = null;
			if (type == typeof(Texture) || type == typeof(Texture2D))
			{
				blank = new Texture2D(2, 2);
			}
			else if (type == typeof(Material))
			{
				blank = new Material(Shader.Find("Standard"));
			}
			else if (!type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
			{
				blank = (Object)Activator.CreateInstance(type);
			}
			if (blank != null)
			{
				blank.name = name;
			}
			return blank;
		}

		private static readonly List<GameObject> _assetObjects = new List<GameObject>();

		/// <summary>
		/// Types a blank prefab does not carry when asked for: the base types, and the game's own
		/// scripts (art carries engine and asset parts; the game adds its scripts itself).
		/// </summary>
		internal static bool IsBaseComponentType(Type type)
		{
			return type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)
				|| type == typeof(Transform) || type == typeof(Collider) || type == typeof(Renderer)
				|| type.Assembly != typeof(Resources).Assembly;
		}

		/// <summary>
		/// All objects of that type, in the scene (active or not) and among loaded assets, as an
		/// array of that type.
		/// </summary>
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return EngineLoop.FindSceneObjects(type, true, _assetObjects);
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			if (assetToUnload == null)
			{
				return;
			}
			foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(_loaded))
			{
				if (ReferenceEquals(pair.Value, assetToUnload))
				{
					_loaded.Remove(pair.Key);
				}
			}
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation(null);
		}
	}
}
