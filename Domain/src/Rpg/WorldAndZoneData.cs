using System.Collections.Generic;

namespace Domain.Rpg
{
	/// <summary>
	/// The answer to LoadWorldAndZone: what the client needs to build the zone and join its room.
	/// </summary>
	public class WorldAndZoneData
	{
		public World WorldData { get; set; }
		public Zone ZoneData { get; set; }
		public string RoomId { get; set; }
		public string Entrance { get; set; }
		public string EnterZoneData { get; set; }
		public string charid { get; set; }
		public List<Map> Maps { get; set; }
	}
}
