using Domain;
using Domain.Rpg;

namespace Services.Rpg
{
	/// <summary>
	/// The world service for games whose worlds are plain World objects. A world listed in the
	/// game data is generated the first time it is asked for.
	/// </summary>
	public class WorldService : BaseWorldService<World>, IService
	{
		public override Result LoadWorldAndZoneComm(GameState gs, Command comm)
		{
			EnsureWorld(gs, comm);
			return base.LoadWorldAndZoneComm(gs, comm);
		}

		public override Result LoadFullWorldComm(GameState gs, Command comm)
		{
			EnsureWorld(gs, comm);
			return base.LoadFullWorldComm(gs, comm);
		}

		/// <summary>
		/// Generates the world named by the command's "worldid" when it has not been saved yet and
		/// the game data lists it.
		/// </summary>
		protected void EnsureWorld(GameState gs, Command comm)
		{
			if (gs == null || gs.fact == null || comm == null)
			{
				return;
			}
			int worldId = comm.GetInt("worldid");
			if (worldId < 1 || GetWorld(gs, worldId) != null)
			{
				return;
			}
			RpgGameData data = gs.data as RpgGameData;
			IWorldGenService gen = gs.fact.GetInstance<IWorldGenService>();
			if (data == null || data.WorldStubs == null || gen == null)
			{
				return;
			}
			foreach (WorldStub stub in data.WorldStubs)
			{
				if (stub != null && stub.Id == worldId)
				{
					gen.GenerateWorld(gs, stub);
					return;
				}
			}
		}
	}
}
