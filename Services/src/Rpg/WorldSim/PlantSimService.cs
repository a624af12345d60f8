using Domain.Rpg;

namespace Services.Rpg.WorldSim
{
	/// <summary>
	/// Trees and bushes grow back: every tick each thinned-out zone's tree and bush density
	/// grows a step back toward its normal value of 1.
	/// </summary>
	public class PlantSimService : ZoneSimService
	{
		public const float RegrowPerTick = 0.002f;

		protected override void UpdateZone(Zone zone)
		{
			zone.TreeDensity = SimUtils.GrowBack(zone.TreeDensity, RegrowPerTick);
			zone.BushDensity = SimUtils.GrowBack(zone.BushDensity, RegrowPerTick);
		}
	}
}
