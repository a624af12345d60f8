/*
 * Species record of an integer Id and a Name.
 */
namespace Domain
{
	public class SpeciesType
	{
		public int Id { get; set; }
		public string Name { get; set; }
	}
}
