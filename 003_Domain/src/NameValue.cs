namespace Domain
{
	public class NameValue : IId
	{
		public int Id { get; set; }
		public string Name { get; set; }
	}
}
