namespace Domain
{
	/// <summary>
	/// A colour or pattern that can be laid on one coat layer.
	/// </summary>
	public class AnimalTexture
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string ArtUrl { get; set; }
		public int AnimalColorTypeId { get; set; }
		public int AnimalLayerTypeId { get; set; }
		public int AnimalSkinTypeId { get; set; }
		public float rarity { get; set; }
	}
}
