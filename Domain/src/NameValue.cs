/*
 * Pairs an integer Id with a Name, meeting both IId and IName.
 */
namespace Domain
{
	public class NameValue : IId, IName
	{
		public int Id { get; set; }
		public string Name { get; set; }
	}
}
