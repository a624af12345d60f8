/*
 * Simple record of an integer Id and a display Name.
 */
namespace Domain
{
	public class AnimalLayerType
	{
		public int Id { get; set; }
		public string Name { get; set; }
	}
}
