namespace Domain.Rpg
{
	/// <summary>
	/// Another zone type blended into a zone with the given weight.
	/// </summary>
	public class ZoneOverride
	{
		public int ZoneTypeId { get; set; }
		public float Scale { get; set; }
	}
}
