using Domain;
using Domain.Rpg;

namespace Services.Rpg.WorldSim
{
	/// <summary>
	/// A simulation that changes every zone of the simulated worlds once a tick.
	/// </summary>
	public abstract class ZoneSimService : IService
	{
		public void Update(WorldSimGameState gs)
		{
			if (gs == null || gs.worlds == null)
			{
				return;
			}
			foreach (FullWorld fw in gs.worlds)
			{
				if (fw == null || fw.zones == null || fw.zones.Data == null)
				{
					continue;
				}
				foreach (Zone zone in fw.zones.Data)
				{
					if (zone != null)
					{
						UpdateZone(zone);
					}
				}
			}
		}

		protected abstract void UpdateZone(Zone zone);
	}
}
