namespace Domain
{
	/// <summary>
	/// The short entry for a character kept in the user's character list.
	/// </summary>
	public class CharacterStub
	{
		public string Id { get; set; }
		public string Name { get; set; }
	}
}
