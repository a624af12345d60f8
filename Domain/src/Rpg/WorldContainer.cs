using System;

namespace Domain.Rpg
{
	/// <summary>
	/// A cached world and when it was loaded.
	/// </summary>
	public class WorldContainer
	{
		public World world { get; set; }
		public DateTime LastLoadTime { get; set; }

		public WorldContainer()
		{
			LastLoadTime = DateTime.UtcNow;
		}
	}
}
