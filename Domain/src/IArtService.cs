namespace Domain
{
	/// <summary>
	/// Fetches the game's art: single files by url, and assets of a category (from the game's
	/// resources or from downloaded bundles). Each result goes to the handler with the caller's data.
	/// </summary>
	public interface IArtService
	{
		/// <summary>
		/// The address the environment's art is downloaded from.
		/// </summary>
		string GetArtURLPrefix(GameState gs);

		/// <summary>
		/// The name of the bundle that holds the asset of that category.
		/// </summary>
		string GetBundleNameForAsset(GameState gs, string assetName, string assetCategory);

		void GetHttpFile(GameState gs, string url, OnDownloadHandler handler, object data = null);

		void Load(GameState gs, string assetCategory, string url, OnDownloadHandler handler, object data = null, object parent = null);

		/// <summary>
		/// Frees up to quantity of the cached bundles.
		/// </summary>
		void IncrementalClearMemoryCache(GameState gs, int quantity = 1);
	}
}
