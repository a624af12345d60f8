/*
 * Fence kind with an id, a name and an art url.
 */
namespace Domain.Rpg
{
	public class FenceType : IIndexedGameItem
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string ArtUrl { get; set; }
	}
}
