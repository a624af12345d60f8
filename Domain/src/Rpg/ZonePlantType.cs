namespace Domain.Rpg
{
	/// <summary>
	/// A plant type used in a zone or zone type.
	/// </summary>
	public class ZonePlantType
	{
		public int PlantTypeId { get; set; }
	}
}
