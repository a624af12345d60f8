using Domain.Rpg;

namespace Services.Rpg.WorldSim
{
	/// <summary>
	/// Monsters breed back: every tick each thinned-out zone's monster density grows a step back
	/// toward its normal value of 1.
	/// </summary>
	public class CreatureSimService : ZoneSimService
	{
		public const float RespawnPerTick = 0.005f;

		protected override void UpdateZone(Zone zone)
		{
			zone.MonsterDensity = SimUtils.GrowBack(zone.MonsterDensity, RespawnPerTick);
		}
	}
}
