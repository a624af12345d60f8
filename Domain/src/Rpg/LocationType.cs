/*
 * Location kind pairing an integer Id with a Name.
 */
namespace Domain.Rpg
{
	public class LocationType
	{
		public int Id { get; set; }
		public string Name { get; set; }
	}
}
