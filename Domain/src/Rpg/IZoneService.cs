namespace Domain.Rpg
{
	/// <summary>
	/// Zones of a world: loading and saving the zone list, entering and leaving a zone.
	/// </summary>
	public interface IZoneService
	{
		ZoneList LoadZoneList(GameState gs, int worldId);
		bool SaveZoneList(GameState gs, ZoneList list);
		Zone GetZone(GameState gs, int worldId, int zoneId);
		bool AddPlayerToZone(GameState gs, MoveToZoneData mtz);
		void ExitZone(GameState gs);
		MyPointF GetEntranceLocation(GameState gs, int worldId, int zoneId, string entrance);
		float GetEntranceRotation(string entrance);
	}
}
