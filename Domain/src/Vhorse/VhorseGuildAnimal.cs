namespace Domain.Vhorse
{
	/// <summary>
	/// An animal that is a member of a club (guild).
	/// </summary>
	public class VhorseGuildAnimal : ILongId
	{
		public long Id { get; set; }
		public long GuildId { get; set; }
		public long AnimalId { get; set; }
		public string Name { get; set; }
		public int Tier { get; set; }
	}
}
