// Stands in for UnityEngine.WWW: downloads a URL in the background (a real HTTP GET) and gives its bytes, text, texture or asset bundle once done; a coroutine can yield it.
using System;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : AsyncOperation, IDisposable
	{
		private readonly Task<HttpResult> _download;
		private Texture2D _texture;

		public WWW(string url) : this(url, Http.Send(url, null))
		{
		}

		private WWW(string url, Task<HttpResult> download) : base(download)
		{
			_download = download;
		}

		private HttpResult Result
		{
			get { return _download.IsCompleted ? _download.Result : null; }
		}

		public string error
		{
			get { return Result == null ? null : Result.error; }
		}

		public byte[] bytes
		{
			get { return Result == null ? new byte[0] : Result.bytes; }
		}

		public int size
		{
			get { return bytes.Length; }
		}

		/// <summary>
		/// The downloaded image; data that is not an image this reads gives a blank texture.
		/// </summary>
		public Texture2D texture
		{
			get
			{
				if (_texture == null)
				{
					_texture = new Texture2D(2, 2);
					_texture.LoadImage(bytes);
				}
				return _texture;
			}
		}

		/// <summary>
		/// Asset bundles are not read (no-op): a downloaded bundle holds no assets.
		/// </summary>
		public AssetBundle assetBundle
		{
			get { return Result == null || Result.error != null ? null : new AssetBundle(); }
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			WWW www = new WWW(url);
			Caching.Remember(url, version, www._download);
			return www;
		}

		public void Dispose()
		{
		}
	}

	public sealed class WWWForm
	{
		internal readonly System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> fields = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new System.Collections.Generic.KeyValuePair<string, string>(fieldName, value));
		}
	}

	public sealed class AssetBundle : Object
	{
		public string[] GetAllAssetNames()
		{
			return new string[0];
		}

		public Object LoadAsset(string name)
		{
			return null;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}

	/// <summary>
	/// Remembers which bundle versions were downloaded, so IsVersionCached answers for them.
	/// </summary>
	public static class Caching
	{
		private static readonly System.Collections.Generic.HashSet<string> _cached = new System.Collections.Generic.HashSet<string>();

		internal static void Remember(string url, int version, Task<HttpResult> download)
		{
			download.ContinueWith(t =>
			{
				if (t.Result.error == null)
				{
					lock (_cached)
					{
						_cached.Add(url + "|" + version);
					}
				}
			});
		}

		public static bool IsVersionCached(string url, int version)
		{
			lock (_cached)
			{
				return _cached.Contains(url + "|" + version);
			}
		}

		public static bool ClearCache()
		{
			lock (_cached)
			{
				_cached.Clear();
			}
			return true;
		}
	}
}
