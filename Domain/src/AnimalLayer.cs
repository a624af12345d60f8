namespace Domain
{
	/// <summary>
	/// The texture an animal shows on one layer of its coat.
	/// </summary>
	public class AnimalLayer
	{
		public int AnimalLayerTypeId { get; set; }
		public int AnimalTexturesId { get; set; }
	}
}
