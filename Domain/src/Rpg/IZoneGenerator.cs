namespace Domain.Rpg
{
	/// <summary>
	/// One step of zone generation, run on the state's zone generation data (gs.zd).
	/// </summary>
	public interface IZoneGenerator
	{
		void Generate(GameState gs);
	}
}
