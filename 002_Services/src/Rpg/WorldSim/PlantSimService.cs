using System;
using Domain;
using Domain.Rpg;

namespace Services.Rpg.WorldSim
{
	/// <summary>
	/// Trees and bushes grow back: every tick each thinned-out zone's tree and bush density
	/// grows a step back toward its normal value of 1.
	/// </summary>
	public class PlantSimService : IService
	{
		public const float RegrowPerTick = 0.002f;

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
					if (zone == null)
					{
						continue;
					}
					zone.TreeDensity = SimUtils.GrowBack(zone.TreeDensity, RegrowPerTick);
					zone.BushDensity = SimUtils.GrowBack(zone.BushDensity, RegrowPerTick);
				}
			}
		}
	}
}
