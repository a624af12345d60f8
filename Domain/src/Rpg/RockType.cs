/*
 * Rock kind with art, a per-zone maximum, and a ChanceScale that starts at 1.
 */
namespace Domain.Rpg
{
	public class RockType : IIndexedGameItem
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string ArtUrl { get; set; }
		public float ChanceScale { get; set; }
		public int MaxPerZone { get; set; }

		public RockType()
		{
			ChanceScale = 1;
		}
	}
}
