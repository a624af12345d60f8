/*
 * Lookup record pairing an integer Id with a Name.
 */
namespace Domain
{
	public class AnimalColorType
	{
		public int Id { get; set; }
		public string Name { get; set; }
	}
}
