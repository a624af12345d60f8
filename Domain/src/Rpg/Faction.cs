/*
 * Faction record of an integer Id and a Name.
 */
namespace Domain.Rpg
{
	public class Faction
	{
		public int Id { get; set; }
		public string Name { get; set; }
	}
}
