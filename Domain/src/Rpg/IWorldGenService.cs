namespace Domain.Rpg
{
	/// <summary>
	/// Lays out a new world and its zones from a world stub.
	/// </summary>
	public interface IWorldGenService
	{
		World GenerateWorld(GameState gs, WorldStub stub);
	}
}
