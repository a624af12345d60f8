namespace Domain.Rpg
{
	/// <summary>
	/// Something placed in a zone with an object that shows it (a scene object on the client, a
	/// stub on the server) and the data it stands for. Updates run while it is active.
	/// </summary>
	public interface IWorldArtObject<T>
	{
		T DataObject { get; set; }
		object WorldObject { get; set; }
		void StartUpdates(GameState gs);
		void StopUpdates(GameState gs);
	}
}
