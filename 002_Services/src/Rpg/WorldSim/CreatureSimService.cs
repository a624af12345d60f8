using System;
using Domain;
using Domain.Rpg;

namespace Services.Rpg.WorldSim
{
	/// <summary>
	/// Monsters breed back: every tick each thinned-out zone's monster density grows a step back
	/// toward its normal value of 1.
	/// </summary>
	public class CreatureSimService : IService
	{
		public const float RespawnPerTick = 0.005f;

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
						zone.MonsterDensity = SimUtils.GrowBack(zone.MonsterDensity, RespawnPerTick);
					}
				}
			}
		}
	}
}
