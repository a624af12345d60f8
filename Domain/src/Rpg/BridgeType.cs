/*
 * Bridge kind with a name, an art url and a float Length.
 */
namespace Domain.Rpg
{
	public class BridgeType : IIndexedGameItem
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string ArtUrl { get; set; }
		public float Length { get; set; }
	}
}
