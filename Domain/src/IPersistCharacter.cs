namespace Domain
{
	/// <summary>
	/// A character that is kept in the repository under its id.
	/// </summary>
	public interface IPersistCharacter
	{
		string Id { get; set; }
	}
}
