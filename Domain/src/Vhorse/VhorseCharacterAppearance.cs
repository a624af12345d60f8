namespace Domain.Vhorse
{
	/// <summary>
	/// The public look of a character (ranch): name, zone and ridden animal, kept so other players
	/// can see it.
	/// </summary>
	public class VhorseCharacterAppearance
	{
		public long Id { get; set; }
		public string ChId { get; set; }
		public long UserId { get; set; }
		public string Name { get; set; }
		public int ZoneId { get; set; }
		public long CurrentRidingAnimalId { get; set; }
	}
}
