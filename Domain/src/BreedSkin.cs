namespace Domain
{
	/// <summary>
	/// A skin a breed can show, with its chance when bred and when found wild.
	/// </summary>
	public class BreedSkin
	{
		public int AnimalSkinTypeId { get; set; }
		public float Chance { get; set; }
		public float WildChance { get; set; }
	}
}
