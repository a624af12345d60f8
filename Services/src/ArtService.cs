using System.IO;
using Domain;

namespace Services
{
	/// <summary>
	/// Base of the platform's art service: where the environment's art lives and how its assets are
	/// grouped into bundles. The platform fetches, caches and frees the art.
	/// </summary>
	public abstract class ArtService : IArtService, IService
	{
		public abstract void PreloadArt(GameState gs);
		public abstract void ClearMemoryCache(GameState gs);
		public abstract void IncrementalClearMemoryCache(GameState gs, int quantity = 1);

		/// <summary>
		/// Makes the cached art follow the game data's art version.
		/// </summary>
		public abstract void CheckCacheState(GameState gs);

		public abstract void GetHttpFile(GameState gs, string url, OnDownloadHandler handler, object data = null);
		public abstract void Load(GameState gs, string assetCategory, string url, OnDownloadHandler handler, object data = null, object parent = null);
		public abstract void LoadSprite(GameState gs, string assetCategory, string url, OnDownloadHandler handler, object data = null);
		public abstract void ClearSprites(GameState gs);

		/// <summary>
		/// The art address of the environment, the setting "&lt;Env&gt;ArtUrl"; empty when not set.
		/// </summary>
		public virtual string GetArtURLPrefix(GameState gs)
		{
			if (gs == null || gs.settings == null)
			{
				return string.Empty;
			}
			string url = gs.settings.Find(gs.settings.Find("Env") + "ArtUrl");
			return url ?? string.Empty;
		}

		/// <summary>
		/// Each asset has a bundle of its own, named by its category and its name without the file
		/// extension, in lower case: e.g. "treeprefabs/oak1prefab".
		/// </summary>
		public virtual string GetBundleNameForAsset(GameState gs, string assetName, string assetCategory)
		{
			if (string.IsNullOrEmpty(assetName))
			{
				return string.Empty;
			}
			string name = Path.GetFileNameWithoutExtension(assetName.Replace('\\', '/'));
			if (string.IsNullOrEmpty(assetCategory))
			{
				return name.ToLowerInvariant();
			}
			return (assetCategory + "/" + name).ToLowerInvariant();
		}
	}
}
