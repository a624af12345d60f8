/*
 * Plain data class holding one integer Id and a Name.
 */
namespace Domain
{
	public class AnimalMeshType
	{
		public int Id { get; set; }
		public string Name { get; set; }
	}
}
