namespace Domain.Rpg
{
	/// <summary>
	/// A row of game data with an id, a name and the art that shows it.
	/// </summary>
	public interface IIndexedGameItem
	{
		int Id { get; set; }
		string Name { get; set; }
		string ArtUrl { get; set; }
	}
}
