namespace Domain
{
	/// <summary>
	/// An asset to take from a downloaded bundle: the bundle's node and the asset's name in it.
	/// </summary>
	public class BundleAsset
	{
		public BundleAsset(object bundle, string assetName)
		{
			Bundle = bundle;
			AssetName = assetName;
		}

		public object Bundle { get; set; }
		public string AssetName { get; set; }
	}
}
