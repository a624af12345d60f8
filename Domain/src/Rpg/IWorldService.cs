namespace Domain.Rpg
{
	/// <summary>
	/// Loads and saves worlds, and moves the client into a zone in three steps: One asks the
	/// server for the world and zone, Two builds the zone and connects to its room, Three enters
	/// the zone.
	/// </summary>
	public interface IWorldService
	{
		void Update(GameState gs, int worldId);
		void ClearWorlds(GameState gs);
		World GetWorld(GameState gs, int worldId);
		World LoadWorld(GameState gs, int worldId);
		bool SaveWorld(GameState gs, World w);
		void OneMoveClientToZone(GameState gs, int worldId, int zoneId, string roomId = "", string entrance = "",
			string enterZoneData = "", string charid = "");
		void TwoMoveClientToZone(GameState gs, int worldId, int zoneId, string roomId = "", string entrance = "",
			string enterZoneData = "", WorldAndZoneData wdata = null, string charid = "");
		void ThreeMoveClientToZone(GameState gs, string entrance = "");
		void ClientGetZoneState(GameState gs);
		void MoveClientToWorld(GameState gs, WorldFullData data);
		string GetBoundsStringFromWorld(GameState gs, World world);
		string GeLocationsStringFromWorld(GameState gs);
	}
}
