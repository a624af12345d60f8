namespace Domain
{
	/// <summary>
	/// Joins a zone room, either on a remote realtime server or on a room run in this process.
	/// </summary>
	public interface IClientConnectorService
	{
		bool ConnectToZone(GameState gs, int worldId, int zoneId, string roomId, string entrance);
		bool LocalConnectToZone(GameState gs, int worldId, int zoneId, string roomId, string entrance);
	}
}
