namespace Domain
{
	/// <summary>
	/// A message the game shows or posts to the social network; the texts may hold placeholders
	/// such as {name} and {argN}.
	/// </summary>
	public class MessageType
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string NameId { get; set; }
		public string Description { get; set; }
		public string IconUrl { get; set; }
		public string ActionLink { get; set; }
		public string ActionName { get; set; }
		public string LinkCaption { get; set; }
		public string LinkUrl { get; set; }
		public string RefText { get; set; }
	}
}
