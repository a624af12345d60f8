namespace Domain.Rpg
{
	/// <summary>
	/// An item lying in a zone, to be picked up; GenData says what it is and where it lies.
	/// </summary>
	public interface IWorldItem : IWorldArtObject<Item>
	{
		ItemWorldGenData GenData { get; set; }
	}
}
