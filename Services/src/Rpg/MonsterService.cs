using System;
using Domain;
using Domain.Rpg;

namespace Services.Rpg
{
	/// <summary>
	/// Monster settings shared by the zone: how far away monsters are still shown.
	/// </summary>
	public class MonsterService : IService
	{
		public const float DefaultVisibilityDistance = 100f;
		public const float MaxVisibilityDistance = 300f;

		/// <summary>
		/// Monsters farther than this (in zone units) from the player are hidden.
		/// </summary>
		public static float MonsterVisibilityDistance = DefaultVisibilityDistance;

		/// <summary>
		/// Sets the distance for the zone about to be shown: it grows with the zone size, from the
		/// default for a 513 zone up to the maximum.
		/// </summary>
		public virtual void SetVisibilityDistances(GameState gs)
		{
			float zoneSize = ZoneGenService.DefaultZoneSize;
			if (gs != null && gs.fact != null)
			{
				IZoneGenService zgs = gs.fact.GetInstance<IZoneGenService>();
				if (zgs != null)
				{
					zoneSize = zgs.GetZoneSize(gs);
				}
			}
			float dist = DefaultVisibilityDistance * zoneSize / ZoneGenService.DefaultZoneSize;
			MonsterVisibilityDistance = MathUtils.Clamp(DefaultVisibilityDistance, dist, MaxVisibilityDistance);
		}
	}
}
