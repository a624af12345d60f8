namespace Domain.Rpg
{
	/// <summary>
	/// A tree, bush or water plant: its art, size range, how its placement noise is scaled and its
	/// collider.
	/// </summary>
	public class TreeType : IIndexedGameItem
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string ArtUrl { get; set; }
		public bool IsWaterItem { get; set; }
		public float MinScale { get; set; }
		public float MaxScale { get; set; }
		public float FrequencyScale { get; set; }
		public float AmplitudeScale { get; set; }
		public float OffsetHeight { get; set; }
		public float ColliderRadius { get; set; }
		public float ColliderOffsetX { get; set; }
		public float ColliderOffsetZ { get; set; }

		public TreeType()
		{
			MinScale = 1;
			MaxScale = 1;
			FrequencyScale = 1;
			AmplitudeScale = 1;
		}
	}
}
