using System;
using System.Collections.Generic;

namespace Domain.Rpg
{
	/// <summary>
	/// All zones of one world, saved together as "ZoneList" + world id.
	/// </summary>
	public class ZoneList
	{
		public int WorldId { get; set; }
		public DateTime LastSaveTime { get; set; }
		public List<Zone> Data { get; set; }

		public ZoneList()
		{
			Data = new List<Zone>();
		}

		public Zone GetZone(int zoneId)
		{
			if (Data == null)
			{
				return null;
			}
			foreach (Zone z in Data)
			{
				if (z != null && z.Id == zoneId)
				{
					return z;
				}
			}
			return null;
		}
	}
}
